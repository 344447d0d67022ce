/*
 * Sends and receives framed packets over one TCP connection for a UnityClient, handing everything
 * back through the client's queueing methods. A frame is a 4-byte length, a key string and a
 * payload. The key is the MD5 hex of a fixed send key followed by the payload, and it is checked
 * again on receipt. Connect starts an asynchronous connect whose callback begins a chain of
 * asynchronous receives, each feeding ExcuteReceiveBuffer before issuing the next. Closed drops
 * the socket field and resets receive state, and receive callbacks compare their socket with that
 * field to end stale chains.
 */
using UnityEngine;
using System;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using MJProtocol;


public class ClientSocket
{
    /// <summary>
    /// Per-receive state: the 4096-byte buffer being filled and the socket the receive was issued
    /// on, which the callback compares with the current socket.
    /// </summary>
    private class SocketReceiveData
    {
        public const int BufferSize = 4096;
        public Socket workSocket = null;
        public byte[] buffer = new byte[BufferSize];

    }
    /// <summary>
    /// Prepended to every payload before hashing, so frames pass the key check only when both ends
    /// hash with the same key.
    /// </summary>
    private const string send_key = "YOUR_SEND_KEY";

    private const bool block_mode = false;
    private Socket socket;
    private UnityClient client;
    private Thread receiveThread;
    private bool receiveThreadExit;

    private byte[] send_key_buffer;

    /// <summary>
    /// Length of the frame being assembled, where 0 means its prefix is not read yet. It persists
    /// across receives, so a frame split over several chunks completes in a later call.
    /// </summary>
    private int receive_length;
    private ByteBuffer receive_buffer;

    private ByteBuffer send_buffer;
    public ClientSocket(UnityClient _client)
    {
        receive_length = 0;
        receive_buffer = ByteBuffer.Allocate(4096);
        client = _client;
        send_key_buffer = Encoding.UTF8.GetBytes(send_key);
    }
    public static ManualResetEvent allDone = new ManualResetEvent(false);
    public bool IsConnect()
    {
        return socket != null && socket.Connected;
    }
    public void Connect(string ip, int port)
    {
        // IPAddress.Parse throws on a host name, so ip must be an IPv4 literal for this
        // InterNetwork socket.
        socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        IPAddress Server_IP = IPAddress.Parse(ip);
        IPEndPoint Server_Endpoint = new IPEndPoint(Server_IP, port);
        client.CallbackAction(client.TryConnectCallBack);
        socket.BeginConnect(Server_Endpoint, new AsyncCallback(ConnectCallback), socket); //非阻塞
    }
    public void Disconnect()
    {
        Closed();
    }
    private void ConnectCallback(IAsyncResult ar)
    {
        allDone.Set();
        try
        {
            Socket s = (Socket)ar.AsyncState;
            // On failure the fail callback is queued, then EndConnect rethrows the connect error,
            // so the receive chain and success callback are skipped and the catch below logs the
            // error code.
            if (!s.Connected)
            {
                client.CallbackAction(client.ConnectFailCallBack);
                TestLog.LogRed("connect fail!");
            }
            s.EndConnect(ar);
            NotblockReceive();
            client.CallbackAction(client.ConnectCallBack);
            TestLog.Log("connect server success!");
        }
        catch (SocketException ex)
        {
            string errorString = string.Empty;
            switch (ex.NativeErrorCode)
            {
                case 10060:
                    errorString = string.Format("无法连接: error code {0}!", ex.NativeErrorCode);
                    break;
                case 10061:
                    errorString = string.Format("主动拒绝正在重连: error code {0}!", ex.NativeErrorCode);
                    break;
                case 100053:
                    errorString = string.Format("主动断开连接: error code {0}!", ex.NativeErrorCode);
                    break;
                default:
                    errorString = string.Format("Disconnected: error code {0}!", ex.NativeErrorCode);
                    break;
            }
            TestLog.LogRed(errorString);
        }
    }
    private void BlockReceive()
    {
        byte[] bytes = new byte[SocketReceiveData.BufferSize];
        int bytes_read = socket.Receive(bytes);
        if (bytes_read <= 0)
        {
            Closed();
        }
        ExcuteReceiveBuffer(bytes, bytes_read);
    }

    private void NotblockReceive()
    {
        SocketReceiveData receive_data = new SocketReceiveData();
        receive_data.workSocket = socket;
        //1.接收的数据存储到内存中
        //2.缓冲区的大小
        //3.标志位一般为0
        //4.当接收到数据以后调用的方法
        //5.传递参数
        socket.BeginReceive(receive_data.buffer, 0, SocketReceiveData.BufferSize, 0, NotblockReceiveCallback, receive_data);
    }
    private void NotblockReceiveCallback(IAsyncResult ar)
    {
        SocketReceiveData receive_data = (SocketReceiveData)ar.AsyncState;
        // The receive of a socket that Closed() has let go ends here: it closes neither the socket again nor one that replaced it.
        if (receive_data.workSocket != socket)
        {
            return;
        }
        int bytes_read = 0;
        try
        {
            bytes_read = receive_data.workSocket.EndReceive(ar);
        }
        catch (SocketException)
        {
            // A connection reset ends as a closed one.
        }
        if (bytes_read <= 0)
        {
            Closed();
            return;
        }
        // The next receive starts only after this chunk is processed, which keeps chunks in
        // arrival order within the chain.
        ExcuteReceiveBuffer(receive_data.buffer, bytes_read);
        NotblockReceive();
    }
    /// <summary>
    /// Appends a chunk and pulls out every frame it completes, since a chunk can end mid-frame or
    /// hold several frames. Example: a frame of length 136 arriving as 100 then 40 bytes reads 136
    /// from the first chunk and leaves 96 bytes waiting. It then completes on the second chunk.
    /// </summary>
    private void ExcuteReceiveBuffer(byte[] bytes, int length)
    {
        receive_buffer.WriteBytes(bytes, length);
        if (receive_length == 0 && receive_buffer.ReadableBytes() >= sizeof(int))
        {
            receive_length = receive_buffer.ReadInt();
        }

        bool closed = false;
        while (receive_length > 0 && receive_buffer.ReadableBytes() >= receive_length)
        {
            // Lengths above 10 MiB (10,485,760 bytes) stop parsing and close the connection.
            if (receive_length > 1024 * 1024 * 10)
            {
                TestLog.LogError("ReceiveSocket receive_length error.");
                closed = true;
                break;
            }
            string key = receive_buffer.ReadString();
            // Mirrors SendMessage: a 100-byte payload with a 32-character key was sent with length
            // 136, so 136 - 32 - 4 leaves exactly the 100 payload bytes.
            ByteBuffer package = ByteBuffer.Allocate(receive_length);
            package.WriteBytes(receive_buffer.ReadBytes(receive_length - key.Length - sizeof(int)));

            // The opcode is read from a copy, so the package still starts at its opcode when the
            // client gets it.
            if (GameManager.Instance.PlayerRootPower >= SettingManager.ROOT_POWER_SENDLOG)
            {
                ByteBuffer copy_buffer = ByteBuffer.Allocate(package.ReadableBytes());
                copy_buffer.WriteBytes(package.ToArray());
                int len = copy_buffer.ReadableBytes();
                short opcode = copy_buffer.ReadShort();
                string opcode_log = string.Format("opcode = {0} len = {1}", Convert.ToString(opcode, 16), len);
                client.ReciveLog(opcode_log);
            }

            // A key mismatch sends the package to the discard queue instead of the received one.
            string md5 = MakeMd5L32(package.ToArray());
            if (key.Equals(md5))
            {
                client.RecivePackage(package);
            }
            else
            {
                TestLog.LogError("ReceiveSocket key[" + key + "] md5[" + md5 + "]");
                client.DiscardPackage(package);
            }

            if (receive_buffer.ReadableBytes() >= sizeof(int))
            {
                receive_length = receive_buffer.ReadInt();
            }
            else
            {
                // One to three leftover bytes can't hold a length and are logged. The pending
                // length returns to 0, so a later call reads a prefix once four bytes are
                // readable.
                if (receive_buffer.ReadableBytes() > 0)
                {
                    TestLog.LogError("ReceiveSocket buff readable byte < int length buff[" + receive_buffer.ReadableBytes() + "]");
                }
                receive_buffer.DiscardReadBytes();
                receive_length = 0;
            }
        }
        if (closed)
        {
            Closed();
        }
    }

    private void ReceiveSocket()
    {
        while (!receiveThreadExit)
        {
            if (socket == null || !socket.Connected)
            {
                Debug.Log("Failed to clientSocket server.");
                Closed();
                break;
            }
            try
            {
                BlockReceive();
            }
            catch (Exception e)
            {
                TestLog.Log("Failed to clientSocket error." + e);
                Closed();
                break;
            }
        }

        TestLog.Log("ReceiveThread Exit!");
    }
    private bool Unpacked()
    {
        return false;
    }
    /// <summary>
    /// Nulls the field before closing, so a receive still pending on the old socket finds a
    /// different socket and returns instead of closing again. With no socket it still resets
    /// receive state, empties the client's received-package queue and queues another disconnect
    /// callback.
    /// </summary>
    private void Closed()
    {
        TestLog.Log("ClientSocket Closed!");
        Socket closing = socket;
        socket = null;
        if (closing != null && closing.Connected)
        {
            closing.Shutdown(SocketShutdown.Both);
            closing.Close();
        }
        receiveThreadExit = true;
        receive_buffer = ByteBuffer.Allocate(4096);
        receive_length = 0;
        client.ClearRecivePackages();
        client.CallbackAction(client.DisconnectCallBack);
    }
    /// <summary>
    /// Frames the payload, starts an asynchronous send and blocks the caller until the send
    /// completes or SOCKET_TIME_OUT seconds pass. A timeout closes the connection and queues the
    /// timeout callback after the disconnect one. Exceptions are only logged.
    /// </summary>
    public void SendMessage(byte[] byte_buffer)
    {
        if (socket == null || !socket.Connected)
        {
            Closed();
            return;
        }
        try
        {
            string key = MakeMd5L32(byte_buffer);
            int source_length = byte_buffer.Length + key.Length + sizeof(int);
            ByteBuffer source = ByteBuffer.Allocate(source_length);
            source.WriteInt(source_length);
            source.WriteString(key);
            source.WriteBytes(byte_buffer);
            byte_buffer = source.ToArray();

            IAsyncResult result = socket.BeginSend(byte_buffer, 0, byte_buffer.Length, SocketFlags.None, SendCallback, socket);
            client.CallbackAction(client.TrySendMessageCallback);

            bool successed = result.AsyncWaitHandle.WaitOne((int)(SettingManager.SOCKET_TIME_OUT * 1000), true);
            if (!successed)
            {
                Closed();
                client.CallbackAction(client.SendMessageTimeOutCallback);
                TestLog.Log("Failed to SendMessage server.");

            }
        }
        catch
        {
            TestLog.Log("send message error");
        }
    }
    private void SendCallback(IAsyncResult ar)
    {
        Socket clientSocket = (Socket)ar.AsyncState;
        clientSocket.EndSend(ar);
        client.CallbackAction(client.SendMessageCallback);
    }
    private string MakeMd5L32(byte[] byte_buffer)
    {
        ByteBuffer source = ByteBuffer.Allocate(send_key_buffer.Length + byte_buffer.Length);
        source.WriteBytes(send_key_buffer);
        source.WriteBytes(byte_buffer);
        return Md5L32(source.ToArray());

    }
    /// <summary>
    /// Gives 32 lowercase hex digits, two per hash byte with leading zeros kept, so byte 0x0A
    /// becomes 0a. A 16-byte hash already fills 32 digits, so the final PadLeft has no effect.
    /// </summary>
    public static string Md5L32(byte[] bytes)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        bytes = md5.ComputeHash(bytes);
        md5.Clear();
        string dataMd5 = string.Empty;
        for (int i = 0; i < bytes.Length; i++)
        {
            dataMd5 += Convert.ToString(bytes[i], 16).PadLeft(2, '0');
        }
        return dataMd5.PadLeft(32, '0');
    }
}
