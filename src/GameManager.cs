/*
 * Builds the game's subsystems once, drives the server connection on each fixed tick, and tracks
 * whether the client is connected and logged in. Connect, login and relogin are chained through
 * two one-shot callbacks: ConnectEventCallback runs once after the next successful connect, and
 * DisconnectEventCallabck runs once after the next handled disconnect. A wait popup with a
 * 30-second countdown covers pending connects; its stored callback fires when it times out, or
 * when a connect or send fails. Once logged in, a ping goes out about every five seconds. Either
 * more than one unanswered ping, or a pause of over 60 seconds, forces a silent disconnect
 * followed by a relogin.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
public class GameManager : MonoBehaviour
{
    public delegate void OnDisconnectActionEvent();
    public event OnDisconnectActionEvent onDisconnectActionEvent;

    /// <summary>
    /// When disconnectType is UNKOWN, DisconnectEvent shows no popup, because only
    /// DISCONNECT_DEFAULT and APP_PAUSE_TIME_OUT pick a message; it is set wherever the code
    /// handles the aftermath itself.
    /// </summary>
    public const int UNKOWN = -1;
    //network
    public const int DISCONNECT_DEFAULT = 0;
    public const int APP_PAUSE_TIME_OUT = 1;

    [SerializeField]
    GameObject testConnectGO;
    [SerializeField]
    Text pingText;
    //UI
    public Transform uiPanel;

    public Transform audioPanel;

    /// <summary>
    /// One-shot action that ConnectEvent runs after a successful connect and then clears; it is set
    /// to show the login panel, or by DoReloginAction to send a login or relogin.
    /// </summary>
    UnityAction ConnectEventCallback;

    /// <summary>
    /// One-shot action that DisconnectEvent runs after ClearState and then clears; it is set to
    /// DoReloginAction whenever the code disconnects on purpose in order to reconnect.
    /// </summary>
    UnityAction DisconnectEventCallabck;
    //**********
    //资料
    //**********
    ServerManager serverManager;
    Login login;
    Lobby lobby;
    GameRoom gameRoom;
    GameTypeDB gameTypeDB;
    MahjongDB mahjongDB;
    NoticeManager noticeManager;
    RefManager refManager;
    AudioManager audioManager;
    DownloadConfigData downloadConfigData;
    PopupWaitReceiveController popupWaitReceive;
    public PlayerInfo playerInfo;
    public int playerRoomId;
    //**********
    //属性
    //**********
    static GameManager self = null;
    public static GameManager Instance
    {
        get { return self; }
    }
    public int PlayerID
    {
        get { return playerInfo.playerId; }
    }
    public int PlayerRoomCard
    {
        get { return playerInfo.roomCard; }
    }
    public int PlayerRootPower
    {
        get { return playerInfo.rootPower; }
    }
    /// <summary>
    /// DaiLiDesc and HelpDesc read downloadConfigData, which ConnectEvent asks to download again on
    /// every successful connect.
    /// </summary>
    public string DaiLiDesc
    {
        get { return downloadConfigData.DaiLiDesc; }
    }
    public string HelpDesc
    {
        get { return downloadConfigData.HelpDesc; }
    }
    public NetworkReachability InternetReachability
    {
        get { return Application.internetReachability; }
    }
    //**********
    //网络状态
    //**********
    float connectTimeOut;
    /// <summary>
    /// Real time of the last ping sent, or of the last connect, used for the five-second ping
    /// interval.
    /// </summary>
    float pingTime;
    float applicationPauseTime;
    int disconnectType;

    bool isConnect;
    bool isLogin;
    bool isSendPing;
    float maxPing;
    float totalPing;
    /// <summary>
    /// Queue of ping send times: RecivePing pairs each reply with the oldest entry, so replies are
    /// treated as arriving in send order.
    /// </summary>
    List<float> sendPingTimes;
    /// <summary>
    /// SendPing compares the two counters to detect missing replies; ClearState resets both to
    /// zero.
    /// </summary>
    int sendPingCount;
    int recvPingCount;
    /// <summary>
    /// Counts ping-triggered reconnects; ClearState leaves it alone, so it keeps growing and shows
    /// up in the ping statistics log.
    /// </summary>
    int reconnectCount;

    /// <summary>
    /// Static flag that makes FixedUpdate skip all of its work, including the network update, pings
    /// and the popup countdown.
    /// </summary>
    static bool isTestPaused = false;
    //**********

    void Awake()
    {
        self = this;
        BaseSDK.Instance.InitSDK();
        downloadConfigData = new DownloadConfigData();
        serverManager = new ServerManager();
        login = new Login();
        lobby = new Lobby();
        gameRoom = new GameRoom();
        gameRoom.InitRegister();
        gameTypeDB = new GameTypeDB();
        mahjongDB = new MahjongDB();
        noticeManager = new NoticeManager();
        refManager = new RefManager();
        audioManager = new AudioManager();
        popupWaitReceive = null;

        serverManager.onTryConnectEvent += TryConnectEvent;
        serverManager.onConnectEvent += ConnectEvent;
        serverManager.onConnectFailEvent += ConnectFailEvent;
        serverManager.onDisconnectEvent += DisconnectEvent;
        serverManager.onTrySendMessageEvent += TrySendEvent;
        serverManager.onSendMessageEvent += SendEvent;
        serverManager.onSendMessageTimeOutEvent += SendTimeOutEvent;
        serverManager.onReciveMessageEvent += ReciveEvent;

        // Ping, login and relogin replies are routed by opcode to the handlers below; other
        // opcodes are added through the public RegisterOpcodeEvent.
        serverManager.RegisterOpcodeEvent((Int16)OpcodeIndex.SEND_PING, RecivePing);
        serverManager.RegisterOpcodeEvent((Int16)OpcodeIndex.LOGIN_ACCOUNT, ReciveLoginAccount);
        serverManager.RegisterOpcodeEvent((Int16)OpcodeIndex.RELOGIN_ACCOUNT, ReciveReloginAccount);
        // Packages the server manager discards are reported to the server as hex log text, which
        // SendLog sends only once logged in.
        serverManager.RegisterDiscardPackageCallback(SendDiscardPackage);

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        this.disconnectType = DISCONNECT_DEFAULT;
        this.isConnect = false;
        this.isLogin = false;
        this.isSendPing = false;
        this.maxPing = 0;
        this.totalPing = 0;
        this.sendPingCount = 0;
        this.recvPingCount = 0;
        this.reconnectCount = 0;
        sendPingTimes = new List<float>();
    }

    // Use this for initialization
    void Start()
    {
        BaseSDK.Instance.RegisterSDK();

        // The automatic connect happens only when the test-connect object is inactive; otherwise a
        // connection starts only when the public Connect is called.
        if (!testConnectGO.activeInHierarchy)
        {
            Connect(SettingManager.SERVER_IP_PORT);
            
        }
        ConnectEventCallback = login.ShowPanle;

        // Errors and exceptions logged anywhere in the app are forwarded to the server through
        // HandleLog.
        Application.logMessageReceived += HandleLog;
    }
    // Update is called once per frame
    void Update()
    {

    }
    void FixedUpdate()
    {
        if (isTestPaused == true)
        {
            return;
        }
        serverManager.Update();

        // If the popup stays visible for 30 seconds of fixed ticks, the connection is dropped
        // silently and the popup's stored callback runs, for example PopupConnectFail when the
        // popup was shown for a connect attempt.
        if (popupWaitReceive != null && popupWaitReceive.gameObject.activeInHierarchy)
        {
            connectTimeOut -= Time.fixedDeltaTime;
            if (connectTimeOut <= 0)
            {
                TestLog.Log("PopupWaitReceive: time out!");
                disconnectType = UNKOWN;
                serverManager.Disconnect();
                UnityAction ua = HidePopupWaitReceive();
                if (ua != null)
                {
                    ua();
                }
            }
        }
        if (isLogin && isConnect && isSendPing)
        {
            // Uses real time, so with pingTime at 100.0 a tick at 105.02 sends a ping and moves
            // pingTime to 105.02.
            if (Time.realtimeSinceStartup - pingTime > 5)
            {
                SendPing();
                pingTime = Time.realtimeSinceStartup;
            }
        }
        gameRoom.Update();
        PlayerMahjongActionLog.Instance.Update();
    }
    void OnDestroy()
    {
        serverManager.onTryConnectEvent -= TryConnectEvent;
        serverManager.onConnectEvent -= ConnectEvent;
        serverManager.onConnectFailEvent -= ConnectFailEvent;
        serverManager.onDisconnectEvent -= DisconnectEvent;
        serverManager.onTrySendMessageEvent -= TrySendEvent;
        serverManager.onSendMessageEvent -= SendEvent;
        serverManager.onSendMessageTimeOutEvent -= SendTimeOutEvent;

        serverManager.Destroy();
        login.Destroy();
        lobby.Destroy();

        Application.logMessageReceived -= HandleLog;
    }
    /// <summary>
    /// Simulates a pause and also freezes FixedUpdate through isTestPaused, so pings and the popup
    /// timeout stop until it is called with false.
    /// </summary>
    public void TestApplicationPause(bool pause)
    {
        isTestPaused = pause;
        OnApplicationPause(pause);
    }
    void OnApplicationPause(bool pause)
    {
        if (pause == true)
        {
            // The server is told that the player went offline only while a game is still running.
            if (gameRoom.IsInGameRoom() && !gameRoom.IsGameOver)
            {
                gameRoom.SendPlayerOnline(false);
            }
            applicationPauseTime = Time.realtimeSinceStartup;
        }
        else
        {
            // Example: paused at 100 s and resumed at 170 s gives 70 > 60, so the connection is
            // dropped silently and DoReloginAction is queued; DisconnectEvent runs it only if
            // isConnect was still true. Resuming at 150 s only reports the player back online.
            float timeDiff = Time.realtimeSinceStartup - applicationPauseTime;
            if (timeDiff > 60)
            {
                DisconnectEventCallabck = DoReloginAction;
                disconnectType = UNKOWN;
                serverManager.Disconnect();
            }
            else
            {
                if (gameRoom.IsInGameRoom() && !gameRoom.IsGameOver)
                {
                    gameRoom.SendPlayerOnline(true);
                }
            }
        }
    }
    void HandleLog(string condition, string stackTrace, LogType type)
    {
        // Only errors and exceptions are sent, and SendLog drops them while not logged in.
        if ((type == LogType.Error) || (type == LogType.Exception))
        {
            string sendStr = string.Format("client error or exception: type[{0}] condition[{1}] stackTrace[{2}]", type, condition, stackTrace);
            SendLog(sendStr);
        }
    }
    public void GoToLobby()
    {
        lobby.ShowPanle();
        lobby.SkipPanel();
    }
    //***********
    //网络处理
    //***********
    void TryConnectEvent()
    {
        ShowPopupWaitReceive(PopupConnectFail);
        disconnectType = DISCONNECT_DEFAULT;
    }
    void ConnectEvent()
    {
        TestLog.Log("GameManager: ConnectEvent!");
        // The callback returned here is discarded, so a successful connect cancels the pending
        // connect-failed popup.
        HidePopupWaitReceive();
        downloadConfigData.Download(this);
        // Resetting pingTime delays the first ping by five seconds after the connect.
        pingTime = Time.realtimeSinceStartup;
        isConnect = true;
        if (ConnectEventCallback != null)
        {
            ConnectEventCallback();
            ConnectEventCallback = null;
        }
    }

    void ConnectFailEvent()
    {
        UnityAction ua = HidePopupWaitReceive();
        if (ua != null)
        {
            ua();
        }
        ClearState();
    }

    void DisconnectEvent()
    {
        // After ClearState, isConnect is false, so repeated disconnect notifications are ignored.
        if (!isConnect)
        {
            return;
        }
        TestLog.Log("GameManager: DisconnectEvent!");

        if (disconnectType == DISCONNECT_DEFAULT)
        {
            PopupManager.PopupMessagePanelWithOK("网络通信", "与服务器连接断开，请重新登录!", DoDisconnectAction);
        }
        else if (disconnectType == APP_PAUSE_TIME_OUT)
        {
            PopupManager.PopupMessagePanelWithOK("网络通信", "长时间未操作，点击同意重新登录!", DoDisconnectAction);
        }
        ClearState();
        if (DisconnectEventCallabck != null)
        {
            DisconnectEventCallabck();
            DisconnectEventCallabck = null;
        }
    }
    void RestartEvent()
    {
        serverManager.Reconnect();
    }
    void TrySendEvent()
    {

    }

    void SendEvent()
    {

    }
    public void Connect(string val)
    {
        serverManager.Connect(val);
    }
    public void Send(Package_Base package)
    {
        // Packages are dropped silently while disconnected.
        if (!isConnect)
        {
            return;
        }
        serverManager.Send(package);
    }
    public void RegisterOpcodeEvent(Int16 opcode, Action<Package_Base> opcodeEvent)
    {
        serverManager.RegisterOpcodeEvent(opcode, opcodeEvent);
    }

    /// <summary>
    /// Runs whatever callback the wait popup holds, if any, and hides the popup.
    /// </summary>
    void SendTimeOutEvent()
    {
        UnityAction ua = HidePopupWaitReceive();
        if (ua != null)
        {
            ua();
        }
    }
    void SendPing()
    {
        //超过一个ping没收到返回ping, 重新连接
        if (sendPingCount != recvPingCount)
        {
            // Example: 3 sent and 1 received gives 2 > 1, so pinging stops, reconnectCount rises,
            // and a silent disconnect queues DoReloginAction; 2 sent and 1 received tolerates the
            // one missing reply and sends another ping.
            if (sendPingCount - recvPingCount > 1)
            {
                isSendPing = false;
                reconnectCount++;
                DisconnectEventCallabck = DoReloginAction;
                disconnectType = UNKOWN;
                serverManager.Disconnect();
                return;
            }
        }

        Package_Ping package = new Package_Ping();
        Send(package);
        sendPingTimes.Add(Time.realtimeSinceStartup);
        sendPingCount++;
    }
    void SendLoginAccount()
    {
        Package_Login package = new Package_Login();
        package.send.account = playerInfo.playerAccount;
        package.send.password = ClientSocket.Md5L32(Encoding.UTF8.GetBytes(playerInfo.playerPassword));
        package.send.platform_value = 1;
        package.send.headimgurl = playerInfo.playerHeadImgUrl;
        package.send.sex = (byte)playerInfo.sex;
        package.send.nickname = playerInfo.playerNickName;
        Send(package);
    }
    void SendReloginAccount()
    {
        Package_ReloginAccount package = new Package_ReloginAccount();
        package.send.playerId = playerInfo.playerId;
        package.send.account = playerInfo.playerAccount;
        package.send.password = ClientSocket.Md5L32(Encoding.UTF8.GetBytes(playerInfo.playerPassword));
        Send(package);
    }

    void SendDiscardPackage(ByteBuffer buffer)
    {
        string sendStr = string.Format("client discard package : {0}", UnityClient.LogBytes(buffer.ToArray()));
        SendLog(sendStr);
    }
    void RecivePing(Package_Base package)
    {
        // A reply with no recorded send is ignored and not counted.
        if (sendPingTimes.Count == 0)
        {
            return;
        }
        recvPingCount++;
        float timeDiff = Time.realtimeSinceStartup - sendPingTimes[0];
        sendPingTimes.RemoveAt(0);
        totalPing += timeDiff;
        // Example: a send at 10.00 and a reply at 10.12 give 0.12 s; if totalPing reaches 0.30
        // over 3 replies, the average is 0.10 s. The casts below truncate these to 120 ms and 100
        // ms.
        float averagePing = totalPing / recvPingCount;
        if (timeDiff > maxPing)
        {
            maxPing = timeDiff;
        }
        int instantint = (int)(timeDiff * 1000);
        int averageint = (int)(averagePing * 1000);
        int maxint = (int)(maxPing * 1000);
        SetPing(instantint);
        // The statistics log is sent only for players whose root power reaches the threshold; the
        // platform prefix is fixed text.
        if (PlayerRootPower >= SettingManager.ROOT_POWER_SENDPING)
        {
            string platform = "android-";
            string ver = platform+ SettingManager.VERSION_VIEW;
            string sendStr = string.Format("client ver: {0} InstantPing: {1}ms AveragePing: {2}ms MaxPing: {3}ms reconnect {4}", ver, instantint, averageint, maxint,reconnectCount);
            SendLog(sendStr);
        }
    }
    void ReciveLoginAccount(Package_Base package)
    {
        Package_Login pac = (Package_Login)package;
        int state = pac.receive.state;
        // Only state 0 sets the login and ping flags; any other state leaves both unchanged.
        if (state == 0)
        {
            isLogin = true;
            isSendPing = true;
        }


    }

    public void TestEnterRoomAgain(int roomId)
    {
        lobby.OnEnterRoomAgain(roomId);
    }

    void ReciveReloginAccount(Package_Base package)
    {

        Package_ReloginAccount pac = (Package_ReloginAccount)package;
        TestLog.Log(string.Format("ReciveReloginAccount: state[{0}]", pac.receive.state));
        // On success, a player who was in a room re-enters it. On failure inside a room, the room
        // panel is removed and a full login is sent. Failure outside a room shows a popup whose OK
        // reconnects, and then drops the connection silently.
        if (pac.receive.state == 0)
        {
            isLogin = true;
            isSendPing = true;
            if (gameRoom.IsInGameRoom())
            {
                lobby.OnEnterRoomAgain(gameRoom.GetRoomId);
            }
        }
        else
        {
            if (gameRoom.IsInGameRoom())
            {
                gameRoom.DelPanel();
                SendLoginAccount();
            }
            else
            {
                disconnectType = UNKOWN;
                PopupManager.PopupMessagePanelWithOK("网络通信", "重新连接服务器失败，请重新登录!", DoDisconnectAction);
                serverManager.Disconnect();
            }

        }

    }
    void ReciveEvent(int opcode)
    {
        // Any received message hides the wait popup without running its callback.
        HidePopupWaitReceive();
        if (Instance.PlayerRootPower >= SettingManager.ROOT_POWER_SENDLOG)
        {
            // Logs the opcode in hexadecimal, so opcode 255 appears as ff.
            string sendStr = string.Format("ExcutePackage: opcode = {0}", Convert.ToString(opcode, 16));
            Instance.SendLog(sendStr);
        }
    }

    void ResendMessage()
    {
        serverManager.Resend();
    }

    /// <summary>
    /// Notifies subscribers, queues the login panel for the next connect, and then asks the server
    /// manager to reconnect.
    /// </summary>
    void DoDisconnectAction()
    {
        if (onDisconnectActionEvent != null)
        {
            onDisconnectActionEvent();
        }
        ConnectEventCallback = login.ShowPanle;
        RestartEvent();
    }
    /// <summary>
    /// Picks what follows the reconnect. In the lobby, it sends a full login. In a finished game,
    /// the login is deferred until the room reports the app is back. In a running game, it sends a
    /// relogin that restores the room. Otherwise ConnectEventCallback keeps its current value.
    /// </summary>
    void DoReloginAction()
    {
        RestartEvent();
        if (lobby.IsInLobby())
        {
            ConnectEventCallback = SendLoginAccount;
        }
        if (gameRoom.IsInGameRoom())
        {
            if (gameRoom.IsGameOver)
            {
                gameRoom.RegisterOnApplicationBack(SendLoginAccount);
            }
            else
            {
                ConnectEventCallback = SendReloginAccount;
            }

        }
    }
    /// <summary>
    /// The popup is created once and then reused; it is brought to the front and restarts the
    /// 30-second countdown. Its callback is always replaced, so calling without an argument clears
    /// any earlier callback.
    /// </summary>
    public void ShowPopupWaitReceive(UnityAction ua = null)
    {
        if (popupWaitReceive == null)
        {
            popupWaitReceive = PopupManager.PopupWaitReceivePanel();
        }
        else
        {
            popupWaitReceive.gameObject.SetActive(true);
            popupWaitReceive.transform.SetAsLastSibling();
        }
        popupWaitReceive.Play();
        connectTimeOut = 30;
        popupWaitReceive.overWaitReceiveCallback = ua;
    }
    /// <summary>
    /// Returns the stored callback and clears it, so it can fire at most once; each caller decides
    /// whether to run it.
    /// </summary>
    public UnityAction HidePopupWaitReceive()
    {
        UnityAction callback = null;
        if (popupWaitReceive != null)
        {
            popupWaitReceive.Stop();
            popupWaitReceive.gameObject.SetActive(false);
            callback = popupWaitReceive.overWaitReceiveCallback;
            popupWaitReceive.overWaitReceiveCallback = null;
        }
        return callback;
    }

    public void SendLog(string msg)
    {
        // Logs are dropped before login, and Send also drops them while disconnected.
        if (!isLogin)
        {
            return;
        }
        Package_SendClientLog package = new Package_SendClientLog();
        package.send.log = msg;
        Send(package);
    }
    void SetSelfHeadIm(Texture2D val)
    {
        playerInfo.texture = val;
        TestLog.Log("SetSelfHeadIm");
    }

    /// <summary>
    /// isSendPing and reconnectCount are left as they are; a successful login or relogin sets
    /// isSendPing again.
    /// </summary>
    void ClearState()
    {
        TestLog.Log("GameManager: ClearState!");
        this.isConnect = false;
        this.isLogin = false;
        this.maxPing = 0;
        this.totalPing = 0;
        this.sendPingCount = 0;
        this.recvPingCount = 0;
        sendPingTimes.Clear();
    }

    public void DownlaodSelfHeadImg(string url)
    {
        // Skipped when BaseSDK reports no platform; otherwise the downloaded texture is stored in
        // playerInfo.
        if (!BaseSDK.IsNonePlatform())
        {
            StartCoroutine(DownloadHeadImgUrl(url, SetSelfHeadIm));
        }
    }
    //***********

    public void SendLobbyReplayInfos(string logId)
    {
        lobby.SendSelectLog(logId);
    }

    public void SetPing(int val)
    {
        pingText.text = string.Format("ping:{0}ms", val);
    }
    //***********
    void PopupConnectFail()
    {
        // OK runs DoDisconnectAction, which reconnects and then shows the login panel.
        PopupManager.PopupMessagePanelWithOK("网络通信", "连接服务器失败，请重新登录!", DoDisconnectAction);
    }
    void PopupSendTimeOut()
    {
        // OK only asks for a reconnect and queues no connect callback.
        PopupManager.PopupMessagePanelWithOK("网络通信", "消息发送失败，请重新登录!", RestartEvent);
    }

    /// <summary>
    /// Coroutine that waits for the request; the callback runs only when there is no error, so a
    /// failed download leaves the texture unchanged.
    /// </summary>
    public static IEnumerator DownloadHeadImgUrl(string url, UnityAction<Texture2D> ua)
    {
        TestLog.Log("DownloadHeadImgUrl");
        WWW www = new WWW(url);
        yield return www;
        TestLog.Log("DownloadHeadImgUrl End");
        if (string.IsNullOrEmpty(www.error))
        {
            ua(www.texture);
        }
    }
}
