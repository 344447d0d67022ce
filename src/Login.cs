/*
 * Runs the login flow. On construction it registers handlers for the version check, login result
 * and player info opcodes. It creates the login panel on demand and turns a panel click into an
 * SDK login whose result is sent to the server. A matching version shows the login controls, a
 * mismatch offers a client update, a login state other than normal shows an error popup, and the
 * arrival of player info removes the panel. ShowPanle creates the panel only when none is held,
 * and DelPanel clears the reference.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Text;

public class Login
{
	private LoginPanelController loginPanleController;

	public Login()
	{
		// The handlers are registered at construction, so responses are handled even before the
		// panel exists.
		GameManager.Instance.RegisterOpcodeEvent ( (int)OpcodeIndex.CHECK_VERSION, new Action<Package_Base>( ReciveCheckVersion ));
		GameManager.Instance.RegisterOpcodeEvent ( (int)OpcodeIndex.LOGIN_ACCOUNT, new Action<Package_Base>( ReciveLogin ));
		GameManager.Instance.RegisterOpcodeEvent ( (int)OpcodeIndex.PLAYER_INFO, new Action<Package_Base>( RecivePlayerInfo ));
	}

	public void Destroy()
	{

	}

	private void InstantiateGameObject()
	{
		GameObject go = ResourceManager.Instantiate ( "prefabs", "LoginPanel"  );
		go.transform.SetParent ( GameManager.Instance.uiPanel, false );
		loginPanleController = go.GetComponent<LoginPanelController> ();
		loginPanleController.RegisterClickLogin ( new UnityEngine.Events.UnityAction<string, string>  ( OnLogin) );

		if ( loginPanleController != null )
		{
			loginPanleController.ShowLoginPanel ();
		}
	}

	public void ShowPanle()
	{
		if ( loginPanleController == null )
		{
			InstantiateGameObject ();
		}
	}

	private void DelPanel()
	{
		if ( loginPanleController != null )
		{
			GameObject.Destroy ( loginPanleController.gameObject );
		}
		loginPanleController = null;
	}

	void OnLogin( string account, string password )
	{
		BaseSDK.Instance.Login ( account, password, ( result ) => {
			SendLogin (result);
		});
	}

	/// <summary>
	/// 8.1. 用户登录
	/// </summary>
	public void SendLogin( Hashtable result )
	{
		// The casts expect each key to be present with a matching type; a missing string key
		// yields null, while a missing "sex" would throw when unboxed.
		Package_Login package = new Package_Login ();
		package.send.account = (string)result["account"];
		package.send.password = ClientSocket.Md5L32 (Encoding.UTF8.GetBytes( (string)result["password"] ));
		package.send.platform_value = 1;

		package.send.headimgurl = (string)result["headimgurl"];
		package.send.sex 	= (byte)(int)result["sex"];
		package.send.nickname = (string)result["nickname"];

		GameManager.Instance.playerInfo.playerAccount 	= (string)result["account"];
		GameManager.Instance.playerInfo.playerPassword 	= (string)result["password"];
		GameManager.Instance.Send (package);
	}

	//-----------------     Opcode  Callback   -------------------------------
	/// <summary>
	/// 8.5. 检查版本更新 ( CHECK_VERSION )
	/// </summary>
	/// <param name="package">Package.</param>
	private void ReciveCheckVersion(Package_Base package)
	{
		Package_CheckVersion recv = (Package_CheckVersion)package;

		int version = recv.receive.version;
		// The version must match exactly; any other value leads to the update prompt.
		if ( version == SettingManager.VERSION )
		{
			if ( loginPanleController != null )
			{
				loginPanleController.ShowLoginPanel ();
			}
		}
		else
		{
			// 需要重新下载。
			PopupManager.PopupMessagePanelWithOK ( "更新提示", "请前往下载更新客户端", delegate() {
				OpenUpdateClientURL();	
			});
		}
	}

	/// <summary>
	/// 8.1. 用户登录返回
	/// </summary>
	/// <param name="package">Package.</param>
	private void ReciveLogin(Package_Base package)
	{
		Package_Login recv = (Package_Login)package;

		int state = recv.receive.state;
		TestLog.Log( "ReciveLogin: state = " + state );

		if ( state != (int)LoginState.NORMAL )
		{
			// States other than the two known errors still show the popup, but with an empty
			// message.
			string desc = string.Empty;
			if ( state == (int)LoginState.ACCOUNT_ERROR )
			{
				desc = "账号错误";
			}

			if ( state == (int)LoginState.PASSWORD_ERROR )
			{
				desc = "密码错误";
			}

			PopupManager.PopupMessagePanel ( "登录", desc );
		}
	}

	/// <summary>
	/// 10.4.用户房间信息
	/// </summary>
	/// <param name="package">Package.</param>
	private void RecivePlayerInfo(Package_Base package)
	{
		// The player info packet follows a successful login, so its arrival is the signal to
		// remove the login panel.
		DelPanel ();
	}


	private void OpenUpdateClientURL()
	{
		Application.OpenURL ( "http://updates.example:85/index.htm" );
	}
}

/// <summary>
/// Values run from 0 to 2 and are compared with the integer state in the login response.
/// </summary>
public enum LoginState
{
	NORMAL = 0,
	ACCOUNT_ERROR,
	PASSWORD_ERROR
}
