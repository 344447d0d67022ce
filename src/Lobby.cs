/*
 * Runs the lobby side of the client. The constructor registers network handlers for player info,
 * room cards, room create and join, re-entry, praise counts, play logs, replays and SEND_DAI_LI
 * replies, and hooks the disconnect event to remove the lobby panel. Player info either shows the
 * lobby or asks to re-enter the player's room. Successful create, join, re-entry and replay
 * replies remove the lobby panel, while failures raise popups. Child panels are created under the
 * lobby panel and call back into the Send methods here.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class Lobby
{
    /// <summary>
    /// Null when no lobby panel exists; IsInLobby reports this.
    /// </summary>
    private LobbyPanelController lobbyPanelController;    // 大厅UI脚本

    private int joinRoomId;

    /// <summary>
    /// Log id last picked from the play-log list, kept so a replay can be marked for reopening.
    /// </summary>
    private string selectPlayLogInfoId;

    public Lobby()
    {
        // 注册断线回调
        GameManager.Instance.onDisconnectActionEvent += DelPanel;
        // 注册网络通信回调
        GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.PLAYER_INFO, RecivePlayerInfo);
        GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.PLAYER_ROOM_CARD, RecivePlayerRoomCard);
        GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.CREATE_ROOM, ReciveCreateRoom);
        GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.JOIN_ROOM, ReciveJoinRoom);
        GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.ENTER_ROOM_AGAIN, ReciveEnterRoomAgain);
        GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.UPDATE_PLAYER_ESTIMATE, ReciveUpdatePlayerEstimate);
        GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.GAME_PLAY_LOG, ReciveGamePlayLog);
        GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.GAME_PLAY_LOG_INFO, ReciveGamePlayLogInfo);
        GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.GAME_REPLAY_INFO, ReciveGameReplayInfo);
        GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.SEND_DAI_LI, ReciveDaili);
    }

    public void Destroy()
    {
        GameManager.Instance.onDisconnectActionEvent -= DelPanel;
    }

    // --------------------------------------------------------------------
    // skip method for GlobalSetting
    public bool IsInLobby()
    {
        return (lobbyPanelController != null);
    }

    /// <summary>
    /// When MarkSkipPlayLogInfoPanel left a replay marker, reopens the play-log list, re-requests
    /// that log's details, then removes the marker so this runs once.
    /// </summary>
    public void SkipPanel()
    {
        if (SkipManager.Instance.ContainsSkipKey(SkipManager.SKIP_LOBBY_REPLAY_INFO))
        {
            ShowPlayLog();

            SkipData_LobbyReplayInfo data =
                SkipManager.Instance.GetSkipData(SkipManager.SKIP_LOBBY_REPLAY_INFO)
                as SkipData_LobbyReplayInfo;

            SelectPlayLogInfo(data.replayLogId);

            SkipManager.Instance.Remove(SkipManager.SKIP_LOBBY_REPLAY_INFO);
        }
    }

    /// <summary>
    /// Stores the selected log id so SkipPanel can reopen that log's details later.
    /// </summary>
    private void MarkSkipPlayLogInfoPanel()
    {
        SkipData_LobbyReplayInfo data =
            new SkipData_LobbyReplayInfo(SkipManager.SKIP_LOBBY_REPLAY_INFO);

        data.replayLogId = selectPlayLogInfoId;

        SkipManager.Instance.Add(data);
    }

    // --------------------------------------------------------------------
    //显示大厅面板
    private void InstantiateLobbyPanel()
    {
        GameObject lobbyPanel = ResourceManager.Instantiate("prefabs/lobby", "LobbyPanel");
        // Passing false keeps the prefab's local layout under the UI root.
        lobbyPanel.transform.SetParent(GameManager.Instance.uiPanel, false);
        lobbyPanelController = lobbyPanel.GetComponent<LobbyPanelController>();

        // 初始化界面
        lobbyPanelController.Init();
        lobbyPanelController.RegisterClickCrateRoom(InstantiateCreateRoomPanel);
        lobbyPanelController.RegisterClickJoinRoom(SendJoinRoom);
        lobbyPanelController.RegisgerPlayLogCallback(ShowPlayLog);
        lobbyPanelController.SetPlayerInfo(GameManager.Instance.playerInfo);

        AudioManager.Instance.PlayBMG("bgMain");
    }

    //显示大厅面板
    public void ShowPanle()
    {
        // The panel is created once; later calls only refresh the Daili button and head image.
        if (lobbyPanelController == null)
        {
            InstantiateLobbyPanel();
        }

        // The Daili button is enabled only when PlayerRootPower reaches ROOT_POWER_DAILI.
        lobbyPanelController.OnEnableDailiBtn(GameManager.Instance.PlayerRootPower >= SettingManager.ROOT_POWER_DAILI);
        // Started on the panel's MonoBehaviour, as Lobby is a plain class and can't run coroutines
        // itself.
        lobbyPanelController.StartCoroutine(WaitSetHeadImg());
    }

    //销毁所有相关面板
    private void DelPanel()
    {
        DelLobbyPanel();
    }

    //卸载大厅面板
    private void DelLobbyPanel()
    {
        if (lobbyPanelController != null)
        {
            lobbyPanelController.RegisterClickCrateRoom(null);
            lobbyPanelController.RegisterClickJoinRoom(null);

            GameObject.Destroy(lobbyPanelController.gameObject);
        }
        // Cleared even when already null so IsInLobby reports false afterwards.
        lobbyPanelController = null;
    }

    //接收玩家的个人信息
    private void RecivePlayerInfo(Package_Base package)
    {
        Package_PlayerInfo tPackage = (Package_PlayerInfo)package;

        int playerId = tPackage.receive.playerId;
        string name = tPackage.receive.name;
        string nickname = tPackage.receive.nickname;
        string headimgurl = tPackage.receive.headimgurl;
        int sex = tPackage.receive.sex;
        int roomId = tPackage.receive.roomId;
        int root_power = tPackage.receive.root_power;

        //保存玩家信息
        GameManager.Instance.playerInfo.playerId = playerId;
        GameManager.Instance.playerInfo.playerName = name;
        GameManager.Instance.playerInfo.playerNickName = nickname;
        GameManager.Instance.playerInfo.playerHeadImgUrl = headimgurl;
        GameManager.Instance.playerInfo.rootPower = root_power;
        GameManager.Instance.playerInfo.sex = sex;

        GameManager.Instance.DownlaodSelfHeadImg(headimgurl);

        // A roomId of 0 shows the lobby; any other id asks the server to put the player back into
        // that room.
        if (roomId == 0)
        {
            ShowPanle();
        }
        else
        {
            //重进游戏
            OnEnterRoomAgain(roomId);
        }
    }

    //收到玩家的房卡数量 = 5
    private void RecivePlayerRoomCard(Package_Base package)
    {
        // The count is read straight from the package buffer; the label updates only if the lobby
        // panel exists.
        GameManager.Instance.playerInfo.roomCard = package.byteBuffer.ReadInt();

        if (lobbyPanelController != null)
        {
            lobbyPanelController.SetRoomCardText(GameManager.Instance.playerInfo.roomCard);
        }
    }

    //创建房间
    private void InstantiateCreateRoomPanel()
    {
        GameObject crateRoomPanel = ResourceManager.Instantiate("prefabs/lobby", "CreateRoomPanel");
        crateRoomPanel.transform.SetParent(lobbyPanelController.transform, false);

        CreateRoomPanelController createRoomPanelController = crateRoomPanel.GetComponent<CreateRoomPanelController>();
        createRoomPanelController.Init();
        createRoomPanelController.RegisterCreateCallback(SendCreateRoom);
    }

    //发送-创建房间
    private void SendCreateRoom(Hashtable datas)
    {
        // The Hashtable comes from CreateRoomPanelController.OnClickCreate.
        Package_CreateRoom package = new Package_CreateRoom();
        package.send.game = new Package_CreateRoom.GameId_2(datas);
        GameManager.Instance.Send(package);
    }

    //发送-加入房间
    private void SendJoinRoom(int roomId)
    {
        Package_JoinRoom package = new Package_JoinRoom();
        joinRoomId = roomId;
        package.send.roomId = roomId;
        GameManager.Instance.Send(package);
    }

    //发送-回放数据
    public void SendSelectLog(string logId)
    {
        Package_GamePlayLogInfo package = new Package_GamePlayLogInfo();
        package.send.logId = logId;
        GameManager.Instance.Send(package);
    }

    //发送-第几局游戏,回放在服务端的id
    private void SendReplay(int idx, string replayId)
    {
        Package_GameReplayInfo package = new Package_GameReplayInfo();
        // Records the chosen game index under REPLAY_GAME_COUNT_IDX before requesting the replay
        // by its server id.
        MahjongHelper.Instance.SetGameDict(MahjongHelper.REPLAY_GAME_COUNT_IDX, idx);
        package.send.replayId = replayId;
        GameManager.Instance.Send(package);
    }

    //发送-重进房间-每联网一次发送一次
    public void OnEnterRoomAgain(int roomId)
    {
        Package_EnterRoomAgain package = new Package_EnterRoomAgain();

        package.send.roomId = roomId;
        // The room id is also stored under EnterRoomAgain in PackageDataDictionary before sending.
        PackageDataDictionary.Instance.SetDic(PackageDataDictionary.EnterRoomAgain, roomId);
        GameManager.Instance.Send(package);
    }

    //收到-创建房间回调
    private void ReciveCreateRoom(Package_Base package)
    {
        Package_CreateRoom tPackage = (Package_CreateRoom)package;
        int state = tPackage.receive.state;
        TestLog.Log("ReciveCreateRoom: state = " + state);
        // State 0 is success: the lobby panel is removed and the game-over mark cleared. State 4
        // has its own popup text; any other state shows its code.
        if (state == 0)
        {
            //成功
            DelPanel();
            MahjongHelper.Instance.DelGameDict(MahjongHelper.GAME_OVER_MARK_ID);
            TestLog.Log("ReciveCreateRoom: roomId = " + tPackage.receive.roomId);
        }
        else
        {
            string desc = string.Empty;
            switch (state)
            {
                case 4:
                    desc = "房卡不足，请购买！";
                    break;

                default:
                    desc = "错误代码 " + state;
                    break;
            }

            PopupManager.PopupMessagePanel("创建房间", desc);
        }
    }

    //接收加入房间回调
    private void ReciveJoinRoom(Package_Base package)
    {
        Package_JoinRoom tPackage = (Package_JoinRoom)package;

        int state = tPackage.receive.state;

        TestLog.Log("ReciveJoinRoom: state = " + state);
        if (state == 0)
        {
            //成功
            DelPanel();

            MahjongHelper.Instance.DelGameDict(MahjongHelper.GAME_OVER_MARK_ID);
        }
        else
        {
            //失败
            string desc = string.Empty;
            // Only states 1 and 2 have a text; any other failure shows the popup with an empty
            // description.
            switch (state)
            {
                case 1:
                    desc = "无效的房间ID！";
                    break;

                case 2:
                    desc = "房间玩家已满！";
                    break;
            }

            PopupManager.PopupMessagePanel("加入房间", desc);
        }
    }

    //接收-重进房间回调
    private void ReciveEnterRoomAgain(Package_Base package)
    {
        Package_EnterRoomAgain tPackage = (Package_EnterRoomAgain)package;

        TestLog.Log(string.Format("ReciveEnterRoomAgain: state[{0}] gameing[{1}]", tPackage.receive.state, tPackage.receive.gaming));

        // True removes the lobby; false falls back to showing it, creating the panel if needed.
        if (tPackage.receive.state == true)
        {
            DelPanel();
        }
        else
        {
            ShowPanle();
        }
    }

    //接收-人气竞猜数据
    private void ReciveUpdatePlayerEstimate(Package_Base package)
    {
        Package_UpdatePlayerEstimate tPackage = (Package_UpdatePlayerEstimate)package;

        // Counts are applied only when the package is for the local player.
        if (GameManager.Instance.playerInfo.playerId == tPackage.receive.playerId)
        {
            GameManager.Instance.playerInfo.praiseCount = tPackage.receive.praise;
            GameManager.Instance.playerInfo.trampleCount = tPackage.receive.trample;

            if (lobbyPanelController != null)
            {
                lobbyPanelController.SetPlayerInfo(GameManager.Instance.playerInfo);
            }
        }
    }

    //接收-游戏回放列表
    private void ReciveGamePlayLog(Package_Base package)
    {
        Package_GamePlayLog tPackage = (Package_GamePlayLog)package;

        // Only cached here; ShowPlayLog reads it when the list opens.
        GameManager.Instance.playerInfo.playLogDatas = tPackage.receive.datas;
    }

    //接收-游戏回放数据
    private void ReciveGamePlayLogInfo(Package_Base package)
    {
        Package_GamePlayLogInfo tPackage = (Package_GamePlayLogInfo)package;

        ShowPlayLogInfo(tPackage.receive.data);
    }

    //接收-回放信息
    private void ReciveGameReplayInfo(Package_Base package)
    {
        Package_GameReplayInfo tPackage = (Package_GameReplayInfo)package;

        int state = tPackage.receive.state;

        if (state == 0)
        {
            // Marks the log first, because DelPanel removes the lobby and SkipPanel later uses the
            // mark to reopen the log.
            MarkSkipPlayLogInfoPanel();

            DelPanel();
        }
        else
        {
            string desc = "错误代码: " + state;
            PopupManager.PopupMessagePanel("回放", desc);
        }
    }

    //接收-代理
    private void ReciveDaili(Package_Base package)
    {
        Package_Daili tPackage = (Package_Daili)package;
        lobbyPanelController.SetDailiResult(tPackage.receive.state);
    }

    //显示回放面板-列表
    private void ShowPlayLog()
    {
        // Needs the lobby panel to exist, as the list is parented under it.
        GameObject go = ResourceManager.Instantiate("prefabs/lobby", "LobbyPlayLogPanel");
        go.transform.SetParent(lobbyPanelController.transform, false);
        LobbyPlayLogPanelController controller = go.GetComponent<LobbyPlayLogPanelController>();
        controller.Init();
        controller.SetInfo(GameManager.Instance.playerInfo.playLogDatas);
        controller.RegisterSelectLogCallback(SelectPlayLogInfo);
    }

    //选择回放列表
    private void SelectPlayLogInfo(string val)
    {
        // Remembered for MarkSkipPlayLogInfoPanel; ReciveGamePlayLogInfo shows the details when
        // the reply arrives.
        selectPlayLogInfoId = val;
        SendSelectLog(val);
    }

    //显示回放面板-详细信息
    private void ShowPlayLogInfo(PlayLogNodeData data)
    {
        GameObject go = ResourceManager.Instantiate("prefabs/lobby", "LobbyPlayLogNodePanel");
        go.transform.SetParent(lobbyPanelController.transform, false);
        LobbyPlayLogNodePanelController controller = go.GetComponent<LobbyPlayLogNodePanelController>();
        controller.Init();
        controller.SetInfo(data);
        // The node panel calls SendReplay with a game index and a replay id.
        controller.RegisterReplaycallback(SendReplay);
    }

    //等待获取头像信息
    private IEnumerator WaitSetHeadImg()
    {
        // Unless IsNonePlatform is true, waits one frame at a time until the head texture is
        // present, then sets it; the wait ends early if the panel is destroyed, since the
        // coroutine runs on it.
        if (BaseSDK.IsNonePlatform() == false)
        {
            while (GameManager.Instance.playerInfo.texture == null)
            {
                yield return 0;
            }
            lobbyPanelController.SetPlayerHead(GameManager.Instance.playerInfo.texture);
        }
    }
}
