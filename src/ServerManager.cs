/*
 * Wraps UnityClient. Its constructor routes each client callback to a handler that raises the
 * matching public event, and some handlers also log. The object remembers the last address it
 * connected to and the last package it sent, so that Reconnect and Resend can repeat them. Update
 * and Destroy pass straight through to the client. Handlers for specific opcodes and for discarded
 * packages are registered on the client itself.
 */
using UnityEngine;
using System;

public class ServerManager
{
		public delegate void OnTryConnectEvent ();
		public event OnTryConnectEvent onTryConnectEvent;
		public delegate void OnConnectEvent();
		public event OnConnectEvent onConnectEvent;
		public delegate void OnConnectFailEvent();
		public event OnConnectFailEvent onConnectFailEvent;
		public delegate void OnDisconnectEvent();
		public event OnDisconnectEvent onDisconnectEvent;
		public delegate void OnTrySendMessageEvent();
		public event OnTrySendMessageEvent onTrySendMessageEvent;
		public delegate void OnSendMessageEvent();
		public event OnSendMessageEvent onSendMessageEvent;
		public delegate void OnSendMessageTimeOutEvent();
		public event OnSendMessageTimeOutEvent onSendMessageTimeOutEvent;
		/// <summary>
		/// Carries the opcode of the received message.
		/// </summary>
		public delegate void OnReciveMessageEvent(int opcode);
		public event OnReciveMessageEvent onReciveMessageEvent;

		private UnityClient client;
		public string IP{get{return client.IP;}}
		/// <summary>
		/// Set by Connect. Reconnect uses it, so calling Reconnect before any Connect passes null.
		/// </summary>
		private string ip_port;

		private int send_opcode;
		/// <summary>
		/// The last serialized package, kept so that Resend can send it again, for example after a
		/// timeout.
		/// </summary>
		private ByteBuffer send_package;

		public ServerManager(){
				// Every client callback is wired to a handler that raises the matching public
				// event.
				client = new UnityClient ();
				client.TryConnectCallBack = TryConnectCallBack;
				client.ConnectCallBack = ConnectCallback;
				client.ConnectFailCallBack = ConnectFailCallback;
				client.DisconnectCallBack = DisconnectCallback;
				client.TrySendMessageCallback = TrySendCallback;
				client.SendMessageCallback = SendCallback;
				client.SendMessageTimeOutCallback = SendTimeOutCallback;
				client.ReciveMessageCallback = ReciveCallback;
		}

		public void Update(){
				client.Update ();
		}
		public void Destroy(){
				client.Destroy();
		}

		private void TryConnectCallBack(){
				// Each handler checks for subscribers first, because raising an event with no
				// handlers would throw.
				if(onTryConnectEvent != null)
						onTryConnectEvent();
				TestLog.Log ("ServerManager: try connect!");
		}
		private void ConnectCallback () {
				if(onConnectEvent != null)
						onConnectEvent ();
				TestLog.Log ("ServerManager: connect!");
		}
		private void ConnectFailCallback () {
				if(onConnectFailEvent != null)
						onConnectFailEvent();
				TestLog.Log ("ServerManager: connect fail!");	
		}
		private void DisconnectCallback () {
				if(onDisconnectEvent != null)
						onDisconnectEvent ();
				TestLog.Log ("ServerManager: disconnect!");
		}
		private void TrySendCallback(){
				if(onTrySendMessageEvent != null)
						onTrySendMessageEvent();
		}
		private void SendCallback () {
				if(onSendMessageEvent != null)
						onSendMessageEvent ();
		}
		private void SendTimeOutCallback () {
				if(onSendMessageTimeOutEvent != null)
						onSendMessageTimeOutEvent ();
				TestLog.Log ("ServerManager: send message time out!");

		}
		private void ReciveCallback (int opcode) {
				if(onReciveMessageEvent != null) {
		
						onReciveMessageEvent (opcode);

						// The pending send opcode is cleared only when at least one subscriber
						// exists.
						send_opcode = 0;
				}
		
				// The opcode is logged as its OpcodeIndex name.
				TestLog.Log ("ServerManager: recive message opcode = "+(OpcodeIndex)opcode);
				
		}

		public bool IsConnect() {
				return client.IsConnect ();
		}
		public void Reconnect () {
				Connect (ip_port);
		}
		public void Connect (string val) {
				ip_port = val;
				client.Connect (ip_port);
		}
		public void Disconnect () {
				client.Disconnect ();
		}
		public void Send (Package_Base sendPackage) {
				// Serializes the package once and stores it, so that Resend can send the same
				// bytes without rebuilding them.
				send_opcode = sendPackage.Opcode ();
				send_package = sendPackage.SendMsg ();
				Resend ();
		}
		public void Resend () {
				// Sends the stored package again. If Send has not been called yet, the stored
				// package is still null.
				client.SendPackage (send_package);
		}
		public void RegisterOpcodeEvent(short opcode,Action<Package_Base> opcodeEvent){
				client.RegisterEvent(opcode,opcodeEvent);
		}
		public void RegisterDiscardPackageCallback (Action<ByteBuffer> e) {
				client.RegisterDiscardPackageEvent(e);
		}

}
