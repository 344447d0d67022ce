/*
 * Keeps the client-side state of one three-seat mahjong room and connects it to the network and
 * the UI: server packets become table updates, clicks on the table become outgoing packets, and a
 * recorded game can be stepped through as a timed replay. InitRegister hooks one Recive handler
 * per opcode on GameManager. Each handler returns at once while gameRoomState is Unknow, and
 * otherwise updates playerInfos and playerMahjongInfos and then redraws through
 * gameRoomPanelController. SetPlayerInfo rotates the player list so the local player sits at index
 * 0, which is why "self" checks compare seat indices against SEAT_SELF. Values that must survive
 * between calls, such as the ask rand id, gang and liang candidates and open popups, are kept in
 * MahjongHelper's game dictionary under named keys, and the owner must call Update every frame to
 * drive head downloads, the wait hint, screenshot sharing and replay steps.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Used as a singleton: the constructor stores itself in the static self field, and other code
/// reaches the room through Instance instead of holding a reference.
/// </summary>
public class GameRoom {

	/// <summary>
	/// Overwritten by every constructor call, so Instance returns the most recently constructed
	/// room, or null if none has been created yet.
	/// </summary>
	private static GameRoom self;

	/// <summary>
	/// Room-level phase. Unknow means no room is active: Clear resets to it, and every Recive
	/// handler except the create, join, re-enter and replay ones returns early while it holds.
	/// </summary>
	public enum GameRoomState {
		Unknow	= -1,
		/// <summary>
		/// 无
		/// </summary>
		None	= 0x0,
		/// <summary>
		/// 初始化
		/// </summary>
		Init 	= 0x01,
		/// <summary>
		/// 玩牌中
		/// </summary>
		Playing	= 0x02,
		/// <summary>
		/// 牌局结束
		/// </summary>
		GameEnd = 0x03,
		/// <summary>
		/// 游戏结束
		/// </summary>
		GameOver = 0x04,
		/// <summary>
		/// 游戏前置
		/// </summary>
		Precondition = 0x05,
		/// <summary>
		/// Entered only by InitReplayInfo. UpdateReplay steps recorded actions only in this state,
		/// and when the actions run out it switches to GameOver, which stops further steps.
		/// </summary>
		Replay = 6,
	}
	
	/// <summary>
	/// 玩家游戏状态
	/// </summary>
	public enum PlayerRoomState {
		/// <summary>
		/// 未状态
		/// </summary>
		None 			= 0x0,
		/// <summary>
		/// 等待
		/// </summary>
		Wait			= 0x1,
		/// <summary>
		/// 待机
		/// </summary>
		Standby			= 0x2,
		/// <summary>
		/// 出牌
		/// </summary>
		PutOutMahjong	= 0x3,
		/// <summary>
		/// 操作
		/// </summary>
		SelectAction	= 0x4,
		/// <summary>
		/// 杠
		/// </summary>
		SelectGang = 0x5,
		/// <summary>
		/// 抢杠
		/// </summary>
		SelectPlunder = 0x6,
		/// <summary>
		/// 亮牌
		/// </summary>
		SelectLiang		= 0x7,
	}

	/// <summary>
	/// 座位
	/// </summary>
	public const int PLAYER_COUNT   = 3;
	/// <summary>
	/// Seat numbers are positions in playerInfos and playerMahjongInfos after SetPlayerInfo has
	/// rotated the local player to index 0. Seats 1 and 2 follow the server's order after the local
	/// player.
	/// </summary>
	public const int SEAT_SELF 		= 0x00;
	public const int SEAT_RIGHT		= 0x01;
	public const int SEAT_LEFT		= 0x02;

	/// <summary>
	/// Seconds between replay steps at speed 1. UpdateReplay divides it by replayTimeSpeed, so
	/// speed 2 gives 0.35 s between steps.
	/// </summary>
	public const float REPLAY_INTERVAL_TIME = 0.7f;
	/// <summary>
	/// One-shot share action. Update keeps polling until the screenshot file exists, then invokes
	/// it once and clears it.
	/// </summary>
	private UnityAction OnShareCallback		= null;

	/// <summary>
	/// One-shot callback run and cleared at the end of BackToLobby, after the room panel has been
	/// removed.
	/// </summary>
	private UnityAction OnApplicationBack	= null;

	/// <summary>
	/// Non-null exactly while the room panel exists. IsInGameRoom, DelPanel and
	/// InstantiateGameObject all test this field.
	/// </summary>
	private GameRoomPanelController gameRoomPanelController;
	private GameRoomReplayPanelController gameRoomReplayPanelController;

	private int roomId;
	private int bankerId;
	/// <summary>
	/// Seat index whose turn it is. RecivePlayerTurn sets it, InitGamePlaying sets it from the last
	/// restored action, and PlayerActionCallback and DoPlayerGang read it to tell claims on another
	/// seat's discard from actions on the local player's own draw.
	/// </summary>
	private int playerIdx;

	/// <summary>
	/// The "gaming" code from the re-enter packet. ReciveGameRoomPlayingInfo uses it to choose how
	/// to restore the table, and SetPlayerInfo toggles the ready button only when it is 0x01.
	/// InitGameStart and InitGamePlaying reset it to 0 after a restore.
	/// </summary>
	private int enterRoomAgainVal			= 0;
	/// <summary>
	/// Tiles left in the wall. It starts at MahjongHelper.MAHJONG_AMOUNT minus every dealt hand and
	/// drops by one on each draw. GetMahjongPlayerAction offers gang only while it is above zero.
	/// </summary>
	private int mahjongAmount;
	/// <summary>
	/// Round number shown on the panel. It is persisted with roomId in PlayerPrefs under
	/// LATELY_GAME as "roomId,gameCount", and ReciveUpdateGameRoomInfo reads it back from there.
	/// </summary>
	private int gameCount					= 0;

	/// <summary>
	/// Tells what the local player's next click means. OnSelectMahjong, OnPutOutMahjong,
	/// PlayerActionCallback and RecivePlayerTurn all branch on it. The multi-step states SelectGang
	/// and SelectLiang survive a new turn packet or a closed action popup.
	/// </summary>
	private PlayerRoomState selfPlayerRoomState;

	private List<PlayerRoomInfo> playerInfos	= new List<PlayerRoomInfo>();
	private List<PlayerMahjongInfo> playerMahjongInfos = new List<PlayerMahjongInfo>();

	/// <summary>
	/// Head textures keyed by player id. An entry holds null until DownloadPlayerHead fills it, and
	/// SetPlayerHeadTex rebuilds the dictionary whenever the player list changes.
	/// </summary>
	private Dictionary<int, Texture2D> playerHeadTexs = new Dictionary<int, Texture2D>();
	/// <summary>
	/// FIFO queue of player ids whose heads still need downloading. Update takes one id per call.
	/// </summary>
	private List<int> downloadPlayerHeads = new List<int>();

	/// <summary>
	/// The tile just drawn. It is kept apart from the hand list and merged into it only when that
	/// seat discards or melds. UI index 14 refers to it.
	/// </summary>
	private MahjongData getMahjong;
	/// <summary>
	/// The latest discard, still on the table and open to claims. A later draw moves it into the
	/// discarder's out pile, and a meld or hu drops it.
	/// </summary>
	private MahjongData outMahjong;
	/// <summary>
	/// The winning tile. HuMahjongItem records it, InitMahjoingPanel clears it, and
	/// SetReplayGameEnd appends it to the winner's hand.
	/// </summary>
	private MahjongData huMahjong;
	
	private GameRoomState gameRoomState 		= GameRoomState.Unknow;

	private MahjongRule_LDKWX mahjongRule		= new MahjongRule_LDKWX();
	private RoomSettingData roomSettingData		= new RoomSettingData();

	/// <summary>
	/// 本局玩家停止操作时间
	/// </summary>
	private float waitPlayerActionTime 			= 0.0f;

	/// <summary>
	/// Replay timing: the current gap between steps, the realtime of the last step, the speed
	/// multiplier, and a pause flag flipped by the replay panel.
	/// </summary>
	private float replayIntervalTime			= 0.0f;
	private float replayLastPlayTime			= 0.0f;
	private float replayTimeSpeed				= 0.0f;
	private bool replayIsPuase					= false;
	/// <summary>
	/// Kept so SetReplayGameEnd can read results, time and lucky tile after all actions have
	/// played.
	/// </summary>
	private GameReplayInfo gameReplayInfo;
	/// <summary>
	/// Pending replay actions, consumed from the front. A null or empty list ends the replay on the
	/// next due step.
	/// </summary>
	private List<MahjongPlayerActionInfo> replayPlayerActions;

	/// <summary>
	/// Sets the singleton and re-creates the collections and counters that also have field
	/// initialisers. No panel is created here; that waits for the first create, join, re-enter or
	/// replay packet.
	/// </summary>
	public GameRoom () {
		self = this;
		playerInfos			= new List<PlayerRoomInfo>();
		playerMahjongInfos 	= new List<PlayerMahjongInfo>();
		playerHeadTexs		= new Dictionary<int, Texture2D>();
		downloadPlayerHeads = new List<int>();
		mahjongRule 		= new MahjongRule_LDKWX();
		roomSettingData 	= new RoomSettingData();
		gameRoomState		= GameRoomState.Unknow;
		enterRoomAgainVal	= 0;
		gameCount 			= 0;
		waitPlayerActionTime= 0.0f;
	}

	public static GameRoom Instance {
		get { return self; }
	}

	public List<PlayerRoomInfo> PlayerInfos {
		get { return playerInfos; }
	}

	public int GetRoomId {
		get { return roomId; }
	}

	public int GetRoomSettingGameCount {
		get { return roomSettingData.GetGameCountTypeVal;	}
	}

	public int GetRoomSettingGangKai {	// 杠开
		get { return roomSettingData.gangKai; }
	}

	public int GetRoomSettingTypeVal {	// 房间类型
		get { return roomSettingData.type; }
	}

	public int GetRoomSettingMaxFanVal { // 界面封顶
		get { return roomSettingData.GetMaxFanVal; }
	}

	public string GetRoomSettingDesc {
		get { return roomSettingData.GetAllDesc(); }
	}

	public bool IsGameOver {
		get { return gameRoomState == GameRoomState.GameOver; }
	}

	/// <summary>
	/// Must be called every frame. Its four parts are independent, and each does at most a small
	/// amount of work per call.
	/// </summary>
	public void Update () {
		// Starts at most one head download per call, taking the oldest queued id. Ids whose player
		// has left are skipped inside DoDownloadPlayerHead.
		if (downloadPlayerHeads.Count > 0) {
			DoDownloadPlayerHead(downloadPlayerHeads[0]);
			downloadPlayerHeads.RemoveAt(0);
		}

		// 等待操作提示
		if (waitPlayerActionTime > 0.0f && Time.realtimeSinceStartup > waitPlayerActionTime) {
			// The hint is shown only if no hint popup is already stored and the room is not
			// replaying. The deadline is cleared only when the hint is actually shown, so during
			// replay it stays armed until HideWaitPlayerAction resets it.
			if (!MahjongHelper.Instance.GameDictContainsKey(MahjongHelper.GAME_WAIT_PLAYER_ACTION) && gameRoomState != GameRoomState.Replay) {
				ShowWaitPlayerAction();
				waitPlayerActionTime = 0.0f;
			}
		}

		// 发送图片微信
		if (OnShareCallback != null) {
			// Same path that OnShareCaptureScreenshot deletes before capturing. Because the old
			// file is removed first, the callback waits for the new screenshot.
			string filePath = Application.persistentDataPath + "/Share.png";
			if (System.IO.File.Exists(filePath)) {
				OnShareCallback();
				OnShareCallback = null;
			}
		}

		UpdateReplay();
	}

	/// <summary>
	/// Runs one step when the time since the last step exceeds replayIntervalTime and the replay is
	/// not paused. A step plays the front action and, if the next one is LIANG, plays that too in
	/// the same step. With no actions left, it shows the settlement and moves to GameOver so no
	/// further steps run.
	/// </summary>
	private void UpdateReplay () {
		if (gameRoomState == GameRoomState.Replay && !replayIsPuase) {
			if (Time.realtimeSinceStartup - replayLastPlayTime > replayIntervalTime) {
				if (  replayPlayerActions != null && replayPlayerActions.Count > 0 ) {
					MahjongPlayerAction(replayPlayerActions[0]);
					replayPlayerActions.RemoveAt(0);
					// A LIANG record is merged with the action before it, which is normally the
					// discard made together with the liang, so both appear at once instead of 0.7
					// s apart.
					if ( replayPlayerActions.Count > 0 && replayPlayerActions[0].actionType == (int)MahjongHelper.PlayerActionType.LIANG) {
						MahjongPlayerAction(replayPlayerActions[0]);
						replayPlayerActions.RemoveAt(0);
					}
				} else {
					SetReplayGameEnd();
					gameRoomState = GameRoomState.GameOver;
				}
				// Recomputed after every step, so a speed change from SetReplaySpeed takes effect
				// from the next interval. The step time is stamped after the action's own work.
				replayIntervalTime = REPLAY_INTERVAL_TIME / replayTimeSpeed;
				replayLastPlayTime = Time.realtimeSinceStartup;
			}
		}
	}

	/// <summary>
	/// Only removes the disconnect handler added in InitRegister. The opcode handlers are not
	/// unregistered here.
	/// </summary>
	public void Destroy () {
		GameManager.Instance.onDisconnectActionEvent -= DelPanel;
	}

	/// <summary>
	/// True from the first InstantiateGameObject until DelPanel, covering both live rooms and
	/// replays.
	/// </summary>
	public bool IsInGameRoom () {
		return gameRoomPanelController != null;
	}

	/// <summary>
	/// Wires every network opcode this room handles to its Recive method, and wires disconnect to
	/// DelPanel. Each handler casts the incoming Package_Base to the concrete package type of its
	/// opcode.
	/// </summary>
	public void InitRegister () {
		GameManager.Instance.onDisconnectActionEvent += DelPanel;
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.CREATE_ROOM, ReciveCreateRoom);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.JOIN_ROOM, ReciveJoinRoom);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.ENTER_ROOM_AGAIN, ReciveEnterRoomAgain);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.GAME_REPLAY_INFO, ReciveGameReplayInfo);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.UPDATE_ROOM_PLAYER_INFO, ReciveUpdatgeRoomPlayerInfo);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.GAME_ROOM_PLAYING_INFO, ReciveGameRoomPlayingInfo);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.GAME_OVER, ReciveGameOver);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.GAME_READY, ReciveGameReady);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.GAME_START, ReciveGameStart);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.GAME_END, ReciveGameEnd);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.PLAYER_GAME_START_READY, ReciveGameStartReady);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.PLAYER_BEGIN_BREAK_ROOM, ReciveBeginBreakRoom);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.PLAYER_BREAK_ROOM, ReciveBreakRoom);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.PLAYER_ONLINE, ReciveOnline);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.GAME_RESULT, ReciveGameResult);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.PLAYER_ASK_RESTART_GAME, ReciveAskRestartGame);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.GAME_RESTART, ReciveGameRestart);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.UPDATE_PLAYER_ESTIMATE, ReciveUpdatePlayerEstimate);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.UPDATE_GAME_ROOM_INFO, ReciveUpdateGameRoomInfo);

		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.PLAYER_TURN, RecivePlayerTurn);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.PLAYER_ASK_ACTION, RecivePlayerAskAction);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.PLAYER_RECEIVE_ACTION, RecivePlayerReciveAction);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.PLAYER_ASK_PLUNDER, RecivePlayerAskPlunder);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.PLAYER_QUICK_CHAT, RecivePlayerQuickChat);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.PLAYER_SELECT_PIAO, RecivePlayerSelectPiao);
		GameManager.Instance.RegisterOpcodeEvent((int)OpcodeIndex.UPDATE_PIAO, ReciveUpdatePiao);
	}

	/// <summary>
	/// Replaces any previous callback. It is run once by BackToLobby.
	/// </summary>
	public void RegisterOnApplicationBack(UnityAction ua) {
		OnApplicationBack = ua;
	}

	/// <summary>
	/// Creates the room panel only when none exists, so reconnects and replays reuse the current
	/// panel. The UI callbacks and background music are set up only on first creation.
	/// </summary>
	private void InstantiateGameObject () {
		if (gameRoomPanelController != null) {
			return;
		}

		GameObject go = ResourceManager.Instantiate("prefabs/game", "GameRoomPanel");
		go.transform.SetParent(GameManager.Instance.uiPanel, false);
		gameRoomPanelController = go.GetComponent<GameRoomPanelController>();
		gameRoomPanelController.Init();
		gameRoomPanelController.RegisterReadyCallback(SendGameReady);
		gameRoomPanelController.RegisterOutCallback(BackToLobby);
		gameRoomPanelController.RegisterBreakCallback(ShowGameBreakPanel);
		gameRoomPanelController.RegisterPutOutMahjong(OnPutOutMahjong);
		gameRoomPanelController.RegisterSelectMahjong(OnSelectMahjong);
		gameRoomPanelController.RegisterInvitationCallback(OnInvitation);

		AudioManager.Instance.PlayBMG("bgMain");
	}

	/// <summary>
	/// Clear runs before the GameObject is destroyed so its panel calls still have a live target.
	/// The field is nulled even when there was no panel.
	/// </summary>
	public void DelPanel () {
		if (gameRoomPanelController != null) {
			Clear();
			GameObject.Destroy(gameRoomPanelController.gameObject);
		}
		gameRoomPanelController = null;
	}

	/// <summary>
	/// Resets the room for reuse. It clears panel hints and popups, removes every per-game
	/// dictionary key, empties both player lists, and sets the state back to Unknow so packets are
	/// ignored until a room is entered again.
	/// </summary>
	private void Clear () {
		if (gameRoomPanelController != null) {
			for (int i = 0; i < playerInfos.Count; i++) {
				gameRoomPanelController.ClearPlayerHuHint(i);
			}
			gameRoomPanelController.ClearAlikeIPHint();
			gameRoomPanelController.ClearGameStartReadyHint ();
			gameRoomPanelController.ClearPlayerReadyState ();
			gameRoomPanelController.ClearMahjongPanelItems();
			gameRoomPanelController.ClearGameSelectPiaoHintPanel();
			gameRoomPanelController.ClosePopupLiangSelectActionPanel();
			HideWaitPlayerAction();
		} else {
			for (int i = 0; i < playerInfos.Count; i++) {
				gameRoomPanelController.ClearPlayerHuHint(i);
			}
		}

		// The dictionary keys are removed whether or not a panel exists, so stale gang, liang,
		// piao or result entries never leak into the next room.
		MahjongHelper.Instance.DelGameDict(MahjongHelper.ASK_RAND_ID);
		MahjongHelper.Instance.DelGameDict(MahjongHelper.PLAYER_MAHJONG_AN_GANGS);
		MahjongHelper.Instance.DelGameDict(MahjongHelper.PLAYER_MAHJONG_GANG);
		MahjongHelper.Instance.DelGameDict(MahjongHelper.PLAYER_MAHJONG_LIANG);
		MahjongHelper.Instance.DelGameDict(MahjongHelper.PLAYER_SELECT_PIAO);
		
		MahjongHelper.Instance.DelGameDict(MahjongHelper.GAME_END_RESULT);
		MahjongHelper.Instance.DelGameDict(MahjongHelper.GAME_OVER_MARK_ID);
		MahjongHelper.Instance.DelGameDict(MahjongHelper.GAME_BEGIN_BREAK_ROOM);
		MahjongHelper.Instance.DelGameDict(MahjongHelper.GAME_WAIT_PLAYER_ACTION);
		MahjongHelper.Instance.DelGameDict(MahjongHelper.PLAYER_SELECT_MAHJONG_GANG);

		// After this, FindPlayerIdx returns -1 for every id until the next player info update
		// repopulates the list.
		playerInfos.Clear();
		playerMahjongInfos.Clear();
		
		gameRoomState = GameRoomState.Unknow;
	}

	/// <summary>
	/// Sent from the panel's ready button. The server answers with GAME_READY packets for each
	/// seat.
	/// </summary>
	private void SendGameReady () {
		Package_GameReady package = new Package_GameReady();
		package.send.ready = true;
		GameManager.Instance.Send(package);
	}

	/// <summary>
	/// Sent from OnPlayerStartReady right after the deal is drawn. Other players' copies come back
	/// as PLAYER_GAME_START_READY and feed ReciveGameStartReady.
	/// </summary>
	private void SendPlayerGameStartReady () {
		Package_PlayerGameStartReady package = new Package_PlayerGameStartReady();
		package.send.playerId = GameManager.Instance.PlayerID;
		package.send.ready = true;
		GameManager.Instance.Send(package);
		
		// Remote logging only happens for accounts whose PlayerRootPower reaches
		// ROOT_POWER_SENDLOG. The same gate and "[room] [count/total]" prefix are used by every
		// send and receive log in this class.
		if (GameManager.Instance.PlayerRootPower >= SettingManager.ROOT_POWER_SENDLOG) {
			string log = string.Format("send gamestartready [{0}] [{1}/{2}] [{3}]", roomId, gameCount, roomSettingData.GetGameCountTypeVal, GameManager.Instance.PlayerID);
			GameManager.Instance.SendLog(log);
		}
	}

	private void SendPlayerBeginBreakRoom () {
		Package_PlayerBeginBreakRoom package = new Package_PlayerBeginBreakRoom();
		package.send.playerId = GameManager.Instance.PlayerID;
		GameManager.Instance.Send(package);
	}

	private void SendPlayerBreakRoom (bool val) {
		Package_PlayerBreakRoom package = new Package_PlayerBreakRoom();
		package.send.playerId = GameManager.Instance.PlayerID;
		package.send.state = val;
		GameManager.Instance.Send(package);
	}
		
	/// <summary>
	/// The randId echoes the ASK_RAND_ID stored by the last turn, ask-action or ask-plunder packet,
	/// tying this reply to that request. mds is null for PASS, and the log then writes "null".
	/// </summary>
	private void SendPlayerSendAction (int actionType, List<MahjongData> mds) {
		Package_PlayerSendAction package = new Package_PlayerSendAction();
		package.send.randId = (int)MahjongHelper.Instance.GetGameDict(MahjongHelper.ASK_RAND_ID);
		package.send.actionType = (byte)actionType;
		package.send.mahjongDatas = MahjongHelper.MahjongDataArrayToByteArray(mds);

		GameManager.Instance.Send(package);
		
		if (GameManager.Instance.PlayerRootPower >= SettingManager.ROOT_POWER_SENDLOG) {
			string mahjongDatasStr = mds != null ? StringHelper.IntArrayToString(MahjongHelper.MahjongDataArrayToMahjongDataValArray (mds).ToArray(), ",") : "null";
			string actionStr = string.Format("{0}|{1}", actionType, mahjongDatasStr);
			string log = string.Format("send playeraction [{0}] [{1}/{2}] [{3}]", roomId, gameCount, roomSettingData.GetGameCountTypeVal, actionStr);
			GameManager.Instance.SendLog(log);
		}
	}

	/// <summary>
	/// Liang packets carry the discarded tile as liangOutVals, the revealed tile values, and the
	/// winning values for that discard. OnPutOutMahjong builds these lists.
	/// </summary>
	private void SendPlayerLiangAction (int actionType, MahjongData md, List<int> liangVals, List<int> huVals) {
		Package_PlayerSendAction package = new Package_PlayerSendAction();
		package.send.randId = (int)MahjongHelper.Instance.GetGameDict(MahjongHelper.ASK_RAND_ID);
		package.send.actionType = (byte)actionType;
		package.send.liangOutVals = (byte)md.DataVal;
		package.send.liangVals = liangVals;
		package.send.huVals = huVals;
		GameManager.Instance.Send(package);
		
		if (GameManager.Instance.PlayerRootPower >= SettingManager.ROOT_POWER_SENDLOG) {
			string liangValsStr = StringHelper.IntArrayToString(liangVals.ToArray(), ",");
			string huValsStr = StringHelper.IntArrayToString(huVals.ToArray(), ",");
			string actionStr = string.Format("{0}|{1}|{2}|{3}", actionType, md.DataVal, liangValsStr, huValsStr);
			string log = string.Format("send playerliangaction [{0}] [{1}/{2}] [{3}]", roomId, gameCount, roomSettingData.GetGameCountTypeVal, actionStr);
			GameManager.Instance.SendLog(log);
		}
	}
	
	/// <summary>
	/// Reply to a plunder request: 1 to take the tile, 0 to pass. It is used both for the automatic
	/// pass and for the popup choice.
	/// </summary>
	private void SendPlayerAskPlunder (bool val) {
		Package_PlayerAskPlunder package = new Package_PlayerAskPlunder();
		package.send.randId = (int)MahjongHelper.Instance.GetGameDict(MahjongHelper.ASK_RAND_ID);
		package.send.state = val ? (byte)1 : (byte)0;
		GameManager.Instance.Send(package);
		
		if (GameManager.Instance.PlayerRootPower >= SettingManager.ROOT_POWER_SENDLOG) {
			string log = string.Format("send playeraskplunder [{0}] [{1}/{2}] [{3}]", roomId, gameCount, roomSettingData.GetGameCountTypeVal, package.send.state);
			GameManager.Instance.SendLog(log);
		}
	}

	public void SendPlayerQuickChat (int chatId) {
		Package_PlayerQuickChat package = new Package_PlayerQuickChat();
		package.send.chatId = (byte)chatId;
		GameManager.Instance.Send(package);
	}

	private void SendAskRestartGame () {
		Package_AskRestartGame package = new Package_AskRestartGame();
		GameManager.Instance.Send(package);
	}

	/// <summary>
	/// Callback of the piao popup. The point value is sent as a single byte.
	/// </summary>
	private void SendPlayherSelectPiao (int val) {
		Package_PlayerSelectPiao package = new Package_PlayerSelectPiao();
		package.send.piaoPoint = (byte)val;
		GameManager.Instance.Send(package);
	}

	/// <summary>
	/// Does nothing until ReciveGameOver has stored GAME_OVER_MARK_ID, so estimates can only be
	/// sent after a game-over packet.
	/// </summary>
	private void SendPlayerEstimate (int playerId, int val) {
		string markId = (string)MahjongHelper.Instance.GetGameDict(MahjongHelper.GAME_OVER_MARK_ID);
		if (string.IsNullOrEmpty(markId)) {
			return;
		}
		Package_PlayerEstimate package = new Package_PlayerEstimate();
		package.send.playerId = playerId;
		package.send.val = (byte)val;
		package.send.markId = markId;
		GameManager.Instance.Send(package);
	}

	public void SendPlayerOnline (bool val) {
		Package_PlayerOnline package= new Package_PlayerOnline();
		package.send.online = val;
		GameManager.Instance.Send(package);
	}

	/// <summary>
	/// Only state 0 is handled. On success the panel is built, the room enters Init with the local
	/// player waiting, and "roomId,0" is saved as the latest game.
	/// </summary>
	private void ReciveCreateRoom (Package_Base package) {
		Package_CreateRoom p = (Package_CreateRoom)package;
		int state = p.receive.state;
		if (state == 0x00) {
			roomId = p.receive.roomId;
			InstantiateGameObject();
			gameRoomPanelController.SetRoomId(roomId);
			gameRoomPanelController.SetPlayerInfo(playerInfos, gameRoomState);
			gameRoomPanelController.OnEnableReadyBtn(true);
			gameRoomState = GameRoomState.Init;
			selfPlayerRoomState= PlayerRoomState.Wait;
			gameCount = 0;
			PlayerPrefs.SetString(SettingManager.LATELY_GAME, string.Format("{0},{1}", roomId, gameCount));
		}
	}

	/// <summary>
	/// Same success path as ReciveCreateRoom. Any non-zero state is ignored here.
	/// </summary>
	private void ReciveJoinRoom (Package_Base package) {
		Package_JoinRoom p = (Package_JoinRoom)package;
		int state = p.receive.state;
		if (state == 0x00) {
			roomId = p.receive.roomId;
			InstantiateGameObject();
			gameRoomPanelController.SetRoomId(roomId);
			gameRoomPanelController.SetPlayerInfo(playerInfos, gameRoomState);
			gameRoomPanelController.OnEnableReadyBtn(true);
			gameRoomState = GameRoomState.Init;
			selfPlayerRoomState= PlayerRoomState.Wait;
			gameCount = 0;
			PlayerPrefs.SetString(SettingManager.LATELY_GAME, string.Format("{0},{1}", roomId, gameCount));
		}
	}

	/// <summary>
	/// Reconnect to a running room. On success the old data is cleared, roomId comes from the value
	/// stored in PackageDataDictionary before the request (and is removed from there), and the
	/// gaming code picks the room phase. On failure the stored value is dropped and the panel
	/// removed.
	/// </summary>
	private void ReciveEnterRoomAgain (Package_Base package) {
		Package_EnterRoomAgain p = (Package_EnterRoomAgain)package;
		if (p.receive.state) {
			Clear();
			roomId = (int)PackageDataDictionary.Instance.GetAndDelDic(PackageDataDictionary.EnterRoomAgain);
			InstantiateGameObject();
			enterRoomAgainVal 	= p.receive.gaming;
			selfPlayerRoomState = PlayerRoomState.Wait;
			if (enterRoomAgainVal == 0x01) {//0x01:准备中玩家状态
				gameRoomState = GameRoomState.Init;
			} else if (enterRoomAgainVal == 0x0b) {//0x0b:游戏前置玩家状态
				gameRoomState = GameRoomState.Precondition;
			} else {
				gameRoomState = GameRoomState.None;
			}
			// The ready button stays off here. SetPlayerInfo turns it back on for code 0x01 when
			// the local player is not yet ready.
			gameRoomPanelController.OnEnableReadyBtn(false);
			gameRoomPanelController.SetRoomId(roomId);
			gameRoomPanelController.SetPlayerInfo(playerInfos, gameRoomState);
		} else {
			PackageDataDictionary.Instance.DelDic(PackageDataDictionary.EnterRoomAgain);
			DelPanel();
		}
	}

	/// <summary>
	/// Only state 0 starts a replay. Other states are ignored.
	/// </summary>
	private void ReciveGameReplayInfo(Package_Base package) {
		Package_GameReplayInfo p = (Package_GameReplayInfo)package;
		int state = p.receive.state;
		if (state == 0x00) {
			InitReplayInfo(p.receive.replayInfo);
		}
	}

	/// <summary>
	/// Restores the table after a reconnect based on enterRoomAgainVal. Code 0x09 rebuilds a fresh
	/// deal from the snapshot, and codes 0x05 to 0x07 replay the recorded actions. Any other code
	/// only refreshes the round counter. gameCount is incremented in both restore branches (inside
	/// InitGameStart for 0x09), starting from the last stored value.
	/// </summary>
	private void ReciveGameRoomPlayingInfo (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_GameRoomPlayingInfo p = (Package_GameRoomPlayingInfo)package;
		Package_GameRoomPlayingInfo.GameId_2 gameId = (Package_GameRoomPlayingInfo.GameId_2)p.receive.gameIdBase;

		switch (enterRoomAgainVal) {
		case 0x09:	// TYPE_KOU 扣牌
			Package_GameStart.GameId_2 gameStart = new Package_GameStart.GameId_2();
			gameStart.firstPlayerId = gameId.firstPlayerId;
			gameStart.points = gameId.points;
			// Only the local player's hand is taken from the snapshot. The other seats get
			// placeholder tiles in InitMahjongData.
			gameStart.mahjongVals = gameId.playerMahjongVals[GameManager.Instance.PlayerID];
			InitGameStart(gameStart);

			if (PlayerMahjongActionLog.Instance.isWriteLog) {
				PlayerMahjongActionLog.Instance.SetFileName(roomId, gameCount, roomSettingData.GetGameCountTypeVal);
			}
			break;
		case 0x05:	// TYPE_GAMEING 游戏中
		case 0x06:	// TYPE_PIAOPAI 飘牌
		case 0x07:
			gameCount++;
			InitGamePlaying(gameId);
			if (PlayerMahjongActionLog.Instance.isWriteLog) {
				PlayerMahjongActionLog.Instance.SetFileName(roomId, gameCount, roomSettingData.GetGameCountTypeVal);
			}
			
			// Clears hints left over from the pre-game phase, since the game is already running.
			gameRoomPanelController.ClearGameStartReadyHint();
			gameRoomPanelController.ClearGameSelectPiaoHintPanel();
			break;
		default:
			break;
		}

		gameRoomPanelController.SetGameCount(gameCount, roomSettingData.GetGameCountTypeVal);
		
		if (GameManager.Instance.PlayerRootPower >= SettingManager.ROOT_POWER_SENDLOG) {
			string log = string.Format("recv playinginfo [{0}] [{1}/{2}] [{3}]", roomId, gameCount, roomSettingData.GetGameCountTypeVal, enterRoomAgainVal);
			GameManager.Instance.SendLog(log);
		}
	}

	/// <summary>
	/// Stores the mark id needed by SendPlayerEstimate, turns off all table controls, and dismisses
	/// a pending break-room popup. The out button is enabled only when no end-result panel is
	/// waiting, because that path enables it through AfterGameSettleAccountEnd.
	/// </summary>
	private void ReciveGameOver (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_GameOver p = (Package_GameOver)package;

		MahjongHelper.Instance.SetGameDict(MahjongHelper.GAME_OVER_MARK_ID, p.receive.markId);

		gameRoomPanelController.OnEnableReadyBtn(false);
		gameRoomPanelController.ClearPlayerReadyState();
		gameRoomPanelController.SetSelfMahjongAction(false);
		gameRoomPanelController.SetSelfGetMahjongAction(false);
		gameRoomPanelController.ClearAlikeIPHint();
		gameRoomPanelController.ClearGameStartReadyHint();
		gameRoomPanelController.OnEnableTimerPanle(false);
		if (!MahjongHelper.Instance.GameDictContainsKey(MahjongHelper.GAME_END_RESULT)) {
			gameRoomPanelController.OnEnableOutBtn(true);
		}

		if (MahjongHelper.Instance.GameDictContainsKey(MahjongHelper.GAME_BEGIN_BREAK_ROOM)) {
			PopupMessagePanelController message = (PopupMessagePanelController)MahjongHelper.Instance.GetAndDelGameDict(MahjongHelper.GAME_BEGIN_BREAK_ROOM);
			if (message != null) {
				message.Del();
			}
		}
		HideWaitPlayerAction();
		gameRoomState = GameRoomState.GameOver;
		selfPlayerRoomState = PlayerRoomState.Wait;
		// The count is reset and saved, so a later ReciveUpdateGameRoomInfo restores 0 for this
		// room.
		gameCount = 0;
		PlayerPrefs.SetString(SettingManager.LATELY_GAME, string.Format("{0},{1}", roomId, gameCount));
	}

	/// <summary>
	/// Only a ready flag of true is handled. The flag is stored on the seat's PlayerRoomInfo, and
	/// OnPlayerStartReady clears it at the next deal.
	/// </summary>
	private void ReciveGameReady (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_GameReady p = (Package_GameReady)package;
		var idx = FindPlayerIdx(p.receive.playerId);
		if (p.receive.is_ready) {
			playerInfos[idx].IsReady = true;
			gameRoomPanelController.SetPlayerReadyState(idx);
			
			if (GameManager.Instance.PlayerRootPower >= SettingManager.ROOT_POWER_SENDLOG) {
				string log = string.Format("recv gameready [{0}] [{1}/{2}] [{3}]", roomId, gameCount, roomSettingData.GetGameCountTypeVal, p.receive.playerId);
				GameManager.Instance.SendLog(log);
			}
		}
	}

	/// <summary>
	/// After InitGameStart, playerMahjongInfos[0] holds the local player's sorted hand, which both
	/// logs record.
	/// </summary>
	private void ReciveGameStart (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_GameStart p = (Package_GameStart)package;
		Package_GameStart.GameId_2 gameId = (Package_GameStart.GameId_2)p.receive.gameIdBase;
		InitGameStart (gameId);

		if (PlayerMahjongActionLog.Instance.isWriteLog) {										 
			PlayerMahjongActionLog.Instance.WriteRecvGameStart(p.Opcode(), roomId, gameCount, roomSettingData.GetGameCountTypeVal, roomSettingData.GetAllDesc());
			PlayerMahjongActionLog.Instance.WriteRecvGameStartMahjong(p.Opcode(), gameId.firstPlayerId, MahjongHelper.MahjongDataArrayToMahjongDataValArray(playerMahjongInfos[0].GetMD));
		}
		
		if (GameManager.Instance.PlayerRootPower >= SettingManager.ROOT_POWER_SENDLOG) {
			List<int> mds = MahjongHelper.MahjongDataArrayToMahjongDataValArray(playerMahjongInfos[0].GetMD);
			string mahjongsStr = StringHelper.IntArrayToString(mds.ToArray(), ",");
			string log = string.Format("recv gamestart [{0}] [{1}/{2}] [{3}] [{4}]", roomId, gameCount, roomSettingData.GetGameCountTypeVal, gameId.firstPlayerId, mahjongsStr);
			GameManager.Instance.SendLog(log);
		}	
	}

	/// <summary>
	/// gameCount is taken from the server's curGameCount before GameEnd runs, so the settlement
	/// panel and LATELY_GAME both show the server's number.
	/// </summary>
	private void ReciveGameEnd (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_GameEnd p = (Package_GameEnd)package;
		Package_GameEnd.GameId_2 gameId = (Package_GameEnd.GameId_2)p.receive.gameIdBase;
		gameCount = p.receive.curGameCount;
		GameEnd (p.receive.time, p.receive.curGameCount, gameId);
		PlayerPrefs.SetString(SettingManager.LATELY_GAME, string.Format("{0},{1}", roomId, gameCount));
		
		if (GameManager.Instance.PlayerRootPower >= SettingManager.ROOT_POWER_SENDLOG) {
			// Builds one "playerId:<melds><hand><discards>" block per seat, joined by "|".
			string str = string.Empty;
			for (int i = 0; i < playerMahjongInfos.Count; i++) {
				if (i > 0) {
					str += "|";
				}
				List<int> putVals = MahjongHelper.MahjongPutDataToMahjongDataVal(playerMahjongInfos[i].GetPutMD);
				List<int> handVals = MahjongHelper.MahjongDataArrayToMahjongDataValArray(playerMahjongInfos[i].GetMD);
				List<int> outVals = MahjongHelper.MahjongDataArrayToMahjongDataValArray(playerMahjongInfos[i].GetOutMD);
				string putStr = StringHelper.IntArrayToString(putVals.ToArray(), ",");
				string handStr = StringHelper.IntArrayToString(handVals.ToArray(), ",");
				string outStr = StringHelper.IntArrayToString(outVals.ToArray(), ",");
				str += string.Format("{0}:<{1}><{2}><{3}>", playerInfos[i].PlayID, putStr, handStr, outStr);
			}
			string log = string.Format("recv gameend [{0}] [{1}/{2}] [{3}]", roomId, gameCount, roomSettingData.GetGameCountTypeVal, str);
			GameManager.Instance.SendLog(log);
		}	
	}

	/// <summary>
	/// Re-seats players and refreshes head textures. The same-IP warning is checked only in the
	/// Init phase, before a game starts.
	/// </summary>
	private void ReciveUpdatgeRoomPlayerInfo (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_UpdateRoomPlayerInfo p = (Package_UpdateRoomPlayerInfo)package;
		SetPlayerInfo(p.receive.playerInfos);
		SetPlayerHeadTex(p.receive.playerInfos);
		if (gameRoomState == GameRoomState.Init) {
			ShowAlikeIpHint();
		}
		AudioManager.Instance.PlayUI_SFX("audio_enter");
	}

	/// <summary>
	/// Tracks start-ready flags of the other two seats; seat 0 is skipped. Every seat whose flag is
	/// still false is listed. For example, if seat 2 reports ready and seat 1 has not, the hint
	/// shows seat 1's name; once both are ready the hint is cleared.
	/// </summary>
	private void ReciveGameStartReady (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_PlayerGameStartReady p = (Package_PlayerGameStartReady)package;
		int playerId = p.receive.playerId;
		bool ready = p.receive.ready;

		List<string> names = new List<string>();
		for ( int i = 0; i < playerInfos.Count; i++ ) {
			if (i!= SEAT_SELF) {
				if (playerInfos[i].PlayID == playerId) {
					playerInfos[i].isGameStartReady = ready;
				}
				if (!playerInfos[i].isGameStartReady) {
					names.Add(playerInfos[i].NickName);
				}
			}
		}
		
		if (names.Count > 0) {
			gameRoomPanelController.SetGameStartReadyHintPanel(StringHelper.StringArrayToString(names.ToArray(), ","));
		} else {
			gameRoomPanelController.ClearGameStartReadyHint();
		}
	}

	/// <summary>
	/// The confirm popup is stored under GAME_BEGIN_BREAK_ROOM. Either answer removes it, and
	/// ReciveGameOver deletes it if the game ends first.
	/// </summary>
	private void ReciveBeginBreakRoom (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_PlayerBeginBreakRoom p = (Package_PlayerBeginBreakRoom)package;
		int idx = FindPlayerIdx(p.receive.playerId);
		string text = string.Format( "玩家[<color=red>{0}</color>]发起解散房间，你是否同意解散房间？", playerInfos[idx].NickName);

		PopupMessagePanelController popup = PopupManager.PopupMessagePanelWith_OK_Canel("解散房间", text, OnOkBreakRoom, OnCanelBreakRoom);
		MahjongHelper.Instance.SetGameDict(MahjongHelper.GAME_BEGIN_BREAK_ROOM, popup);
	}

	/// <summary>
	/// The other player's vote is shown as a chat bubble at their seat.
	/// </summary>
	private void ReciveBreakRoom (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_PlayerBreakRoom p = (Package_PlayerBreakRoom)package;
		int idx = FindPlayerIdx(p.receive.playerId);

		string chat = p.receive.state ? "我同意解散房间!" : "我拒绝解散房间!";
		gameRoomPanelController.AddPlayerChat (idx, chat);
	}

	private void ReciveOnline (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_PlayerOnline p = (Package_PlayerOnline)package;
		int idx = FindPlayerIdx(p.receive.playerId);
		gameRoomPanelController.SetPlayerOnline(idx, p.receive.online);
	}

	/// <summary>
	/// Builds one result row per player and marks the highest score with win 1 and the lowest with
	/// win 2. Both extremes start at 0, so only positive scores can raise maxPoint and only
	/// negative ones lower minPoint. For example, points 10, -4 and -6 give max 10 and min -6, so
	/// row one gets 1, row three gets 2 and row two keeps its default. A row equal to both
	/// extremes, such as all zeros, ends with 2 because the minimum check runs second.
	/// </summary>
	private void ReciveGameResult (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_GameResult p = (Package_GameResult)package;

		List<GameEndResultPlayerInfo> infos = new List<GameEndResultPlayerInfo>();

		int maxPoint = 0;
		int minPoint = 0;
		
		for ( int i = 0; i < p.receive.datas.Count; i++ ) {
			Package_GameResult.ResultData data = p.receive.datas[i];
			GameEndResultPlayerInfo info = new GameEndResultPlayerInfo();
			int idx = FindPlayerIdx(data.playerId);
			info.playerInfo = playerInfos[idx];
			info.point = data.point;
			info.owner = (data.playerId == p.receive.ownerPlayerId);
			info.datas.Add((int)GameEndResultPlayerData.ZiMoCount, data.zimoCount);
			info.datas.Add((int)GameEndResultPlayerData.HuCount, data.huCount);
			info.datas.Add((int)GameEndResultPlayerData.PaoCount, data.fangpaoCount);
			info.datas.Add((int)GameEndResultPlayerData.GangCount, data.anGangCount);
			info.datas.Add((int)GameEndResultPlayerData.MingGangCount, data.mingGangCount);

			infos.Add(info);

			if (info.point > maxPoint) {
				maxPoint = info.point;
			}
			if (info.point < minPoint) {
				minPoint = info.point;
			}
		}

		for ( int i = 0; i < infos.Count; i++ ) {
			if (infos[i].point == maxPoint) {
				infos[i].win = 1;
			}
			if (infos[i].point == minPoint) {
				infos[i].win = 0x02;
			}
		}
		gameRoomPanelController.OnEnableReadyBtn (false);
		// The result panel is created before the settlement animation closes.
		// AfterGameSettleAccountClose later reveals it.
		ShowGameEndResultPanel(infos, p.receive.curGameCount, p.receive.maxGameCount, p.receive.restartRoomCard);
		HideWaitPlayerAction();
		gameCount = 0;
		if (PlayerMahjongActionLog.Instance.isWriteLog) {
			PlayerMahjongActionLog.Instance.WriteRecvGameResult(p.Opcode(), infos);
		}
	}

	/// <summary>
	/// State 0x02 means the local player lacks room cards, per the state comment; the other states
	/// need no UI here.
	/// </summary>
	private void ReciveAskRestartGame (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_AskRestartGame p = (Package_AskRestartGame)package;
		// state（0：成功回复，1：重新开始是房主，2：重新开始不是房主，房卡不足）
		if (p.receive.state == 0x02) {
			PopupManager.PopupMessagePanel("系统提示","你的房卡不足！");
		}
	}

	/// <summary>
	/// The popup appears only when another seat paid to restart. In every case the go-on button is
	/// hidden and the ready button re-enabled.
	/// </summary>
	private void ReciveGameRestart (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_GameRestart p = (Package_GameRestart)package;
		int idx = FindPlayerIdx(p.receive.playerId);
		if (idx != SEAT_SELF) {
			PopupManager.PopupMessagePanel("系统提示", string.Format("玩家[<color=red>{0}</color>]消耗房卡成为房主，开启了新一轮的游戏!", playerInfos[idx].NickName));
		}
		gameRoomPanelController.OnEnableGoOnBtn(false, 0);
		gameRoomPanelController.OnEnableReadyBtn(true);
	}

	/// <summary>
	/// The index check skips unknown player ids, for which FindPlayerIdx returns -1.
	/// </summary>
	private void ReciveUpdatePlayerEstimate (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_UpdatePlayerEstimate p = (Package_UpdatePlayerEstimate)package;
		int idx = FindPlayerIdx(p.receive.playerId);
		if (idx >=0 && idx < playerInfos.Count) {
			playerInfos[idx].SetEstimate(p.receive.praise, p.receive.trample);
		}
	}

	/// <summary>
	/// Copies the room settings to the panel. The round count is then restored from the second
	/// field of LATELY_GAME, so "1234,3" gives 3, and a string StringToIntArray cannot parse (null
	/// result) gives 0.
	/// </summary>
	private void ReciveUpdateGameRoomInfo (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_UpdateGameRoomInfo p = (Package_UpdateGameRoomInfo)package;
		SetRoomSettingData(p.receive.type, p.receive.gameCountType, p.receive.maxFan, p.receive.gangKai,
			p.receive.liangPai, p.receive.huangZhuang, p.receive.addKan, p.receive.addPiao, p.receive.luckyMahjong);
		int[] infos = StringHelper.StringToIntArray(PlayerPrefs.GetString(SettingManager.LATELY_GAME));
		gameCount = infos != null ? infos[1] : 0;
		gameRoomPanelController.SetGameCount(gameCount, roomSettingData.GetGameCountTypeVal);
	}

	/// <summary>
	/// Handles the start of any seat's turn. It stores the new rand id, moves the pointer and
	/// clock, and lets the local player click tiles only on their own turn and only if they have
	/// not shown liang. If no action popup is open, the stale popup is closed and the local player
	/// is offered liang on their own turn.
	/// </summary>
	private void RecivePlayerTurn (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_PlayerTurn p = (Package_PlayerTurn)package;
		MahjongHelper.Instance.SetGameDict(MahjongHelper.ASK_RAND_ID, p.receive.randId);
		playerIdx = FindPlayerIdx(p.receive.playerId);
		gameRoomPanelController.SetPlayerPointer(playerIdx);
		gameRoomPanelController.SetPlayerCountdownClock(SettingManager.PLAYER_COUNTDOWN_CLOCK);

		bool actionEnable = !playerMahjongInfos[0].isLiangPai && IsMainPlayerByIdx(playerIdx);

		gameRoomPanelController.SetSelfMahjongAction(actionEnable);
		gameRoomPanelController.SetSelfGetMahjongAction(IsMainPlayerByIdx(playerIdx));
		if (selfPlayerRoomState != PlayerRoomState.SelectAction) {
			gameRoomPanelController.ClosePopupPlayerActionPanel();
			if (IsMainPlayerByIdx(playerIdx)) {
				TurnMahjongPlayerAction();
			}
		}

		TestLog.Log("RecivePlayerTurn: playerId[" + p.receive.playerId + "] playerIdx[" + playerIdx + "]");

		// A player who has shown liang cannot choose a discard. If it is their turn and the
		// previous state is already PutOutMahjong (set when they drew), the drawn tile at index 14
		// is discarded automatically. This check must run before the state is overwritten below.
		if ( selfPlayerRoomState == PlayerRoomState.PutOutMahjong && playerMahjongInfos[0].isLiangPai && IsMainPlayerByIdx(playerIdx) ) {
			OnPutOutMahjong(14);
		}

		// SelectGang is kept so a gang choice in progress survives the turn packet. Otherwise the
		// state follows whose turn it is.
		if (selfPlayerRoomState != PlayerRoomState.SelectGang) {
			selfPlayerRoomState = IsMainPlayerByIdx(playerIdx) ? PlayerRoomState.PutOutMahjong : PlayerRoomState.Standby;
		}
		
		if (GameManager.Instance.PlayerRootPower >= SettingManager.ROOT_POWER_SENDLOG) {
			string log = string.Format("recv playerturn [{0}] [{1}/{2}] [{3}] [{4}]", roomId, gameCount, roomSettingData.GetGameCountTypeVal, p.receive.playerId, (int)selfPlayerRoomState);
			GameManager.Instance.SendLog(log);
		}	
	}

	/// <summary>
	/// isAction means the server is asking the local player to respond to the current discard.
	/// OutMahjongPlayerAction either opens the choice popup or answers PASS straight away.
	/// </summary>
	private void RecivePlayerAskAction (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_PlayerAskAction p = (Package_PlayerAskAction)package;
		MahjongHelper.Instance.SetGameDict(MahjongHelper.ASK_RAND_ID, p.receive.randId);
		if (p.receive.isAction) {
			OutMahjongPlayerAction();
			gameRoomPanelController.SetPlayerCountdownClock(SettingManager.PLAYER_COUNTDOWN_CLOCK);
		}
		
		if (GameManager.Instance.PlayerRootPower >= SettingManager.ROOT_POWER_SENDLOG) {
			int isActionInt = p.receive.isAction ? 1 : 0;
			string log = string.Format("recv playeraskaction [{0}] [{1}/{2}] [{3}] [{4}]", roomId, gameCount, roomSettingData.GetGameCountTypeVal, isActionInt, (int)selfPlayerRoomState);
			GameManager.Instance.SendLog(log);
		}	
	}
	
	/// <summary>
	/// Live actions go through MahjongPlayerAction, the same dispatcher the replay uses, so both
	/// paths update the table in the same way.
	/// </summary>
	private void RecivePlayerReciveAction (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_PlayerReceiveAction p = (Package_PlayerReceiveAction)package;

		MahjongPlayerActionInfo action = new MahjongPlayerActionInfo();
		action.actionPlayerId = p.receive.playerId;
		action.actionType = p.receive.actionType;
		action.actionMahjongVals = p.receive.mahjongVals;
		action.actionHuVals = p.receive.huVals;
		MahjongPlayerAction(action);

		if (PlayerMahjongActionLog.Instance.isWriteLog) {
			PlayerMahjongActionLog.Instance.WriteRecvAction(p.Opcode(), p.receive.playerId, p.receive.actionType, p.receive.mahjongVals, p.receive.huVals, MahjongHelper.MahjongPutDataToMahjongDataVal (playerMahjongInfos[0].GetPutMD), MahjongHelper.MahjongDataArrayToMahjongDataValArray(playerMahjongInfos[0].GetMD), (int)selfPlayerRoomState);
		}
		
		if (GameManager.Instance.PlayerRootPower >= SettingManager.ROOT_POWER_SENDLOG) {
			List<int> mds = p.receive.mahjongVals;
			List<int> huv = p.receive.huVals;
			string actionStr = string.Format("{0}|{1}", p.receive.actionType, StringHelper.IntArrayToString(mds.ToArray(), ","));
			if (huv != null && huv.Count > 0) {
				actionStr += "|" + StringHelper.IntArrayToString(huv.ToArray(), ",");
			}
			string log = string.Format("{0}|{1}", p.receive.playerId, actionStr);
			
			List<int> putVals = MahjongHelper.MahjongPutDataToMahjongDataVal(playerMahjongInfos[0].GetPutMD);	// put
			List<int> handVals = MahjongHelper.MahjongDataArrayToMahjongDataValArray(playerMahjongInfos[0].GetMD);	// is in hand
			List<int> outVals = MahjongHelper.MahjongDataArrayToMahjongDataValArray(playerMahjongInfos[0].GetOutMD);	// is out
			string putStr = StringHelper.IntArrayToString(putVals.ToArray(), ",");
			string handStr = StringHelper.IntArrayToString(handVals.ToArray(), ",");
			string outStr = StringHelper.IntArrayToString(outVals.ToArray(), ",");
			string deskLog = string.Format("{0}|{1}|{2}", putStr, handStr, outStr);
			string allLog = string.Format("recv playeraction [{0}] [{1}/{2}] [{3}] [{4}]", roomId, gameCount, roomSettingData.GetGameCountTypeVal, log, deskLog);
			GameManager.Instance.SendLog(allLog);
		}	
	}

	/// <summary>
	/// The local player is only asked to respond when another seat's tile is at stake. For their
	/// own gang no reply is sent here.
	/// </summary>
	private void RecivePlayerAskPlunder (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_PlayerAskPlunder p = (Package_PlayerAskPlunder)package;
		MahjongHelper.Instance.SetGameDict(MahjongHelper.ASK_RAND_ID, p.receive.randId);

		int idx = FindPlayerIdx(p.receive.playerId);
		if (idx != SEAT_SELF) {
			PlunderMahjongPlayerAction(p.receive.mahjongVal);
			gameRoomPanelController.SetPlayerCountdownClock(SettingManager.PLAYER_COUNTDOWN_CLOCK);
		}
		
		if (GameManager.Instance.PlayerRootPower >= SettingManager.ROOT_POWER_SENDLOG) {
			string detailStr = string.Format("{0}|{1}", p.receive.playerId, p.receive.mahjongVal);
			string log = string.Format("recv playeraskplunder [{0}] [{1}/{2}] [{3}] [{4}]", roomId, gameCount, roomSettingData.GetGameCountTypeVal, detailStr, (int)selfPlayerRoomState);
			GameManager.Instance.SendLog(log);
		}	
	}

	/// <summary>
	/// Chat ids without text are ignored, and no sound plays for them.
	/// </summary>
	private void RecivePlayerQuickChat (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_PlayerQuickChat p = (Package_PlayerQuickChat)package;
		int chatPlayIdx = FindPlayerIdx(p.receive.playerId);
		int chatId = p.receive.chatId;
		string chatText = MahjongHelper.Instance.GetQuickChat(chatId);
		if (!string.IsNullOrEmpty(chatText)) {
			gameRoomPanelController.AddPlayerChat (chatPlayIdx, chatText);
			AudioManager.Instance.PlayMahjongSexSFX(playerInfos[chatPlayIdx].Sex, "chat_" + chatId);
		}
	}

	/// <summary>
	/// Starts the pre-game piao phase: the table and ready marks are cleared, the piao popup opens,
	/// and the room enters Precondition.
	/// </summary>
	private void RecivePlayerSelectPiao (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		gameRoomPanelController.ClearPlayerReadyState();
		gameRoomPanelController.ClearAlikeIPHint();
		DelMahjoingPanel();
		ShowPopupPlayerPiaoPanel();
		
		if (GameManager.Instance.PlayerRootPower >= SettingManager.ROOT_POWER_SENDLOG) {
			string log = string.Format("recv playerselectpiao [{0}] [{1}/{2}]", roomId, gameCount, roomSettingData.GetGameCountTypeVal);
			GameManager.Instance.SendLog(log);
		}
		gameRoomState = GameRoomState.Precondition;
	}

	/// <summary>
	/// Shows every player's piao point. The reminder naming players who have not chosen appears
	/// only after the local player has a point above 0, and it lists other seats whose point is 0
	/// or less.
	/// </summary>
	private void ReciveUpdatePiao (Package_Base package) {
		if (gameRoomState == GameRoomState.Unknow) {
			return;
		}
		Package_UpdatePiao p = (Package_UpdatePiao)package;

		bool hasMainPiao = false;
		List<int> playIds = new List<int>(p.receive.playerPiaos.Keys);
		for ( int i = 0; i < playIds.Count; i++ ) {
			int idx = FindPlayerIdx(playIds[i]);
			gameRoomPanelController.SetPiaoPoint(idx, p.receive.playerPiaos[playIds[i]]);
			if (idx == SEAT_SELF && p.receive.playerPiaos[playIds[i]] > 0) {
				hasMainPiao = true;
			}
		}
		if (hasMainPiao){
			List<string> names = new List<string>();
			for ( int i = 0; i < playIds.Count; i++ ) {
				int idx = FindPlayerIdx(playIds[i]);
				int piaoR = p.receive.playerPiaos[playIds[i]];
				if (idx != SEAT_SELF && piaoR <= 0) {
					names.Add(playerInfos[idx].NickName);
				}
			}
			if (names.Count > 0) {
				gameRoomPanelController.SetGameSelectPiaoHintPanel(StringHelper.StringArrayToString(names.ToArray(), ","));
			}
		}
		if (GameManager.Instance.PlayerRootPower >= SettingManager.ROOT_POWER_SENDLOG) {
			string str = string.Empty;
			for ( int i = 0; i < playIds.Count; i++ ) {
				if (i > 0) {
					str += "|";
				}
				str += string.Format("{0}:{1}", playIds[i], p.receive.playerPiaos[playIds[i]]);
			}
			string log = string.Format("recv updatepiao [{0}] [{1}/{2}] [{3}]", roomId, gameCount, roomSettingData.GetGameCountTypeVal, str);
			GameManager.Instance.SendLog(log);
		}	
	}

	/// <summary>
	/// Copies the server list, pads it to PLAYER_COUNT with empty entries, and then rotates it so
	/// the local player comes first while keeping the relative order. For example, [B, Self, C]
	/// becomes [Self, C, B] on the first pass, and later passes leave it alone. If the local id is
	/// absent, the list rotates through all positions and ends in its original order.
	/// </summary>
	private void SetPlayerInfo (List<PlayerRoomInfo> infos) {
		playerInfos.Clear();
		playerInfos.AddRange(infos);
		int dif = PLAYER_COUNT - playerInfos.Count;
		if (dif > 0) {
			for ( int i = 0; i < dif; i++ ) {
				playerInfos.Add(new PlayerRoomInfo());
			}
		}
		
		for (int i = 0; i < playerInfos.Count; i++) {
			if (playerInfos[0].PlayID != GameManager.Instance.PlayerID) {
				playerInfos.Add(playerInfos[0]);
				playerInfos.RemoveAt(0);
			}
		}
		
		if (gameRoomPanelController != null) {
			gameRoomPanelController.SetPlayerInfo  (playerInfos, gameRoomState);
			if (enterRoomAgainVal == 0x01) {
				gameRoomPanelController.OnEnableReadyBtn(!playerInfos[0].IsReady);
			}
		}
	}

	/// <summary>
	/// Rebuilds the texture map for the current players only. Textures already downloaded for
	/// returning players are kept, new ids get null entries and are queued for download, and
	/// players who left are dropped.
	/// </summary>
	private void SetPlayerHeadTex (List<PlayerRoomInfo> infos) {
		Dictionary<int, Texture2D> oldDic = new Dictionary<int, Texture2D>(playerHeadTexs);
		playerHeadTexs.Clear();
		for ( int i = 0; i < infos.Count; i++ ) {
			Texture2D texture = null;
			if (oldDic.ContainsKey(infos[i].PlayID)) {
				texture = oldDic[infos[i].PlayID];
			} else {
				downloadPlayerHeads.Add(infos[i].PlayID);
			}
			playerHeadTexs.Add(infos[i].PlayID, texture);
		}
		oldDic.Clear();
	}

	// ****** 游戏数据函数 ******

	private void InitGameStart (Package_GameStart.GameId_2 game) {
		// 初始化基础数据
		bankerId = game.firstPlayerId;
		getMahjong = null;
		selfPlayerRoomState = PlayerRoomState.Standby;
		gameCount++;
		List<int> mahjongVals = new List<int>(game.mahjongVals);
		
		// 界面
		gameRoomPanelController.SetGameCount(gameCount, roomSettingData.GetGameCountTypeVal);
		gameRoomPanelController.ClearAlikeIPHint();
		gameRoomPanelController.ClearGameSelectPiaoHintPanel();
		
		// init mahjong data
		InitMahjongData(mahjongVals);

		OnPlayerStartReady();
		
		gameRoomState = GameRoomState.Playing;
		enterRoomAgainVal = 0;
	}

	/// <summary>
	/// Rebuilds a running round after reconnect. It first re-applies every recorded action through
	/// the data-only ...ByData methods, and then redraws all seats in one pass. Playing is set
	/// first, so those methods treat other seats as hidden and remove placeholder tiles from their
	/// hands. idx ends as the seat of the last action, which becomes the turn pointer.
	/// </summary>
	private void InitGamePlaying (Package_GameRoomPlayingInfo.GameId_2 game) {
		bankerId = game.firstPlayerId;
		getMahjong = null;
		selfPlayerRoomState = PlayerRoomState.Standby;

		gameRoomState = GameRoomState.Playing;
		List<int> mahjongVals = new List<int>(game.playerMahjongVals[GameManager.Instance.PlayerID]);
		
		InitMahjongData(mahjongVals);
		gameRoomPanelController.OnEnableTimerPanle(true);
		InitMahjoingPanel();
		
		int idx = 0;
		for ( int i = 0; i < game.playerActions.Count; i++ ) {
			Package_GameRoomPlayingInfo.GameId_2_ActionData data = game.playerActions[i];
			int findIdx = FindPlayerIdx(data.playerId);
			
			switch((MahjongHelper.PlayerActionType)data.actionType) {
			case MahjongHelper.PlayerActionType.OUT:	// out
				// OUT, GET and similar records carry their tile as the first value. HU records
				// change nothing during a restore.
				OutMahjongItemByData(findIdx, data.mahjongVals[0]);
				break;
			case MahjongHelper.PlayerActionType.CHI:	// chi
			case MahjongHelper.PlayerActionType.PENG:	// PENG
			case MahjongHelper.PlayerActionType.MING_GAMG:	// MING_GAMG
			case MahjongHelper.PlayerActionType.AN_GANG:	// AN_GANG
				PutMahjongItemByData(findIdx, data.actionType, data.mahjongVals);
				break;
			case MahjongHelper.PlayerActionType.HU:	// hu
				break;
			case MahjongHelper.PlayerActionType.LIANG:	// liang
				LiangMahjongData(findIdx, data.mahjongVals, data.huVals);
				break;

			case MahjongHelper.PlayerActionType.GET:
				GetMahjongItemByData(findIdx, data.mahjongVals[0]);
				break;
			}
			idx = findIdx;
		}
		playerIdx = idx;
		// Redraws each seat from the rebuilt data: the hand, then melds, then discards. Seats that
		// showed liang are laid down, and other seats also get the liang marker and their
		// winning-tile hint.
		for ( int i = 0; i < PLAYER_COUNT; i++ ) {
			List<MahjongData> datas = playerMahjongInfos[i].GetMD;
			List<MahjongPutData> putDatas = playerMahjongInfos[i].GetPutMD;
			List<MahjongData> outDatas = playerMahjongInfos[i].GetOutMD;
			gameRoomPanelController.ResetMahjongItems(i, datas);
			for ( int j = 0; j < putDatas.Count; j++ ) {
				gameRoomPanelController.PutMahjongItem(i, putDatas[j]);
			}
			for ( int j = 0; j < outDatas.Count; j++ ) {
				gameRoomPanelController.SetOutMahjongInDesk(i, outDatas[j], true);
			}
			if (playerMahjongInfos[i].isLiangPai) {
				gameRoomPanelController.SetDownMahjongPanelConfig(i, MahjongHelper.StateType.DONW);
				gameRoomPanelController.ResetMahjongPanelItemConfig(i);
				gameRoomPanelController.ResetMahjongItems(i, playerMahjongInfos[i].GetMD);
				if (!IsMainPlayerByIdx(i)) {
					gameRoomPanelController.SetPlayerEndLanguageImage(i, "liang");
					gameRoomPanelController.SetPlayerHuHint(i, playerMahjongInfos[i].GetLiangHuMD);
				}
			}
		}
		// The local hand is sorted and redrawn after liang handling, and danger marks are
		// recomputed from the opponents' liang data.
		playerMahjongInfos[0].GetMD.Sort(MahjongData.Sort);
		gameRoomPanelController.ResetMahjongItems(0, playerMahjongInfos[0].GetMD);
		SetSelfDianPao();

		gameRoomPanelController.ClearMahjongItemsInteractable(0);
		// A draw that was not yet followed by a discard is shown apart from the hand. If it
		// belongs to the local player, their gang, hu and liang options are offered again.
		if (getMahjong != null) {
			gameRoomPanelController.AddGetMahjongItem(getMahjong.playerIdx, getMahjong);
			if (IsMainPlayerByIdx(getMahjong.playerIdx)) {
				GetMahjongPlayerAction();
			}
		}
		if (outMahjong != null) {
			gameRoomPanelController.SetOutMahjongInDesk(outMahjong.playerIdx, outMahjong, true);
		}
		gameRoomPanelController.SetPlayerPointer (idx);
		gameRoomPanelController.SetMahjongAmount (mahjongAmount);
		gameRoomPanelController.ClearAlikeIPHint();

		enterRoomAgainVal = 0;
	}

	/// <summary>
	/// Ends a round using the server's final hands. Each listed seat is laid face up, its point
	/// total stored, and the winning tile appended to its hand. The lucky-tile panel is shown first
	/// only in MAI_MA rooms with a lucky tile value above 0.
	/// </summary>
	private void GameEnd (int time, int gameCount, Package_GameEnd.GameId_2 game) {
		selfPlayerRoomState = PlayerRoomState.Wait;
		gameRoomPanelController.OnEnableTimerPanle(false);
		gameRoomPanelController.OnEnableMahjongAmountText(false);
		
		List<GameSettleAccountsData> settleAccountsDatas = new List<GameSettleAccountsData>();
		for ( int i = 0; i < game.datas.Count; i++ ) {
			GameSettleAccountsMahjongData data = game.datas[i];
			int findPlayerIdx = FindPlayerIdx(data.playerId);
			ResetPlayerMahjongData(findPlayerIdx, data.mahjongVals);
			gameRoomPanelController.SetDownMahjongPanelConfig(findPlayerIdx, MahjongHelper.StateType.DONW);
			gameRoomPanelController.SetDownMahjongPanelGetConfig(findPlayerIdx, MahjongHelper.StateType.DONW);
			gameRoomPanelController.ResetMahjongPanelItemConfig(findPlayerIdx);
			gameRoomPanelController.ResetMahjongItems(findPlayerIdx, playerMahjongInfos[findPlayerIdx].GetMD);
			gameRoomPanelController.SetPlayerEndLanguage(findPlayerIdx, data.resultType);

			playerInfos[findPlayerIdx].point = data.totalPoint;

			if (data.huVal != 0) {
				MahjongData gmd = MahjongDB.Instance.Get(data.huVal);
				gameRoomPanelController.AddGetMahjongItem(findPlayerIdx, gmd);
				playerMahjongInfos[findPlayerIdx].GetMD.Add(gmd);
			}
			GameSettleAccountsData gsad = new GameSettleAccountsData();
			gsad.putMahjongs = MahjongHelper.MahjongPutDataToMahjongData(playerMahjongInfos[findPlayerIdx].GetPutMD);
			gsad.handMahjongs = playerMahjongInfos[findPlayerIdx].GetMD;
			gsad.playerInfo = playerInfos[findPlayerIdx];
			gsad.data = data;
			settleAccountsDatas.Add(gsad);

			gameRoomPanelController.ClearPlayerHuHint(findPlayerIdx);
			gameRoomPanelController.SetPiaoPoint(findPlayerIdx, 0);
		}
		gameRoomPanelController.SetSelfMahjongAction(false);
		gameRoomPanelController.SetSelfGetMahjongAction(false);
		gameRoomPanelController.SetSelfMahjongDianPao(new List<MahjongData>());

		if (roomSettingData.type == RoomSettingData.MAI_MA && game.luckyMahjongVal > 0) {
			ShowGameLuckyMahjongPanle(game.luckyMahjongVal, time, gameCount, settleAccountsDatas);
		} else {
			ShowGameSettleAccountPanel(time, gameCount, settleAccountsDatas);
		}
		HideWaitPlayerAction();
		gameRoomState = GameRoomState.GameEnd;
	}

	/// <summary>
	/// Resets the three seat records for a new deal. Missing records are created, and existing ones
	/// are emptied, including their liang data. Seat 0 receives the real values and the others get
	/// MahjongNoneVals placeholders. The wall count becomes MAHJONG_AMOUNT minus the three hand
	/// sizes.
	/// </summary>
	private void InitMahjongData (List<int> mahjongVals) {
		mahjongAmount = MahjongHelper.MAHJONG_AMOUNT;
		for (int i = 0; i < PLAYER_COUNT; i++) {
            if (i >= (playerMahjongInfos.Count))
            {
				PlayerMahjongInfo playerMahjongInfo = new PlayerMahjongInfo();
				playerMahjongInfo.Init();
				playerMahjongInfos.Add(playerMahjongInfo);
            }
            else
            {
				playerMahjongInfos[i].GetMD.Clear();
				playerMahjongInfos[i].GetPutMD.Clear();
				playerMahjongInfos[i].GetOutMD.Clear();
				playerMahjongInfos[i].ClearLiangData();
            }
			gameRoomPanelController.SetPiaoPoint(i, 0);
			List<int> initVals = (i == 0) ? mahjongVals : MahjongHelper.Instance.MahjongNoneVals;
			mahjongAmount -= initVals.Count;
			ResetPlayerMahjongData(i, initVals);
		}
		gameRoomPanelController.SetMahjongAmount(mahjongAmount);
	}

	/// <summary>
	/// Replaces a seat's hand with the tiles from MahjongDB for the given values, sorted with
	/// MahjongData.Sort.
	/// </summary>
	private void ResetPlayerMahjongData (int idx, List<int> mahjongVals) {
		playerMahjongInfos[idx].GetMD.Clear();
		List<MahjongData> datas = playerMahjongInfos[idx].GetMD;
		for ( int i = 0; i < mahjongVals.Count; i++ ) {
			MahjongData md = MahjongDB.Instance.Get(mahjongVals[i]);
			datas.Add(md);
		}
		playerMahjongInfos[idx].GetMD.Sort(MahjongData.Sort);
	}

	/// <summary>
	/// Clears both ready flags on every player for the new round, draws the dealt hands, and tells
	/// the server this client has shown the deal.
	/// </summary>
	private void OnPlayerStartReady () {
		gameRoomPanelController.OnEnableTimerPanle(true);
		gameRoomPanelController.OnEnableMahjongAmountText (true);
		gameRoomPanelController.ClearPlayerReadyState();
		for (int i = 0; i < playerInfos.Count; i++) {
			playerInfos[i].IsReady = false;
			playerInfos[i].isGameStartReady = false;
		}
		InitMahjoingPanel();
		SendPlayerGameStartReady();
	}

	/// <summary>
	/// 打牌
	/// </summary>
	private void OutMahjongItemByData (int findPlayerIdx, int mahjongVal) {
		outMahjong = MahjongDB.Instance.Get(mahjongVal);
		outMahjong.playerIdx = findPlayerIdx;

		if (getMahjong != null) {
			playerMahjongInfos[findPlayerIdx].GetMD.Add(getMahjong);
			getMahjong = null;
		}

		int val = (IsMainPlayerByIdx(findPlayerIdx) || gameRoomState == GameRoomState.Replay) ? mahjongVal : 0;

		RemovePlayerMahjongData(findPlayerIdx, val);
	}

	/// <summary>
	/// 打牌
	/// </summary>
	private void OutMahjongItem (int playerId, int mahjongVal) {
		int findPlayerIdx = FindPlayerIdx(playerId);
		OutMahjongItemByData(findPlayerIdx, mahjongVal);

		playerMahjongInfos[findPlayerIdx].GetMD.Sort(MahjongData.Sort);
		gameRoomPanelController.ClosePopupPlayerActionPanel();
		gameRoomPanelController.ResetMahjongItems(findPlayerIdx, playerMahjongInfos[findPlayerIdx].GetMD);
		SetSelfDianPao();
		gameRoomPanelController.MoveOutMahjong(findPlayerIdx, outMahjong);
		gameRoomPanelController.ClearGetMahjongItem(findPlayerIdx);
		
		AudioManager.Instance.PlayMahjongSexSFX(playerInfos[findPlayerIdx].Sex, outMahjong.ResourceName);
		AudioManager.Instance.PlayUI_SFX("audio_card_out");
	}

	/// <summary>
	/// 摸牌
	/// </summary>
	private void GetMahjongItemByData (int findPlayerIdx, int mahjongVal) {
		getMahjong = MahjongDB.Instance.Get(mahjongVal);
				
		if (outMahjong != null) {
			playerMahjongInfos[outMahjong.playerIdx].GetOutMD.Add(outMahjong);
			playerMahjongInfos[outMahjong.playerIdx].lastGangPutData = null;
			outMahjong = null;
		}
				
		getMahjong.playerIdx = findPlayerIdx;
		// The state is set from the drawer's seat, so RecivePlayerTurn's automatic discard for a
		// liang player sees PutOutMahjong on their turn.
		selfPlayerRoomState = IsMainPlayerByIdx(findPlayerIdx) ? PlayerRoomState.PutOutMahjong : PlayerRoomState.Standby;
		for (int j = 0; j < playerMahjongInfos.Count; j++) {
			if (j == findPlayerIdx) {
				playerMahjongInfos[findPlayerIdx].ClearCanHuInRound();
			} else {
				playerMahjongInfos[j].lastGangPutData = null;
			}
		}
		mahjongAmount--;
	}

	/// <summary>
	/// 摸牌
	/// </summary>
	private void GetMahjongItem (int playerId, int mahjongVal) {
		int findPlayerIdx = FindPlayerIdx(playerId);
		GetMahjongItemByData(findPlayerIdx, mahjongVal);

		gameRoomPanelController.AddGetMahjongItem(findPlayerIdx, getMahjong);
		gameRoomPanelController.SetMahjongAmount(mahjongAmount);
		
		if (IsMainPlayerByIdx(findPlayerIdx)) {
			SetSelfDianPao();
			if (gameRoomState != GameRoomState.Replay) {
				GetMahjongPlayerAction();
			}
		}
	}

	/// <summary>
	/// 放牌（吃、碰、杠）
	/// </summary>
	private MahjongPutData PutMahjongItemByData (int findPlayerIdx, int type, List<int> mahjongVals) {

		if (outMahjong != null) {
			outMahjong = null;
		}
		if (getMahjong != null) {
			playerMahjongInfos[findPlayerIdx].GetMD.Add(getMahjong);
			getMahjong = null;
		}
		
		MahjongPutData data = null;
		if (type == (int)MahjongHelper.PlayerActionType.MING_GAMG) {
			data = mahjongRule.FindPengInMahjongPut(playerMahjongInfos[findPlayerIdx].GetPutMD, mahjongVals[0]);
			if (data != null) {
				data.SetPutType(type);
				playerMahjongInfos[findPlayerIdx].GetPutMD.Remove(data);
			}
		}
		if (data == null) {
			data = new MahjongPutData();
			data.SetPutMahjongData(type, mahjongVals);
		}
		playerMahjongInfos[findPlayerIdx].GetPutMD.Add(data);
		// Remembered for OutMahjongPlayerAction, which passes false for getGangHua when the
		// discarder's last action was a gang. GetMahjongItemByData clears it on later draws.
		if (data.IsGangType) {
			playerMahjongInfos[findPlayerIdx].lastGangPutData = data;
		}
		
		// Real tile values are removed only for the local player or in replay. Other seats hold
		// placeholders, so RemoveMahjongDatas is told which case applies.
		bool val = IsMainPlayerByIdx(findPlayerIdx) || gameRoomState == GameRoomState.Replay;
		data.RemoveMahjongDatas(playerMahjongInfos[findPlayerIdx].GetMD, val);

		MahjongHelper.Instance.DelGameDict(MahjongHelper.PLAYER_MAHJONG_GANG);
		MahjongHelper.Instance.DelGameDict(MahjongHelper.PLAYER_MAHJONG_AN_GANGS);
		MahjongHelper.Instance.DelGameDict(MahjongHelper.PLAYER_SELECT_MAHJONG_GANG);
		return data;
	}

	/// <summary>
	/// 放牌（吃、碰、杠）
	/// </summary>
	private void PutMahjongItem (int playerId, int type, List<int> mahjongVals) {
		int findPlayerIdx = FindPlayerIdx(playerId);

		if (outMahjong != null) {
			gameRoomPanelController.DelLastPutMahjong (outMahjong.playerIdx);
			gameRoomPanelController.ClearOutMahongItem(outMahjong.playerIdx);
		}
		if (getMahjong != null) {
			gameRoomPanelController.ClearGetMahjongItem(findPlayerIdx);
		}
		
		MahjongPutData data = PutMahjongItemByData(findPlayerIdx, type, mahjongVals);
		
		gameRoomPanelController.ResetMahjongItems(findPlayerIdx, playerMahjongInfos[findPlayerIdx].GetMD);
		SetSelfDianPao();
		gameRoomPanelController.PutMahjongItem(findPlayerIdx, data);
		VFXManager.InstantiateLanguageVFX (gameRoomPanelController.playerInfoControllers[findPlayerIdx].transform, type);
		string audioName = MahjongHelper.GetMahjongActionAudioName(type);
		if (!string.IsNullOrEmpty(audioName)) {
			AudioManager.Instance.PlayMahjongSexSFX(playerInfos[findPlayerIdx].Sex, audioName);
		}
	}

	/// <summary>
	/// 胡牌
	/// </summary>
	private void HuMahjongItem (int playerId, int mahjongVal) {
		int findIdx = FindPlayerIdx(playerId);
		
		if (outMahjong != null) {
			gameRoomPanelController.ClearOutMahongItem(outMahjong.playerIdx);
			outMahjong = null;
		}
		if (getMahjong != null) {
			gameRoomPanelController.ClearGetMahjongItem(getMahjong.playerIdx);
			getMahjong = null;
		}
		
		huMahjong = MahjongDB.Instance.Get(mahjongVal);
		huMahjong.playerIdx = findIdx;

		gameRoomPanelController.SetDownMahjongPanelConfig(findIdx);
		gameRoomPanelController.SetDownMahjongPanelGetConfig (findIdx, MahjongHelper.StateType.DONW);
		gameRoomPanelController.ResetMahjongPanelItemConfig(findIdx);
		gameRoomPanelController.ResetMahjongItems (findIdx, playerMahjongInfos[findIdx].GetMD);

		gameRoomPanelController.AddGetMahjongItem(findIdx, MahjongDB.Instance.Get(mahjongVal));
		if (IsMainPlayerByIdx(findIdx)) {
			gameRoomPanelController.SetSelfMahjongDianPao(new List<MahjongData>());
		}

		gameRoomPanelController.ClosePopupPlayerActionPanel();
	}

	/// <summary>
	/// Applies a liang to a seat's hand. Every tile is first marked KOU. For the local player or in
	/// replay, the liang values are removed and re-added from MahjongDB. For hidden seats, the
	/// first placeholders are overwritten with the revealed values in LIANG state. Tiles that were
	/// not replaced keep KOU state, which RemovePlayerMahjongData skips later.
	/// </summary>
	private void LiangMahjongData (int idx, List<int> liangVals, List<int> huVals) {
		List<MahjongData> datas = playerMahjongInfos[idx].GetMD;

		for ( int i = 0; i < datas.Count; i++ ) {
			datas[i].SetState(MahjongData.MahjongItmeState.KOU);
		}
		
		if (IsMainPlayerByIdx(idx) || gameRoomState == GameRoomState.Replay) {
			MahjongHelper.RemoveMahjongs(datas, liangVals);
			for ( int i = 0; i < liangVals.Count; i++ ) {
				MahjongData md  = MahjongDB.Instance.Get(liangVals[i]);
				datas.Add(md);
			}
		} else {
			for ( int i = 0; i < liangVals.Count; i++ ) {
				datas[i] = MahjongDB.Instance.Get(liangVals[i]);
				datas[i].SetState(MahjongData.MahjongItmeState.LIANG);
			}
		}
		
		playerMahjongInfos[idx].SetLiangData(huVals);
		datas.Sort(MahjongData.Sort);
	}

	/// <summary>
	/// Live liang: updates the data, lays the hand down, and for other seats shows the liang marker
	/// and their winning tiles. The local player's danger marks are then recomputed, since they
	/// depend on opponents' liang.
	/// </summary>
	private void LiangMahjongItem (int playerId, List<int> liangVals, List<int> huVals) {
		int idx = FindPlayerIdx(playerId);
		LiangMahjongData(idx, liangVals, huVals);

		gameRoomPanelController.SetDownMahjongPanelConfig(idx, MahjongHelper.StateType.DONW);
		gameRoomPanelController.ResetMahjongPanelItemConfig(idx);
		gameRoomPanelController.ResetMahjongItems(idx, playerMahjongInfos[idx].GetMD);
		if (!IsMainPlayerByIdx(idx)) {
			gameRoomPanelController.SetPlayerEndLanguageImage(idx, "liang");
			gameRoomPanelController.SetPlayerHuHint(idx, MahjongHelper.MahjongDataValArrayToMahjongDataArray(huVals));
		}

		SetSelfDianPao();

		string audioName = MahjongHelper.GetMahjongActionAudioName((int)MahjongHelper.PlayerActionType.LIANG);
		if (!string.IsNullOrEmpty(audioName)) {
			AudioManager.Instance.PlayMahjongSexSFX(playerInfos[idx].Sex, audioName);
		}
	}

	/// <summary>
	/// Handles a tile click. Index 14 means the drawn tile, and any other index is a hand position.
	/// In SelectLiang a click toggles a kou mark or previews winning tiles, and in SelectGang it
	/// highlights every tile of the chosen value. In other states it only selects the tile.
	/// </summary>
	private void OnSelectMahjong (int idx) {
		MahjongData md = null;
		if (idx == 14) {
			md = getMahjong;
		} else {
			md = playerMahjongInfos[0].GetMD[idx];
		}
		switch(selfPlayerRoomState) {
		case PlayerRoomState.SelectLiang:
			gameRoomPanelController.ClearPlayerHuHint(0);
			MahjongLiangData ld = (MahjongLiangData)MahjongHelper.Instance.GetGameDict(MahjongHelper.PLAYER_MAHJONG_LIANG);
			if (ld.IsKouData(md)) {
				// Toggle: a kou candidate with state NONE becomes labelled and marked KOU, and any
				// other state goes back to no label and NONE. DoPlayerLiangSelectKou then
				// recomputes which candidates stay selectable.
				MahjongItemController.MahjongItmeLabel labelState = (ld.GetKouState(md) == MahjongData.MahjongItmeState.NONE)
					? MahjongItemController.MahjongItmeLabel.LABEL_KOU
						: MahjongItemController.MahjongItmeLabel.LABEL_NONE;
				MahjongData.MahjongItmeState kouState = (labelState == MahjongItemController.MahjongItmeLabel.LABEL_KOU)
					? MahjongData.MahjongItmeState.KOU
						: MahjongData.MahjongItmeState.NONE;

				gameRoomPanelController.SetSelfMahjongLabel(md.DataVal, labelState);
				gameRoomPanelController.SetSelfSelectMahjong(-1);
				ld.SetKouState(md, kouState);
				DoPlayerLiangSelectKou();
			} else if (ld.IsTingData(md)) {
				List<MahjongData> huVals = ld.GetHuArray(md);
				gameRoomPanelController.SetPlayerHuHint(0, huVals);
				gameRoomPanelController.SetSelfSelectMahjong(idx);
			}

			break;
		case PlayerRoomState.SelectGang:
			Dictionary<int, bool> gangSelects = new Dictionary<int, bool>();
			List<MahjongData> gangDatas = playerMahjongInfos[0].GetMD;
			if (getMahjong != null) {
				// Key 14 stands for the drawn tile and the other keys are hand positions. Every
				// tile with the clicked value is highlighted, and the value is stored for
				// DoPlayerGangEnd.
				gangSelects.Add(14, md.DataVal == getMahjong.DataVal);
			}
			for ( int i = 0; i < gangDatas.Count; i++ ) {
				gangSelects.Add(i, gangDatas[i].DataVal == md.DataVal);
			}
			gameRoomPanelController.SetSelfSetSelectArrayMahjongAction(gangSelects);
			
			MahjongHelper.Instance.SetGameDict(MahjongHelper.PLAYER_SELECT_MAHJONG_GANG, md.DataVal);
			break;
		default:
			gameRoomPanelController.SetSelfSelectMahjong(idx);
			break;
		}
	}

	/// <summary>
	/// Handles a discard click. In PutOutMahjong it sends an OUT action. In SelectLiang it builds
	/// the liang packet instead: the hand plus the drawn tile, minus every tile matching a chosen
	/// kou value, minus the discarded tile, with the winning values taken from the ting data for
	/// that discard. Other states ignore the click.
	/// </summary>
	private void OnPutOutMahjong (int idx) {
		MahjongData md = null;
		if (idx == 14) {
			md = getMahjong;
		} else {
			md = playerMahjongInfos[0].GetMD[idx];
		}
		List<MahjongData> mds = new List<MahjongData>();
		mds.Add(md);
		switch(selfPlayerRoomState) {
		case PlayerRoomState.PutOutMahjong:
			SendPlayerSendAction((int)MahjongHelper.PlayerActionType.OUT, mds);
			break;
		case PlayerRoomState.SelectLiang:
			gameRoomPanelController.ClearPlayerHuHint(0);
			gameRoomPanelController.ClosePopupLiangSelectActionPanel();
			MahjongLiangData liangData = (MahjongLiangData)MahjongHelper.Instance.GetGameDict(MahjongHelper.PLAYER_MAHJONG_LIANG);
			List<MahjongData> datas = new List<MahjongData>(playerMahjongInfos[0].GetMD);
			if (getMahjong != null) {
				datas.Add(getMahjong);
			}
			List<int> kouVals = new List<int>();
			if ( liangData.Kou.Count > 0 ) {
				List<int> dataVals = MahjongHelper.MahjongDataArrayToMahjongDataValArray(liangData.Kou);
				kouVals.AddRange(dataVals);
			}
			for ( int i = 0; i < kouVals.Count; i++ ) {
				MahjongHelper.RemoveAllAlikeMahjong(datas, kouVals[i]);
			}
			MahjongHelper.RemoveMahjongs(datas, md.DataVal);
			List<int> liangVals = MahjongHelper.MahjongDataArrayToMahjongDataValArray(datas);
			List<int> huVals = MahjongHelper.MahjongDataArrayToMahjongDataValArray(liangData.GetHuArray(md));
			SendPlayerLiangAction((int)MahjongHelper.PlayerActionType.LIANG, md, liangVals, huVals);
			gameRoomPanelController.ClearMahjongItemsInteractable(0);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Works out the local player's answers to another seat's discard. After a liang only a gang
	/// from kou tiles is possible. Hu is skipped for a tile already recorded this round, so passing
	/// on a win blocks it until the player's next draw clears the record. If nothing applies, PASS
	/// is sent automatically.
	/// </summary>
	private void OutMahjongPlayerAction () {
		MahjongHelper.Instance.DelGameDict(MahjongHelper.PLAYER_MAHJONG_GANG);
		List<int> actions	= new List<int>();
		bool chi 			= false;
		bool peng 			= false;
		bool gang 			= false;
		// 1.计算操作
		if (!playerMahjongInfos[0].isLiangPai) {
			chi 		= mahjongRule.CheckMahjongChi();
			peng 		= mahjongRule.CheckMahjongPeng(playerMahjongInfos[0].GetMD, outMahjong.DataVal);
			gang 		= mahjongRule.CheckMahjongGang(playerMahjongInfos[0].GetMD, outMahjong.DataVal, 3);
		} else {
			gang 		= mahjongRule.CheckMahjongGang(playerMahjongInfos[0].GetKouMD(), outMahjong.DataVal, 3);
		}
		bool hu 		= false;
		// getGangHua is false when the discarder's last meld was a gang or when either side has
		// shown liang. CheckHuMahjong receives that flag.
		if (!playerMahjongInfos[0].CheckCanHuInRound(outMahjong)) {
			MahjongPutData gangData = (playerMahjongInfos[outMahjong.playerIdx].lastGangPutData);
			bool getGangHua = true;
			if (gangData != null || playerMahjongInfos[outMahjong.playerIdx].isLiangPai || playerMahjongInfos[0].isLiangPai) {
				getGangHua = false;
			}
			hu 				= mahjongRule.CheckHuMahjong(playerMahjongInfos[0], outMahjong, getGangHua);
		}

		if (chi) {
			actions.Add((int)MahjongHelper.MahjongActionType.CHI);
		}
		if (peng) {
			actions.Add((int)MahjongHelper.MahjongActionType.PENG);
		}
		if (gang) {
			actions.Add((int)MahjongHelper.MahjongActionType.GANG);
			List<int> mahjongGangs = new List<int>();
			mahjongGangs.Add(outMahjong.DataVal);
			MahjongHelper.Instance.SetGameDict(MahjongHelper.PLAYER_MAHJONG_GANG, mahjongGangs);
		}
		if (hu) {
			actions.Add((int)MahjongHelper.MahjongActionType.HU);
			playerMahjongInfos[0].AddCanHuInRound(outMahjong);
		}

		// 2. 弹出操作菜单
		if (chi || peng || gang || hu) {
			actions.Add((int)MahjongHelper.MahjongActionType.PASS);
			PopupPlayerActionPanel(actions, outMahjong);
			selfPlayerRoomState = PlayerRoomState.SelectAction;
			HideWaitPlayerAction();
			TestLog.Log("OutMahjongPlayerAction: HideWaitPlayerAction");
		} else {
			SendPlayerSendAction((int)MahjongHelper.PlayerActionType.PASS, null);
		}
	}

	/// <summary>
	/// Works out options after the local player's own draw: an-gang from the hand (only kou tiles
	/// after liang), ba-gang against an existing peng, hu, and liang. Gang needs a tile left in the
	/// wall. Nothing is sent automatically; with no options the player simply discards.
	/// </summary>
	private void GetMahjongPlayerAction () {
		MahjongHelper.Instance.DelGameDict(MahjongHelper.PLAYER_MAHJONG_GANG);
		MahjongHelper.Instance.DelGameDict(MahjongHelper.PLAYER_MAHJONG_AN_GANGS);
		MahjongHelper.Instance.DelGameDict(MahjongHelper.PLAYER_MAHJONG_LIANG);
		MahjongHelper.Instance.DelGameDict(MahjongHelper.PLAYER_SELECT_MAHJONG_GANG);
		List<int> actions	= new List<int>();
		List<MahjongData> mahjongDatas = playerMahjongInfos[0].GetMD;
		if (playerMahjongInfos[0].isLiangPai) {
			mahjongDatas = playerMahjongInfos[0].GetKouMD();
		}
		List<int> anGangs	= mahjongRule.CheckMahjongAnGang(mahjongDatas, getMahjong.DataVal);
		List<int> bGangs	= new List<int>();
		if (mahjongRule.CheckMahjongBaGang(playerMahjongInfos[0].GetPutMD, getMahjong.DataVal)) {
			bGangs.Add(getMahjong.DataVal);
		}
		bool anGang			= (anGangs.Count > 0) ? true : false;
		bool bGang			= (bGangs.Count > 0) ? true : false;
		bool hu				= mahjongRule.CheckHuMahjong(playerMahjongInfos[0], getMahjong, false);
		bool liang			= false;
		MahjongLiangData data = null;
		if (!playerMahjongInfos[0].isLiangPai) {
			data = mahjongRule.CheckLiangMahjong(playerMahjongInfos[0], getMahjong);
			liang = (data.Kou.Count > 0 || data.Ting.Count > 0) ? true : false;
		}
		
		if (mahjongAmount > 0) {
			if (bGang || anGang) {
				actions.Add((int)MahjongHelper.MahjongActionType.GANG);
				if (bGang) {
					MahjongHelper.Instance.SetGameDict(MahjongHelper.PLAYER_MAHJONG_GANG, bGangs);
				}
				if (anGang) {
					MahjongHelper.Instance.SetGameDict(MahjongHelper.PLAYER_MAHJONG_AN_GANGS, anGangs);
				}
			}
		}
		if (hu) {
			actions.Add((int)MahjongHelper.MahjongActionType.HU);
		}
		if (liang) {
			actions.Add((int)MahjongHelper.MahjongActionType.LIANG);
			MahjongHelper.Instance.SetGameDict(MahjongHelper.PLAYER_MAHJONG_LIANG, data);
		}
		
		if (bGang || anGang || hu || liang) {
			PopupPlayerActionPanel(actions, getMahjong);
			selfPlayerRoomState = PlayerRoomState.SelectAction;
		}
	}

	/// <summary>
	/// Start-of-turn check that offers only liang, using the current drawn tile (which may be
	/// null), and only to a player who has not shown liang yet.
	/// </summary>
	private void TurnMahjongPlayerAction () {
		MahjongHelper.Instance.DelGameDict(MahjongHelper.PLAYER_MAHJONG_LIANG);
		List<int> actions	= new List<int>();
		bool liang			= false;
		MahjongLiangData data = null;
		if (!playerMahjongInfos[0].isLiangPai) {
			data = mahjongRule.CheckLiangMahjong(playerMahjongInfos[0], getMahjong);		
			liang = (data.Kou.Count > 0 || data.Ting.Count > 0) ? true : false;
		}
		if (liang) {
			actions.Add((int)MahjongHelper.MahjongActionType.LIANG);
			MahjongHelper.Instance.SetGameDict(MahjongHelper.PLAYER_MAHJONG_LIANG, data);
		}
		if (liang) {
			PopupPlayerActionPanel(actions, getMahjong);
			selfPlayerRoomState = PlayerRoomState.SelectAction;
		}
	}

	/// <summary>
	/// The only option on another player's gang tile is hu. With no hu, a refusal is sent
	/// immediately without a popup.
	/// </summary>
	private void PlunderMahjongPlayerAction (int mahjongVal) {
		List<int> actions	= new List<int>();
		bool hu				= mahjongRule.CheckHuMahjong(playerMahjongInfos[0], MahjongDB.Instance.Get(mahjongVal), false);
		if (hu) {
			actions.Add((int)MahjongHelper.MahjongActionType.HU);
			actions.Add((int)MahjongHelper.MahjongActionType.PASS);
			PopupPlayerActionPanel(actions, MahjongDB.Instance.Get(mahjongVal));
			selfPlayerRoomState = PlayerRoomState.SelectPlunder;
			HideWaitPlayerAction();
			TestLog.Log("PlunderMahjongPlayerAction: HideWaitPlayerAction");
		} else {
			SendPlayerAskPlunder(false);
		}
	}

	private void PopupPlayerActionPanel (List<int> actionTypes, MahjongData md) {
		gameRoomPanelController.PopupPlayerActionPanel (actionTypes, md, PlayerActionCallback);
	}

	/// <summary>
	/// Turns a popup choice into a packet. When another seat's tile is claimed, the discard is
	/// attached. On the local player's own turn, hu attaches the drawn tile. A gang with one
	/// candidate is sent directly, as AN_GANG when the an-gang list is present, while several
	/// candidates start SelectGang. Liang starts SelectLiang. Plunder replies are yes/no, and other
	/// actions are sent only for PASS or when a tile was attached.
	/// </summary>
	private void PlayerActionCallback (int type) {
		List<MahjongData> md = new List<MahjongData>();
		int actionType = MahjongHelper.MahjongActionTypeToPlayerActionType((MahjongHelper.MahjongActionType)type);
		if (playerIdx != SEAT_SELF) {
			if(type == (int)MahjongHelper.MahjongActionType.GANG || type == (int)MahjongHelper.MahjongActionType.PENG || type == (int)MahjongHelper.MahjongActionType.HU) {
				md.Add(outMahjong);
			}
		} else {
			if(type == (int)MahjongHelper.MahjongActionType.HU) {
				md.Add(getMahjong);
			}
			if(type == (int)MahjongHelper.MahjongActionType.GANG) {
				List<int> mahjongGangs = new List<int>();
				List<int> gangVals = (List<int>)MahjongHelper.Instance.GetGameDict(MahjongHelper.PLAYER_MAHJONG_GANG);
				if (gangVals != null) {
					mahjongGangs.AddRange(gangVals);
				}
				List<int> anGangVals = (List<int>)MahjongHelper.Instance.GetGameDict(MahjongHelper.PLAYER_MAHJONG_AN_GANGS);
				if (anGangVals != null) {
					mahjongGangs.AddRange(anGangVals);
				}
				
				// Exactly one candidate across both lists. If the an-gang list exists it must hold
				// that candidate, because gang lists are stored only when non-empty.
				if (mahjongGangs.Count == 1) {
					md.Add(MahjongDB.Instance.Get(mahjongGangs[0]));
					if (anGangVals != null) {
						actionType = (int)MahjongHelper.PlayerActionType.AN_GANG;
					}
				} else if(mahjongGangs.Count > 1) {
					selfPlayerRoomState = PlayerRoomState.SelectGang;
					DoPlayerGang(mahjongGangs);
				}
			}
			if(type == (int)MahjongHelper.MahjongActionType.LIANG) {
				selfPlayerRoomState = PlayerRoomState.SelectLiang;
				DoPlayerLiang();
			}
		}
		
		if (selfPlayerRoomState == PlayerRoomState.SelectPlunder) {
			bool isPlunder = (actionType == (int)MahjongHelper.PlayerActionType.PASS) ? false : true;
			SendPlayerAskPlunder(isPlunder);
		} else if (actionType == (int)MahjongHelper.PlayerActionType.PASS || md.Count > 0) {
			SendPlayerSendAction(actionType, md);
		}
		
		// Multi-step choices keep their state for the follow-up clicks. Every other choice returns
		// the local player to Standby.
		if (selfPlayerRoomState != PlayerRoomState.SelectGang && selfPlayerRoomState != PlayerRoomState.SelectLiang) {
			selfPlayerRoomState = PlayerRoomState.Standby;
		}
		
		gameRoomPanelController.ClosePopupPlayerActionPanel();
		if (GameManager.Instance.PlayerRootPower >= SettingManager.ROOT_POWER_SENDLOG) {
			string log = string.Format("playerselectaction [{0}] [{1}/{2}] [{3}]", roomId, gameCount, roomSettingData.GetGameCountTypeVal, type);
			GameManager.Instance.SendLog(log);
		}
	}

	// 解散房间
	private void OnOkBreakRoom () {
		MahjongHelper.Instance.DelGameDict(MahjongHelper.GAME_BEGIN_BREAK_ROOM);
		SendPlayerBreakRoom(true);
	}
	
	// 解散房间
	private void OnCanelBreakRoom () {
		MahjongHelper.Instance.DelGameDict(MahjongHelper.GAME_BEGIN_BREAK_ROOM);
		SendPlayerBreakRoom(false);
	}

	// ****** 游戏回放 ******
	private void InitReplayInfo (GameReplayInfo replayInfo) {
		roomId = replayInfo.roomId;
		InstantiateGameObject();
		gameRoomPanelController.SetRoomId(roomId);
		gameRoomState = GameRoomState.Replay;
		SetReplayPlayerInfo(replayInfo.playerInfos);
		SetRoomSettingData(replayInfo.roomInfoType, replayInfo.roomInfoGameCountType, replayInfo.roomInfoMaxFan,
			replayInfo.roomInfoGangKai, replayInfo.roomInfoLiangPai, replayInfo.roomInfoHuangZhuang, replayInfo.roomInfoAddKan, replayInfo.roomInfoAddPiao, replayInfo.roomInfoLuckyMahjong);

		gameCount = 0;
		if (MahjongHelper.Instance.GameDictContainsKey(MahjongHelper.REPLAY_GAME_COUNT_IDX)) {
			gameCount = (int)MahjongHelper.Instance.GetGameDict(MahjongHelper.REPLAY_GAME_COUNT_IDX) + 1;
		}
		gameRoomPanelController.SetGameCount(gameCount, roomSettingData.GetGameCountTypeVal);
		SetReplayPlayerPiao(replayInfo.playerInfos);
		SetReplayGameStart(replayInfo);
		gameRoomPanelController.RegisterBreakCallback(ShowGameReplayOutPanel);
		SetReplayMahjongPlayerActions(replayInfo.actionInfos);
		ShowGameRoomReplayPanel();
		replayTimeSpeed = 1.0f;
		replayIntervalTime = REPLAY_INTERVAL_TIME / replayTimeSpeed;
		replayLastPlayTime = Time.realtimeSinceStartup;
		replayIsPuase = false;
		gameReplayInfo = replayInfo;
	}
	
	/// <summary>
	/// Converts replay player records into PlayerRoomInfo objects with the ready flag false, and
	/// then uses the live seating and head-texture paths.
	/// </summary>
	private void SetReplayPlayerInfo (List<GameReplayPlayerInfo> playerInfos) {
		List<PlayerRoomInfo> pris = new List<PlayerRoomInfo>();
		for (int i = 0; i < playerInfos.Count; i++) {
			PlayerRoomInfo pri = new PlayerRoomInfo();
			pri.SetInfo(playerInfos[i].playerId, playerInfos[i].nickName, playerInfos[i].headUrl, playerInfos[i].sex, false);
			pris.Add(pri);
		}
		SetPlayerInfo(pris);
		SetPlayerHeadTex(pris);
	}

	/// <summary>
	/// Writes all room options at once and pushes them to the panel, so the panel must already
	/// exist.
	/// </summary>
	private void SetRoomSettingData (int type, int gameCountType, int maxFan, int gangKai, int liangPai, int huangZhuang, int addKan, int addPiao, int luckyMahjong) {
		roomSettingData.type 		= type;
		roomSettingData.gameCountType = gameCountType;
		roomSettingData.maxFan 		= maxFan;
		roomSettingData.gangKai 	= gangKai;
		roomSettingData.liangPai 	= liangPai;
		roomSettingData.huangZhuang = huangZhuang;
		roomSettingData.addKan 		= addKan;
		roomSettingData.addPiao 		= addPiao;
		roomSettingData.luckyMahjong		= luckyMahjong;
		gameRoomPanelController.SetGameRoomInfo(roomSettingData);
	}
			
	/// <summary>
	/// Piao points are set by seat index, so this must run after SetReplayPlayerInfo has seated the
	/// players.
	/// </summary>
	private void SetReplayPlayerPiao (List<GameReplayPlayerInfo> playerInfos) {
		for (int i = 0; i < playerInfos.Count; i++) {
			int idx = FindPlayerIdx(playerInfos[i].playerId);
			gameRoomPanelController.SetPiaoPoint(idx, playerInfos[i].piao);
		}
	}

	// ****** 数据函数 ******
	
	private void SetReplayGameStart (GameReplayInfo replayInfo) {
		bankerId = replayInfo.bankerId;
		
		gameRoomPanelController.ClearAlikeIPHint();
		gameRoomPanelController.ClearGameSelectPiaoHintPanel();
		
		// init mahjong data
		mahjongAmount = MahjongHelper.MAHJONG_AMOUNT;
		for (int i = 0; i < PLAYER_COUNT; i++) {
            if (i >= (playerMahjongInfos.Count))
            {
				PlayerMahjongInfo playerMahjongInfo = new PlayerMahjongInfo();
				playerMahjongInfo.Init();
				playerMahjongInfos.Add(playerMahjongInfo);
            }
            else
            {
				playerMahjongInfos[i].GetMD.Clear();
				playerMahjongInfos[i].GetPutMD.Clear();
				playerMahjongInfos[i].GetOutMD.Clear();
				playerMahjongInfos[i].ClearLiangData();
            }
		}
		for (int i = 0; i < replayInfo.playerInfos.Count; i++) {
			int findPlayerIdx = FindPlayerIdx(replayInfo.playerInfos[i].playerId);
			List<int> mahjongVals = replayInfo.playerInfos[i].mahjongVals;
			mahjongAmount -= mahjongVals.Count;
			ResetPlayerMahjongData(findPlayerIdx, mahjongVals);
		}
		gameRoomPanelController.SetMahjongAmount(mahjongAmount);
		gameRoomPanelController.OnEnableTimerPanle(false);
		gameRoomPanelController.OnEnableReadyBtn(false);
		gameRoomPanelController.OnEnableMahjongAmountText (true);
		
		DelMahjoingPanel();
		
		getMahjong = null;
		outMahjong = null;
		
		// 庄
		gameRoomPanelController.SetBankerInfo(FindPlayerIdx(bankerId));
		
		// 手牌
		for (int i = 0; i < PLAYER_COUNT; i++) {
			if (i == SEAT_SELF){
				gameRoomPanelController.SetStandMahjongPanelConfig(i);
				gameRoomPanelController.SetStandMahjongPanelGetConfig(i);
			}else{
				gameRoomPanelController.SetDownMahjongPanelConfig(i, MahjongHelper.StateType.DONW);
				gameRoomPanelController.SetDownMahjongPanelGetConfig(i, MahjongHelper.StateType.DONW);
			}
			gameRoomPanelController.ResetMahjongItems(i, playerMahjongInfos[i].GetMD);
		}
	}

	/// <summary>
	/// Single dispatcher for live and replay actions. A discard arms the wait hint for 3 seconds
	/// later. Every other handled action hides it, because someone has acted. Action types not
	/// listed are ignored.
	/// </summary>
	private void MahjongPlayerAction (MahjongPlayerActionInfo actionInfo) {
		switch((MahjongHelper.PlayerActionType)actionInfo.actionType) {
		case MahjongHelper.PlayerActionType.OUT:	// out
			OutMahjongItem(actionInfo.actionPlayerId, actionInfo.actionMahjongVals[0]);
			waitPlayerActionTime = Time.realtimeSinceStartup + 3.0f;
			break;
		case MahjongHelper.PlayerActionType.CHI:	// chi
		case MahjongHelper.PlayerActionType.PENG:	// PENG
		case MahjongHelper.PlayerActionType.MING_GAMG:	// MING_GAMG
		case MahjongHelper.PlayerActionType.AN_GANG:	// AN_GANG
			PutMahjongItem(actionInfo.actionPlayerId, actionInfo.actionType, actionInfo.actionMahjongVals);
			HideWaitPlayerAction();
			break;
		case MahjongHelper.PlayerActionType.HU:	// hu
			HuMahjongItem(actionInfo.actionPlayerId, actionInfo.actionMahjongVals[0]);
			HideWaitPlayerAction();
			break;
		case MahjongHelper.PlayerActionType.LIANG:	// liang
			LiangMahjongItem(actionInfo.actionPlayerId, actionInfo.actionMahjongVals, actionInfo.actionHuVals);
			HideWaitPlayerAction();
			break;
			
		case MahjongHelper.PlayerActionType.GET:
			GetMahjongItem(actionInfo.actionPlayerId, actionInfo.actionMahjongVals[0]);
			HideWaitPlayerAction();
			break;
		}
	}

	/// <summary>
	/// Flattens replay records into the live action shape. LIANG records carry their revealed list
	/// and winning values, and all other records carry one tile value.
	/// </summary>
	private void SetReplayMahjongPlayerActions (List<GameReplayActionInfo> actionInfos) {
		replayPlayerActions = new List<MahjongPlayerActionInfo>();
		for ( int i = 0; i < actionInfos.Count; i++ ) {
			MahjongPlayerActionInfo actionInfo = new MahjongPlayerActionInfo();
			actionInfo.actionPlayerId = actionInfos[i].playerId;
			actionInfo.actionType = actionInfos[i].actionType;
			actionInfo.actionMahjongVals = new List<int>();
			if (actionInfo.actionType == (int)MahjongHelper.PlayerActionType.LIANG) {
				actionInfo.actionMahjongVals.AddRange(actionInfos[i].liangMahjongVals);
				actionInfo.actionHuVals = actionInfos[i].huMahjongVals;
			}else{
				actionInfo.actionMahjongVals.Add(actionInfos[i].mahjongVal);
			}
			replayPlayerActions.Add(actionInfo);
		}
	}

	/// <summary>
	/// Final replay step. Each seat's hand is rebuilt from its current values, sorted and laid
	/// down, and the winning tile is appended to the winner's hand. The same settlement panels as
	/// GameEnd are used, with the recorded time. The replay controls are then removed.
	/// </summary>
	private void SetReplayGameEnd () {
		List<GameReplayResultInfo> resultInfos = gameReplayInfo.resultInfos;
		gameRoomPanelController.OnEnableMahjongAmountText (false);
		
		List<GameSettleAccountsData> settleAccountsDatas = new List<GameSettleAccountsData>();
		for ( int i = 0; i < resultInfos.Count; i++ ) {
			GameReplayResultInfo data = resultInfos[i];
			int findPlayerIdx = FindPlayerIdx(data.playerId);
			List<int> mahjongVals = MahjongHelper.MahjongDataArrayToMahjongDataValArray(playerMahjongInfos[findPlayerIdx].GetMD);
			ResetPlayerMahjongData(findPlayerIdx, mahjongVals);
			gameRoomPanelController.SetDownMahjongPanelConfig(findPlayerIdx, MahjongHelper.StateType.DONW);
			gameRoomPanelController.SetDownMahjongPanelGetConfig(findPlayerIdx, MahjongHelper.StateType.DONW);
			gameRoomPanelController.ResetMahjongPanelItemConfig(findPlayerIdx);
			gameRoomPanelController.ResetMahjongItems(findPlayerIdx, playerMahjongInfos[findPlayerIdx].GetMD);
			gameRoomPanelController.SetPlayerEndLanguage(findPlayerIdx, data.resultType);
			GameSettleAccountsData gsad = new GameSettleAccountsData();

			if (huMahjong != null && findPlayerIdx == huMahjong.playerIdx) {
				playerMahjongInfos[huMahjong.playerIdx].GetMD.Add(huMahjong);
			}
			gsad.putMahjongs = MahjongHelper.MahjongPutDataToMahjongData(playerMahjongInfos[findPlayerIdx].GetPutMD);
			gsad.handMahjongs = playerMahjongInfos[findPlayerIdx].GetMD;
			gsad.playerInfo = playerInfos[findPlayerIdx];
			gsad.data = data.ToGameSettleAccountsMahjongData();
			settleAccountsDatas.Add(gsad);

			gameRoomPanelController.ClearPlayerHuHint(findPlayerIdx);
			gameRoomPanelController.SetPiaoPoint(findPlayerIdx, 0);
		}

		if (roomSettingData.type == RoomSettingData.MAI_MA && gameReplayInfo.luckyMahjongVal > 0) {
			ShowGameLuckyMahjongPanle(gameReplayInfo.luckyMahjongVal, gameReplayInfo.time, gameCount, settleAccountsDatas);
		} else {
			ShowGameSettleAccountPanel(gameReplayInfo.time, gameCount, settleAccountsDatas);
		}
		HideWaitPlayerAction();
		HideGameRoomReplayPanel();
	}

	// ****** 界面函数 ******

	private void SetSelfDianPao () {
		List<MahjongData> mds = new List<MahjongData>();
		if (!playerMahjongInfos[0].isLiangPai) {
			for ( int i = 1; i < playerMahjongInfos.Count; i++ ) {
				if (playerMahjongInfos[i].isLiangPai) {
					mds.AddRange(playerMahjongInfos[i].GetLiangHuMD);
				}
			}
		}
		gameRoomPanelController.SetSelfMahjongDianPao( MahjongHelper.IndependentMahjong2Datas(mds) );
	}

	/// <summary>
	/// Clears the table and the per-round tile references, sets the banker marker, and draws all
	/// three seats standing from their current data.
	/// </summary>
	private void InitMahjoingPanel () {
		DelMahjoingPanel();
		getMahjong = null;
		outMahjong = null;
		huMahjong = null;
		gameRoomPanelController.SetBankerInfo(FindPlayerIdx(bankerId));
		for ( int i = 0; i < PLAYER_COUNT; i++ ) {
			gameRoomPanelController.SetStandMahjongPanelConfig(i);
			gameRoomPanelController.SetStandMahjongPanelGetConfig(i);
			gameRoomPanelController.ResetMahjongItems(i, playerMahjongInfos[i].GetMD);
		}
	}
	
	private void DelMahjoingPanel () {
		gameRoomPanelController.ClearMahjongPanelItems();
	}

	/// <summary>
	/// Linear search by player id that returns the first matching seat, or -1 when no seat matches.
	/// </summary>
	private int FindPlayerIdx (int playerId) {
		int rtnVal = -1;
		for (int i = 0; i < playerInfos.Count; i++) {
			if (playerInfos[i].PlayID == playerId) {
				rtnVal = i;
				break;
			}
		}
		return rtnVal;
	}

	private bool IsMainPlayerByIdx (int idx) {
		return (idx == SEAT_SELF) ? true : false;
	}

	private bool IsMainPlayerById (int id) {
		int idx = FindPlayerIdx(id);
		return IsMainPlayerByIdx(idx);
	}

	/// <summary>
	/// Removes only the first tile that has the value and is in state NONE. If no tile matches,
	/// nothing changes.
	/// </summary>
	private void RemovePlayerMahjongData (int idx, int mahjongVal) {
		List<MahjongData> datas = playerMahjongInfos[idx].GetMD;
		for ( int i = 0; i < datas.Count; i++ ) {
			if (datas[i].DataVal == mahjongVal && datas[i].State == MahjongData.MahjongItmeState.NONE) {
				datas.RemoveAt(i);
				break;
			}
		}
	}

	// ---- play animation ----
	private void ShowGameLuckyMahjongPanle (int mahjongVal, int time, int gameCount, List<GameSettleAccountsData> datas) {
		GameRoomLuckyMahjongPanelController l = InstantiateGameRoomLuckyMahjongPanel();
		l.Init();
		l.SetMahjongItem(mahjongVal);

		GameSettleAccountsPanelController g = InstantiateGameSettleAccountPanel();
		g.Init();
		g.SetInfo(time, gameCount, datas);
		g.RegisterPopupEndCallback(AfterGameSettleAccountEnd);
		g.RegisterPopupCloseCallback (AfterGameSettleAccountClose);
		g.SetPopupDelayTime(0.0f);
		l.RegisterCloseCallback(g.Play);
		l.Play();
	}

	/// <summary>
	/// Settlement panel without a lucky tile. Its end callback re-enables ready or out, and its
	/// close callback reveals the end result and refreshes the scores.
	/// </summary>
	private void ShowGameSettleAccountPanel (int time, int gameCount, List<GameSettleAccountsData> datas) {
		GameSettleAccountsPanelController g = InstantiateGameSettleAccountPanel();
		g.Init();
		g.SetInfo(time, gameCount, datas);
		g.RegisterPopupEndCallback(AfterGameSettleAccountEnd);
		g.RegisterPopupCloseCallback (AfterGameSettleAccountClose);
		g.Play();
	}

	// 玩家选飘
	private void ShowPopupPlayerPiaoPanel () {
		PopupPlayerPiaoPanelController playerSelectPiao = InstantiatePlayerPiaoPanel();
		playerSelectPiao.Init();
		playerSelectPiao.RegisterSelectCallback(SendPlayherSelectPiao);
		MahjongHelper.Instance.SetGameDict(MahjongHelper.PLAYER_SELECT_PIAO, playerSelectPiao);
	}

	/// <summary>
	/// The result panel starts inactive when curGameCount is not below maxGameCount, and
	/// AfterGameSettleAccountClose activates it later. It stays stored under GAME_END_RESULT until
	/// then, which also keeps ReciveGameOver from enabling the out button.
	/// </summary>
	private void ShowGameEndResultPanel (List<GameEndResultPlayerInfo> infos, int curGameCount, int maxGameCount, int needRoomCardCount) {
		GameEndResultPanelController result = InstantiateGameEndResultPanel();
		result.gameObject.SetActive(curGameCount < maxGameCount);
		result.Init();
		result.SetInfo(infos, curGameCount, maxGameCount, needRoomCardCount, roomId);
		result.RegisterGoOnCallback(SendAskRestartGame);
		result.RegisterEstimateCallabck(SendPlayerEstimate);
		result.RegisterShareFriendCallback(OnShareFriend);
		result.RegisterShareMomentsCallback(OnShareMoments);
		MahjongHelper.Instance.SetGameDict(MahjongHelper.GAME_END_RESULT, result);
	}

	/// <summary>
	/// Only the OK button has a callback, which sends the break request. Cancel just closes the
	/// popup.
	/// </summary>
	private void ShowGameBreakPanel () {
		PopupManager.PopupMessagePanelWith_OK_Canel ("解散房间", "是否同意发起解散房间？", SendPlayerBeginBreakRoom);
	}

	private void ShowGameReplayOutPanel () {
		PopupManager.PopupMessagePanelWith_OK_Canel("回到大厅", "是否同意结束回放，回到大厅？", BackToLobby);
	}
	
	/// <summary>
	/// Compares every pair of present players. The first pair with equal IP strings shows the
	/// warning once and stops, and nothing is shown outside the Init phase.
	/// </summary>
	private void ShowAlikeIpHint () {
		if (gameRoomState != GameRoomState.Init) {
			return;
		}
		
		for (int i = 0; i < playerInfos.Count; i++) {
			for (int j = 0; j < playerInfos.Count; j++) {
				if (i != j && playerInfos[i].IsPlayerIn && playerInfos[j].IsPlayerIn && playerInfos[i].PlayerIP.Equals(playerInfos[j].PlayerIP)) {
					gameRoomPanelController.SetAlikeIPHint();
					return;
				}
			}
		}
	}

	/// <summary>
	/// The panel creates the hint. The check in Update relies on GAME_WAIT_PLAYER_ACTION to know
	/// whether one is already shown.
	/// </summary>
	private void ShowWaitPlayerAction () {
		gameRoomPanelController.SetWaitPlayerAction();
	}

	/// <summary>
	/// The replay panel's buttons call SetReplayPlayOrPuase and SetReplaySpeed, which UpdateReplay
	/// reads each frame.
	/// </summary>
	private void ShowGameRoomReplayPanel () {
		gameRoomReplayPanelController = InstantiateGameRoomReplayPanel();
		gameRoomReplayPanelController.Init();
		gameRoomReplayPanelController.RegisterPlayOrPuaseCallback(SetReplayPlayOrPuase);
		gameRoomReplayPanelController.RegisterPlaySpeedCallback(SetReplaySpeed);
	}

	/// <summary>
	/// Deletes a shown hint and always disarms the deadline, so the hint can only come back after
	/// the next discard re-arms it.
	/// </summary>
	private void HideWaitPlayerAction () {
		if (MahjongHelper.Instance.GameDictContainsKey(MahjongHelper.GAME_WAIT_PLAYER_ACTION)) {
			PopupTextHintPanelController textHint = (PopupTextHintPanelController)MahjongHelper.Instance.GetAndDelGameDict(MahjongHelper.GAME_WAIT_PLAYER_ACTION);
			if (textHint != null) {
				textHint.Del();
			}
		}
		waitPlayerActionTime = 0.0f;
	}

	private void HideGameRoomReplayPanel () {
		if (gameRoomReplayPanelController != null) {
			gameRoomReplayPanelController.Del();
		}
	}

	/// <summary>
	/// After a round's settlement animation, the out button is offered when the whole game is over
	/// and the ready button otherwise.
	/// </summary>
	private void AfterGameSettleAccountEnd () {
		if (gameRoomState == GameRoomState.GameOver) {
			gameRoomPanelController.OnEnableOutBtn(true);
		} else {
			gameRoomPanelController.OnEnableReadyBtn(true);
		}
	}
	
	/// <summary>
	/// Reveals the end-result panel waiting in the dictionary, if any, and then pushes each seat's
	/// stored point total to the panel.
	/// </summary>
	private void AfterGameSettleAccountClose () {
		// 是否有结果界面
		if (MahjongHelper.Instance.GameDictContainsKey(MahjongHelper.GAME_END_RESULT)) {
			GameEndResultPanelController result = (GameEndResultPanelController)MahjongHelper.Instance.GetAndDelGameDict(MahjongHelper.GAME_END_RESULT);
			if (result != null) {
				result.gameObject.SetActive (true);
			}
		}
		for ( int i = 0; i < playerInfos.Count; i++ ) {
			gameRoomPanelController.SetPlayerPoint(i, playerInfos[i].point);
		}
	}

	// ---- instantiate gameobject ----
	private GameSettleAccountsPanelController InstantiateGameSettleAccountPanel () {
		// Every popup panel is parented under the room panel, so destroying the room panel in
		// DelPanel also removes them.
		GameObject go = ResourceManager.Instantiate("prefabs/game", "GameSettleAccountsPanel");
		go.transform.SetParent(gameRoomPanelController.transform, false);
		return go.GetComponent<GameSettleAccountsPanelController>();
	}

	private GameEndResultPanelController InstantiateGameEndResultPanel () {
		GameObject go = ResourceManager.Instantiate("prefabs/game", "GameEndResultPanel");
		go.transform.SetParent(gameRoomPanelController.transform, false);
		return go.GetComponent<GameEndResultPanelController>();
	}

	private PopupPlayerPiaoPanelController InstantiatePlayerPiaoPanel () {
		GameObject go = ResourceManager.Instantiate("prefabs/game", "PopupPlayerPiaoPanel");
		go.transform.SetParent(gameRoomPanelController.transform, false);
		return go.GetComponent<PopupPlayerPiaoPanelController>();
	}

	private GameRoomLuckyMahjongPanelController InstantiateGameRoomLuckyMahjongPanel () {
		GameObject go = ResourceManager.Instantiate("prefabs/game", "GameRoomLuckyMahjongPanel");
		go.transform.SetParent(gameRoomPanelController.transform, false);
		return go.GetComponent<GameRoomLuckyMahjongPanelController>();
	}

	private GameRoomReplayPanelController InstantiateGameRoomReplayPanel () {
		GameObject go = ResourceManager.Instantiate("prefabs/game", "GameRoomReplayPanel");
		go.transform.SetParent(gameRoomPanelController.transform, false);
		return go.GetComponent<GameRoomReplayPanelController>();
	}

	// ---- ---- ---- ---- 

	private MahjongData GetPlayerLastOutMD (int idx) {
		return playerMahjongInfos[idx].GetLastOutMD();
	}

	/// <summary>
	/// Order matters: the lobby is entered, the room torn down, and only then is the one-shot
	/// OnApplicationBack callback run and cleared.
	/// </summary>
	private void BackToLobby () {
		GameManager.Instance.GoToLobby();
		DelPanel();

		if (OnApplicationBack != null) {
			OnApplicationBack();
			OnApplicationBack = null;
		}
	}
	
	/// <summary>
	/// Collects the hand positions of every candidate gang value, plus 14 when the drawn tile
	/// matches, and makes only those tiles clickable. The popup's confirm runs DoPlayerGangEnd.
	/// </summary>
	private void DoPlayerGang (List<int> mahjongGangs) {
		List<int> vals = new List<int>();
		for ( int i = 0; i < mahjongGangs.Count; i++ ) {
			vals.AddRange(MahjongHelper.GetMahjongIdxsByDataVal(playerMahjongInfos[playerIdx].GetMD, mahjongGangs[i]));
			if (getMahjong != null && getMahjong.DataVal == mahjongGangs[i]) {
				vals.Add(14);
			}			
		}
		gameRoomPanelController.PopupLiangSelectActionPanel ("请选择你要杠的牌", DoPlayerGangEnd);
		gameRoomPanelController.SetMahjongItemsInteractableByIdx (playerIdx, vals);
	}
	
	/// <summary>
	/// Does nothing until OnSelectMahjong has stored a chosen value. The choice is MING_GAMG when
	/// the value is in the ba-gang list and AN_GANG otherwise, and both candidate lists are removed
	/// before sending.
	/// </summary>
	private void DoPlayerGangEnd () {
		if (MahjongHelper.Instance.GameDictContainsKey(MahjongHelper.PLAYER_SELECT_MAHJONG_GANG)) {
			gameRoomPanelController.ClosePopupLiangSelectActionPanel();
			int gangVal = (int)MahjongHelper.Instance.GetAndDelGameDict(MahjongHelper.PLAYER_SELECT_MAHJONG_GANG);
			MahjongHelper.PlayerActionType actionType = MahjongHelper.PlayerActionType.AN_GANG;
			object mahjongGangs = MahjongHelper.Instance.GetAndDelGameDict(MahjongHelper.PLAYER_MAHJONG_GANG);
			if (mahjongGangs != null) {
				List<int> datas = (List<int>)mahjongGangs;
				for ( int i = 0; i < datas.Count; i++ ) {
					if (datas[i] == gangVal) {
						actionType = MahjongHelper.PlayerActionType.MING_GAMG;
						break;
					}
				}
			}
			gameRoomPanelController.ClearMahjongItemsInteractable(0);
			MahjongHelper.Instance.DelGameDict(MahjongHelper.PLAYER_MAHJONG_AN_GANGS);

			List<MahjongData> mds = new List<MahjongData>();
			mds.Add(MahjongDB.Instance.Get(gangVal));
			SendPlayerSendAction((int)actionType, mds);
		}
	}
	
	/// <summary>
	/// First step of a liang. If there are kou candidates, the player marks them first with every
	/// mark reset to NONE. Otherwise the step goes straight to choosing the winning discard among
	/// the ting tiles.
	/// </summary>
	private void DoPlayerLiang () {
		MahjongLiangData data = (MahjongLiangData)MahjongHelper.Instance.GetGameDict(MahjongHelper.PLAYER_MAHJONG_LIANG);
		List<int> kouVals = MahjongHelper.IndependentMahjong2DataVals(data.Kou);
		if ( kouVals.Count > 0 ) {
			gameRoomPanelController.PopupLiangSelectActionPanel("请选择你要叩的牌", DoPlayerLiangKouEnd);
			gameRoomPanelController.SetSelfPlayerLiangKouAction (kouVals);
			data.SetAllKouState (MahjongData.MahjongItmeState.NONE);
		} else {
			gameRoomPanelController.PopupLiangSelectActionPanel("请选择胡口", null);
			List<int> tingVals = MahjongHelper.IndependentMahjong2DataVals(data.GetTingArray());
			gameRoomPanelController.SetSelfPlayerLiangTingAction (tingVals);
		}
	}

	/// <summary>
	/// After each kou toggle, recomputes which candidates may still be marked (those
	/// CheckLiangCannotKouMahjong does not exclude), and re-applies labels to the ones already
	/// marked.
	/// </summary>
	private void DoPlayerLiangSelectKou () {
		MahjongLiangData data = (MahjongLiangData)MahjongHelper.Instance.GetGameDict(MahjongHelper.PLAYER_MAHJONG_LIANG);
		List<MahjongData> kouDatas = new List<MahjongData>(data.Kou);
		List<MahjongData> markedKouDatas = new List<MahjongData>(data.GetKouByState(MahjongData.MahjongItmeState.KOU));
		List<MahjongData> cannotKouDatas = mahjongRule.CheckLiangCannotKouMahjong(data, playerMahjongInfos[0].GetMD, getMahjong);

		MahjongHelper.RemoveMahjongs(kouDatas, cannotKouDatas);
		gameRoomPanelController.SetSelfPlayerLiangKouAction( MahjongHelper.MahjongDataArrayToMahjongDataValArray(kouDatas) );
		for (int i = 0; i < markedKouDatas.Count; i++) {
			gameRoomPanelController.SetSelfMahjongLabel(markedKouDatas[i].DataVal, MahjongItemController.MahjongItmeLabel.LABEL_KOU);
		}
	}

	/// <summary>
	/// Confirms the kou marks. ResetKou runs on the liang data first, and then every tile matching
	/// a kou value is taken from the hand plus the drawn tile. Ting options are recomputed from the
	/// rest, and the player then picks the winning discard in OnPutOutMahjong.
	/// </summary>
	private void DoPlayerLiangKouEnd () {
		gameRoomPanelController.ClosePopupLiangSelectActionPanel();
		gameRoomPanelController.PopupLiangSelectActionPanel("请选择胡口", null);
		MahjongLiangData data = (MahjongLiangData)MahjongHelper.Instance.GetGameDict(MahjongHelper.PLAYER_MAHJONG_LIANG);
		data.ResetKou();
		List<MahjongData> kouDatas = data.Kou;
		List<MahjongData> mds = new List<MahjongData>();
		mds.AddRange(playerMahjongInfos[0].GetMD);
		if (getMahjong != null) {
			mds.Add(getMahjong);
		}
		mds.Sort(MahjongData.Sort);
		for (int i = 0; i < kouDatas.Count; i++) {
			MahjongHelper.RemoveAllAlikeMahjong(mds, kouDatas[i].DataVal);
		}
		data.ClearTingArray();
		mahjongRule.CalcLiangTingMahjong(data, mds);
		List<int> tingVals = MahjongHelper.IndependentMahjong2DataVals(data.GetTingArray());
		gameRoomPanelController.SetSelfPlayerLiangTingAction (tingVals);
	}

	// ---- 玩家头像 ----
	private void DoDownloadPlayerHead (int playerId) {
		for ( int i = 0; i < playerInfos.Count; i++ ) {
			if (playerInfos[i].PlayID == playerId) {
				if (!string.IsNullOrEmpty(playerInfos[i].HeadImgURL)) {
					gameRoomPanelController.StartCoroutine(DownloadPlayerHead(playerInfos[i].HeadImgURL, playerId));
				}
				break;
			}
		}
	}

	/// <summary>
	/// On success the texture replaces the null entry for that player. On error the entry is left
	/// unchanged.
	/// </summary>
	IEnumerator DownloadPlayerHead(string url, int playerId) {
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error)) {
			playerHeadTexs[playerId] = www.texture;
		}
	}

	/// <summary>
	/// Returns null both for unknown players and for players whose head has not finished
	/// downloading.
	/// </summary>
	public Texture2D GetPlayerHeadTex (int playerId) {
		if (playerHeadTexs.ContainsKey(playerId)) {
			return playerHeadTexs[playerId];
		}
		return null;
	}

	// ****** 第三方函数 ******

	private void OnShareFriend () {
		OnShareCaptureScreenshot();
		OnShareCallback = BaseSDK.Instance.ShareContentImageWXFriend;
	}

	private void OnShareMoments () {
		OnShareCaptureScreenshot();
		OnShareCallback = BaseSDK.Instance.ShareContentImageWXMoments;
	}

	/// <summary>
	/// The old file is deleted first, so the existence check in Update waits for this capture
	/// rather than an earlier one.
	/// </summary>
	private void OnShareCaptureScreenshot () {
		string filePath = Application.persistentDataPath + "/Share.png";
		if (System.IO.File.Exists(filePath)) {
			System.IO.File.Delete(filePath);
		}
		Application.CaptureScreenshot("Share.png");
	}

	/// <summary>
	/// Shares a text invite with the room id and the full settings description.
	/// </summary>
	private void OnInvitation () {
		string title = string.Format("我创建了房间ID:{0},在乐豆卡五星等你来战", roomId);
		string des = string.Format("房间号：{0}，{1}", roomId, roomSettingData.GetAllDesc());
		BaseSDK.Instance.ShareContentTextImageWXFriend(title, des);
	}

	// ****** 回放函数 *******

	// 开始/暂停
	private void SetReplayPlayOrPuase () {
		replayIsPuase = !replayIsPuase;
	}

	// 回放速度
	private void SetReplaySpeed (int val) {
		replayTimeSpeed = val;
	}
}
