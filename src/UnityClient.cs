/*
 * Game-side network client that owns a ClientSocket and carries what its threads produce over to
 * whoever calls Update. The socket adds callbacks, received packages, discarded packages and log
 * lines to lists under one lock. Update drains them and dispatches each received package by its
 * leading opcode to handlers registered with RegisterEvent, first decoding it into a Package_Base
 * subclass. Rejected packages go raw to a single discard handler. The server address comes from an
 * ip:port string given to the constructor or to Connect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MJProtocol;

public class UnityClient
{
    /// <summary>
    /// Guards the queue lists, since ClientSocket fills them from socket threads while Update
    /// drains them on the caller's thread.
    /// </summary>
    private object locker = new object();
    private ClientSocket socket;
    public Action TryConnectCallBack;
    public Action ConnectCallBack;
    public Action ConnectFailCallBack;
    public Action DisconnectCallBack;

    public Action TrySendMessageCallback;
    public Action SendMessageCallback;
    public Action SendMessageTimeOutCallback;
    /// <summary>
    /// Called with every received opcode, before and regardless of any registered handler.
    /// </summary>
    public Action<int> ReciveMessageCallback;
    private string ip;

    private int port;

    private List<Action> callbackActions;
    private List<ByteBuffer> recivePackages;
    private List<ByteBuffer> discardPackages;
    private List<string> reciveLogs; 
    /// <summary>
    /// Handlers per opcode, called in registration order. Registering the same handler twice calls
    /// it twice, and nothing here removes one.
    /// </summary>
    private Dictionary<short, List<Action<Package_Base>>> packageEvents;
    private Action<ByteBuffer> discardEvent;

    public UnityClient()
    {
        Init();
    }
    public UnityClient(string ip_port)
    {
        AnalyzeIpPort(ip_port);
        Init();
    }
    public string IP
    {
        get { return ip; }
    }
    /// <summary>
    /// Drains the queues in a fixed order: callbacks, then logs, then received packages, then
    /// discarded ones. A connect callback queued before a package therefore runs first. The lock is
    /// held throughout, so socket threads adding work wait until the handlers finish. Work that a
    /// handler queues from this thread joins the list being drained and runs in the same call,
    /// because the lock is reentrant.
    /// </summary>
    public void Update()
    {
        lock (locker)
        {
            while (callbackActions.Count > 0)
            {
                // Null entries are skipped, so CallbackAction can be given a callback field that
                // was never assigned.
                if (callbackActions[0] != null)
                {
                    callbackActions[0]();
                }
                callbackActions.RemoveAt(0);
            }

            // ClientSocket queues logs only under this same root-power check.
            if (GameManager.Instance.PlayerRootPower >= SettingManager.ROOT_POWER_SENDLOG)
            {
                while (reciveLogs.Count > 0)
                {
                    string log = string.Format("recv base bytes: {0}", reciveLogs[0]);
                    GameManager.Instance.SendLog(log);
                    reciveLogs.RemoveAt(0);
                }
            }

            while (recivePackages.Count > 0)
            {
                // Each package is removed only after its handlers return. An exception from a
                // handler leaves the package at the head, and it runs again on the next Update.
                ExcutePackage(recivePackages[0]);
                recivePackages.RemoveAt(0);
            }

            while (discardPackages.Count > 0)
            {
                ExcuteDiscardPackage(discardPackages[0]);
                discardPackages.RemoveAt(0);
            }
        }
    }
    public void Destroy()
    {
        if (socket != null)
        {
            socket.Disconnect();
        }
    }
    /// <summary>
    /// Called by ClientSocket when a connection closes, so packages from the dropped connection
    /// that Update has not yet run are not dispatched. Queued callbacks and discarded packages are
    /// kept.
    /// </summary>
    public void ClearRecivePackages()
    {
        lock (locker)
        {
            recivePackages.Clear();
        }
    }
    /// <summary>
    /// The text before the first colon becomes ip and the text after it is parsed as the port, so
    /// x:8000 gives port 8000. A null or empty string keeps the previous address. A string without
    /// a colon, or with a non-numeric port, throws.
    /// </summary>
    void AnalyzeIpPort(string ip_port)
    {
        if (string.IsNullOrEmpty(ip_port))
            return;
        string[] split_ip_port = ip_port.Split(':');
        ip = split_ip_port[0];
        port = int.Parse(split_ip_port[1]);
    }
    void Init()
    {
        socket = new ClientSocket(this);
        callbackActions = new List<Action>();
        recivePackages = new List<ByteBuffer>();
        discardPackages = new List<ByteBuffer>();
        reciveLogs = new List<string>();
        packageEvents = new Dictionary<short, List<Action<Package_Base>>>();
    }
    public bool IsConnect()
    {
        return socket.IsConnect();
    }
    /// <summary>
    /// Uses the address from the constructor. After the parameterless constructor ip is null, and
    /// IPAddress.Parse in ClientSocket throws.
    /// </summary>
    public void Connect()
    {
        socket.Connect(ip, port);
    }
    public void Connect(string ip_port)
    {
        AnalyzeIpPort(ip_port);
        socket.Connect(ip, port);
    }
    public void Disconnect()
    {
        if (socket != null)
        {
            socket.Disconnect();
        }
    }

    /// <summary>
    /// ClientSocket.SendMessage blocks until the send completes or times out, so this call can
    /// stall the caller for up to SOCKET_TIME_OUT seconds.
    /// </summary>
    public void SendPackage(ByteBuffer package)
    {
        socket.SendMessage(package.ToArray());
    }

    /// <summary>
    /// Queued actions run later on the thread calling Update, which keeps socket-thread events out
    /// of game code.
    /// </summary>
    public void CallbackAction(Action a)
    {
        lock (locker)
        {
            callbackActions.Add(a);
        }
    }
    public void RecivePackage(ByteBuffer b)
    {
        lock (locker)
        {
            recivePackages.Add(b);
        }
    }
    public void ReciveLog(string log)
    {
        lock (locker)
        {
            reciveLogs.Add(log);
        }
    }
    public void DiscardPackage(ByteBuffer b)
    {
        lock (locker)
        {
            discardPackages.Add(b);
        }
    }
    public delegate void OnReceivePackageEvent(Package_Base package);
    /// <summary>
    /// Unlike the queues, packageEvents is touched without the lock, and only Update reads it.
    /// </summary>
    public void RegisterEvent(short o, Action<Package_Base> e)
    {
        List<Action<Package_Base>> opcode_event = null;
        if (!packageEvents.TryGetValue(o, out opcode_event))
        {
            opcode_event = new List<Action<Package_Base>>();
            packageEvents.Add(o, opcode_event);
        }
        opcode_event.Add(e);
    }
    /// <summary>
    /// Replaces any earlier discard handler rather than adding one.
    /// </summary>
    public void RegisterDiscardPackageEvent(Action<ByteBuffer> e)
    {
        discardEvent = e;
    }
    /// <summary>
    /// ReadShort consumes the two opcode bytes, so RecvMsg reads from just after them. A package is
    /// decoded only when some handler is registered for its opcode, and all of those handlers share
    /// the one decoded instance.
    /// </summary>
    void ExcutePackage(ByteBuffer package)
    {
        short opcode = package.ReadShort();
        if (ReciveMessageCallback != null)
        {
            ReciveMessageCallback(opcode);
        }
        List<Action<Package_Base>> opcode_event = null;
        if (packageEvents.TryGetValue(opcode, out opcode_event))
        {
            TestLog.Log("ExcutePackage: Invoke opcode = " + (OpcodeIndex)opcode);

            Package_Base package_base = CreateOpcodePackage((OpcodeIndex)opcode, package);
            for (int i = 0; i < opcode_event.Count; i++)
            {
                opcode_event[i](package_base);
            }
        }
        else
        {
            TestLog.Log("ExcutePackage: not find opcode = " + Convert.ToString(opcode, 16));
        }
    }
    void ExcuteDiscardPackage(ByteBuffer package)
    {
        if (discardEvent != null)
        {
            discardEvent(package);
        }
    }
    /// <summary>
    /// Maps opcodes to packet classes. An opcode that has handlers but no case here is decoded by a
    /// plain Package_Base.
    /// </summary>
    Package_Base CreateOpcodePackage(OpcodeIndex opcode, ByteBuffer package)
    {
        Package_Base package_base = null;
        switch (opcode)
        {
            case OpcodeIndex.CHECK_VERSION:
                package_base = new Package_CheckVersion();
                break;
            case OpcodeIndex.SEND_PING:
                package_base = new Package_Ping();
                break;
            case OpcodeIndex.LOGIN_ACCOUNT:
                package_base = new Package_Login();
                break;
            case OpcodeIndex.PLAYER_INFO:
                package_base = new Package_PlayerInfo();
                break;
            case OpcodeIndex.CREATE_ROOM:
                package_base = new Package_CreateRoom();
                break;
            case OpcodeIndex.JOIN_ROOM:
                package_base = new Package_JoinRoom();
                break;
            case OpcodeIndex.UPDATE_ROOM_PLAYER_INFO:
                package_base = new Package_UpdateRoomPlayerInfo();
                break;
            case OpcodeIndex.GAME_READY:
                package_base = new Package_GameReady();
                break;
            case OpcodeIndex.GAME_START:
                package_base = new Package_GameStart();
                break;
            case OpcodeIndex.GAME_END:
                package_base = new Package_GameEnd();
                break;
            case OpcodeIndex.PLAYER_GAME_START_READY:
                package_base = new Package_PlayerGameStartReady();
                break;
            case OpcodeIndex.ENTER_ROOM_AGAIN:
                package_base = new Package_EnterRoomAgain();
                break;
            case OpcodeIndex.GAME_ROOM_PLAYING_INFO:
                package_base = new Package_GameRoomPlayingInfo();
                break;
            case OpcodeIndex.GAME_OVER:
                package_base = new Package_GameOver();
                break;
            case OpcodeIndex.PLAYER_BEGIN_BREAK_ROOM:
                package_base = new Package_PlayerBeginBreakRoom();
                break;
            case OpcodeIndex.PLAYER_BREAK_ROOM:
                package_base = new Package_PlayerBreakRoom();
                break;
            case OpcodeIndex.PLAYER_ONLINE:
                package_base = new Package_PlayerOnline();
                break;
            case OpcodeIndex.GAME_RESULT:
                package_base = new Package_GameResult();
                break;
            case OpcodeIndex.PLAYER_ASK_RESTART_GAME:
                package_base = new Package_AskRestartGame();
                break;
            case OpcodeIndex.GAME_RESTART:
                package_base = new Package_GameRestart();
                break;
            case OpcodeIndex.UPDATE_PLAYER_ESTIMATE:
                package_base = new Package_UpdatePlayerEstimate();
                break;
            case OpcodeIndex.GAME_PLAY_LOG:
                package_base = new Package_GamePlayLog();
                break;
            case OpcodeIndex.UPDATE_GAME_ROOM_INFO:
                package_base = new Package_UpdateGameRoomInfo();
                break;
            case OpcodeIndex.RELOGIN_ACCOUNT:
                package_base = new Package_ReloginAccount();
                break;
            case OpcodeIndex.PLAYER_TURN:
                package_base = new Package_PlayerTurn();
                break;
            case OpcodeIndex.PLAYER_ASK_ACTION:
                package_base = new Package_PlayerAskAction();
                break;
            case OpcodeIndex.PLAYER_RECEIVE_ACTION:
                package_base = new Package_PlayerReceiveAction();
                break;
            case OpcodeIndex.PLAYER_ASK_PLUNDER:
                package_base = new Package_PlayerAskPlunder();
                break;
            case OpcodeIndex.PLAYER_QUICK_CHAT:
                package_base = new Package_PlayerQuickChat();
                break;
            case OpcodeIndex.PLAYER_SELECT_PIAO:
                package_base = new Package_PlayerSelectPiao();
                break;
            case OpcodeIndex.UPDATE_PIAO:
                package_base = new Package_UpdatePiao();
                break;
            case OpcodeIndex.GAME_PLAY_LOG_INFO:
                package_base = new Package_GamePlayLogInfo();
                break;
            case OpcodeIndex.GAME_REPLAY_INFO:
                package_base = new Package_GameReplayInfo();
                break;
            case OpcodeIndex.SEND_DAI_LI:
                package_base = new Package_Daili();
                break;
            default:
                package_base = new Package_Base();
                break;
        }
        package_base.RecvMsg(package);
        return package_base;
    }
    /// <summary>
    /// Writes each byte in decimal, separated by single spaces, so {1, 255} gives "1 255" and an
    /// empty array gives an empty string.
    /// </summary>
    public static string LogBytes(byte[] bytes)
    {
        string result = string.Empty;
        for (int i = 0; i < bytes.Length; i++)
        {
            if (i > 0)
            {
                result += " ";
            }
            result += bytes[i];
        }
        return result;
    }
}
