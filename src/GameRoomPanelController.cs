/*
 * Drives the game room's main view by forwarding room events to per-seat sub-controllers that
 * share one seat index across the info, tile, desk, end-result and hu hint arrays; every Self
 * method and both tile callbacks use seat 0. Init must run first. It hides the timer, wires the
 * buttons, pairs each tile panel with the desk panel of the same index, and creates the hu hint
 * dictionary. Button handlers invoke callbacks only when one is registered. Popups are created on
 * demand; their Clear or Close methods destroy them and drop the reference so the next request
 * builds a fresh one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// 游戏房间Panel控制器
/// </summary>
public class GameRoomPanelController : MonoBehaviour {
	
	public PlayerRoomInfoPanelController[] playerInfoControllers;
	
	/// <summary>
	/// Must hold at least as many entries as mahjongPanelControllers, since InitMahjoingPanel pairs
	/// them by the same index.
	/// </summary>
	public PutMahjongPanelController[] putMahjongPanelControllers;

	[SerializeField]
	private MahjongPanelController[] mahjongPanelControllers;

	/// <summary>
	/// ClearPlayerReadyState indexes this with playerInfoControllers' length, so it needs at least
	/// that many images.
	/// </summary>
	[SerializeField]
	private Image[] playerEndLanguages;
	[SerializeField]
	private Transform[] playerHuHint;

	[SerializeField]
	private GameRoomTimerPanelController timerController;
	[SerializeField]
	private Button settingsBtn;
	[SerializeField]
	private Button chatBtn;
	[SerializeField]
	private Button helpBtn;
	[SerializeField]
	private Button breakBtn;
	[SerializeField]
	private Button readyBtn;
	[SerializeField]
	private Button goOnBtn;
	[SerializeField]
	private Button outBtn;
	[SerializeField]
	private Button invitationBtn;
	[SerializeField]
	private Text roomText;
	[SerializeField]
	private Text goOnText;
	[SerializeField]
	private Text mahjongAmountText;
	[SerializeField]
	private Text roomInfoDesc;
	[SerializeField]
	private Text gameCountDesc;
	[SerializeField]
	private Transform hintTF;
	
	private UnityAction onReadyCallback;
	private UnityAction onBreakCallback;
	private UnityAction onOutCallback;
	private UnityAction onInvitationCallback;
	
	private Object playerInfoPrefab;
	
	private PopupPlayerActionPanelController popupPlayerActionPanelController;
	private PopupTextHintPanelController alikeIpHintPanel; // 相同IP段的玩家签push
	private PopupTextHintPanelController gameStartReadyHintPanel; // 等待玩家准备提示
	private PopupTextHintPanelController gameSelectPiaoHintPanel; // 等待玩家选择漂分
	private PopupLiangSelectActionPanelController popupLiangSelectActionPanleController; // 亮牌选择面板
	private GameRoomReplayPanelController gameRoomReplayPanelController;
	
	/// <summary>
	/// Holds at most one hu hint panel per seat, keyed by seat index.
	/// </summary>
	private Dictionary<int, GameHuHintPanelController> gameRoomPlayerHuHintPanels;
	
	void Awake() {
		
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Needs the serialized arrays filled in. Until it runs the hu hint dictionary is null, so
	/// SetPlayerHuHint or ClearPlayerHuHint called earlier throws.
	/// </summary>
	public void Init() {
		
		InitPlayerInfoPanle();
		InitMahjoingPanel();
	
		settingsBtn.onClick.AddListener(OnSettingsClick);
		chatBtn.onClick.AddListener(OnChatClick);
		helpBtn.onClick.AddListener(OnHelpClick);
		breakBtn.onClick.AddListener(OnBreakClick);
		readyBtn.onClick.AddListener(OnReadyClick);
		outBtn.onClick.AddListener(OnOutClick);
		invitationBtn.onClick.AddListener(OnInvitationClick);
		
		// The timer stays hidden until OnEnableTimerPanle(true) shows it.
		timerController.gameObject.SetActive(false);
		timerController.Init();
		
		gameRoomPlayerHuHintPanels = new Dictionary<int, GameHuHintPanelController>();
	}
	
	public void RegisterReadyCallback(UnityAction ua) {
		onReadyCallback = ua;
	}
	public void RegisterBreakCallback(UnityAction ua) {
		onBreakCallback = ua;
	}
	public void RegisterOutCallback(UnityAction ua) {
		onOutCallback = ua;
	}
	public void RegisterInvitationCallback(UnityAction ua) {
		onInvitationCallback = ua;
	}
	/// <summary>
	/// Only the seat 0 tile panel takes player input, so both tile callbacks are attached there.
	/// </summary>
	public void RegisterPutOutMahjong(UnityAction<int> ua) {
		mahjongPanelControllers[0].RegisterPutOutMahjong(ua);
	}
	public void RegisterSelectMahjong(UnityAction<int> ua) {
		mahjongPanelControllers[0].RegisterSelectItem(ua);
	}
	
	public void SetStandMahjongPanelConfig(int idx) {
		
		mahjongPanelControllers[idx].SetConfig(mahjongPanelControllers[idx].mahjongStandConfig);
	}
	public void SetDownMahjongPanelConfig(int idx) {
		
		mahjongPanelControllers[idx].SetConfig(mahjongPanelControllers[idx].mahjongDownConfig);
	}
	/// <summary>
	/// Works on a clone so the panel's stored mahjongDownConfig keeps its own stateType for later
	/// calls.
	/// </summary>
	public void SetDownMahjongPanelConfig(int idx, MahjongHelper.StateType stateType) {
		
		var down_config = mahjongPanelControllers[idx].mahjongDownConfig.Clone();
		down_config.stateType = stateType;
		
		mahjongPanelControllers[idx].SetConfig(down_config);
	}
	public void SetStandMahjongPanelGetConfig(int idx) {
		
		mahjongPanelControllers[idx].SetGetConfig(mahjongPanelControllers[idx].mahjongStandConfig);
	}
	public void SetDownMahjongPanelGetConfig(int idx) {
		
		mahjongPanelControllers[idx].SetGetConfig(mahjongPanelControllers[idx].mahjongDownConfig);
	}
	public void SetDownMahjongPanelGetConfig(int idx, MahjongHelper.StateType stateType) {
		
		var down_config = mahjongPanelControllers[idx].mahjongDownConfig.Clone();
		down_config.stateType = stateType;
		
		mahjongPanelControllers[idx].SetGetConfig(down_config);
	}
	
	public void ResetMahjongPanelItemConfig(int idx) {
		mahjongPanelControllers[idx].ResetMahjongItemsConfig();
	}
	
	public void SetRoomId(int roomId) {
		roomText.text = "房间ID: " + roomId;
	}
	/// <summary>
	/// Seat i shows players[i] only when that entry exists and IsPlayerIn is set; otherwise the
	/// seat is emptied. For example, a two-entry list leaves seat 2 and above empty.
	/// </summary>
	public void SetPlayerInfo(List<PlayerRoomInfo> players, GameRoom.GameRoomState gameRoomState) {
		
		// The invite button hides once three or more seats are taken.
		int seatedCount = 0;
		for (int i = 0; i < playerInfoControllers.Length; ++i) {
			if (i < players.Count && players[i].IsPlayerIn) {
				playerInfoControllers[i].SetInfo(players[i].NickName, players[i].PlayID, players[i].point);
				playerInfoControllers[i].SetEstimate(players[i].Praise, players[i].Trample);
				// Ready icons change only in the Init or GameEnd state; in other states each icon
				// keeps what it showed.
				if (gameRoomState == GameRoom.GameRoomState.Init 
					|| gameRoomState == GameRoom.GameRoomState.GameEnd) {
					playerInfoControllers[i].OnEnableReadyIcon(players[i].IsReady);
				}
				// The head image is fetched by player ID; the URL only decides whether to try.
				if (!string.IsNullOrEmpty(players[i].HeadImgURL)) {
					playerInfoControllers[i].SetHeadImgByPlayerId(players[i].PlayID);
				}
				seatedCount ++;
			} else {
				playerInfoControllers[i].SetEmptyInfo();
			}
		}
		
		// Shown while fewer players are seated than GameRoom.PLAYER_COUNT, hidden once the count
		// reaches it.
		invitationBtn.gameObject.SetActive(seatedCount < GameRoom.PLAYER_COUNT);
	}
	/// <summary>
	/// Turns the banker icon on for seat idx and off for all others; an idx outside the array
	/// clears every icon.
	/// </summary>
	public void SetBankerInfo(int idx) {
		
		for (int i = 0; i < playerInfoControllers.Length; ++i) {
			playerInfoControllers[i].OnEnableBanker(idx == i);
		}
	}
	public void SetSelfMahjongAction(bool val) {
		mahjongPanelControllers[0].SetMahjongAction(val);
	}
	public void SetSelfGetMahjongAction(bool val) {
		mahjongPanelControllers[0].SetGetMahjongAction(val);
	}
	public void SetMahjongItemsInteractableByIdx(int idx, List<int> datas) {
		mahjongPanelControllers[idx].SetMahjongItemsInteractableByIdx(datas);
	}
	public void ResetMahjongItems(int idx, List<MahjongData> mds) {
		
		mahjongPanelControllers[idx].ResetMahjongItems(mds);
	}
	public void SetPlayerPointer(int idx) {
		timerController.SetPointer(idx);
	}
	public void SetPlayerCountdownClock(int val) {
		timerController.SetCountdownClock(val);
	}
	/// <summary>
	/// The first call makes the hidden counter visible; the value is wrapped in a rich-text color
	/// tag.
	/// </summary>
	public void SetMahjongAmount(int val) {
		
		if (!mahjongAmountText.gameObject.activeInHierarchy) {
			OnEnableMahjongAmountText(true);
		}
		mahjongAmountText.text = string.Format("剩余牌数：<color=blue>{0}</color>张", val);
	}
	public void SetPlayerReadyState(int idx) {
		playerInfoControllers[idx].OnEnableReadyIcon(true);
	}
	public void SetPlayerEndLanguage(int idx, int resultType) {
		
		// Both names stay empty for result types outside every group, so no image changes and no
		// sound plays.
		string spriteName = string.Empty;
		string resultName = string.Empty;
		// Each result type sets the sprite; the checks rely on the SettleConstants values in each range being
		// contiguous. A later matching group overwrites an earlier one.
		if (resultType == SettleConstants.GUN || 
		    (resultType >= SettleConstants.GANG_GUN_1 && resultType <= SettleConstants.GANG_GUN_12) ||
		    (resultType >= SettleConstants.BA_GANG_GUN_1 && resultType <= SettleConstants.BA_GANG_GUN_12)) {
			// This group leaves resultName empty, so it shows an image without a voice line.
			spriteName = "fangpao";
		}
		if (resultType == SettleConstants.SELF_FEEL ||
		    (resultType >= SettleConstants.GANG_FLOWER_1 && resultType <= SettleConstants.GANG_FLOWER_12)) {
			spriteName = "zimo";
			// Random.Range with int arguments excludes the upper bound, so this picks "zimo0" or
			// "zimo1".
			resultName = "zimo" + Random.Range(0, 2);
		}
		if (resultType == SettleConstants.CATCH_GUN || 
		    (resultType >= SettleConstants.CATCH_GANG_GUN_1 && resultType <= SettleConstants.CATCH_GANG_GUN_12) ||
		    (resultType >= SettleConstants.CATCH_BA_GANG_1 && resultType <= SettleConstants.CATCH_BA_GANG_12)) {
			spriteName = "hu";
			resultName = MahjongHelper.GetMahjongActionAudioName((int)MahjongHelper.PlayerActionType.HU);
		}
		SetPlayerEndLanguageImage(idx, spriteName);
		
		if (!string.IsNullOrEmpty(resultName)){
			// The voice uses that seat's Sex from GameRoom.Instance.PlayerInfos, so idx must be
			// valid there too.
			AudioManager.Instance.PlayMahjongSexSFX(GameRoom.Instance.PlayerInfos[idx].Sex, resultName);
		}
	}
	public void SetPlayerEndLanguageImage(int idx, string spriteName) {
		
		// An empty name leaves the image as it was; only ClearPlayerReadyState hides it.
		if (!string.IsNullOrEmpty(spriteName)) {
			playerEndLanguages[idx].gameObject.SetActive(true);
			playerEndLanguages[idx].sprite = MahjongHelper.Instance.LanguageSpriteName(spriteName);
			playerEndLanguages[idx].SetNativeSize();
		}
	}
	public void SetPlayerOnline(int idx, bool val) {
		// The flag is inverted: online true hides the offline marker.
		playerInfoControllers[idx].OnEnableOffline(!val);
	}
	public void SetSelfPlayerLiangKouAction(List<int> kouVals) {
		
		mahjongPanelControllers[0].SetLiangKouAction(kouVals);
	}
	public void SetSelfPlayerLiangTingAction(List<int> tingVals) {
		
		mahjongPanelControllers[0].SetLiangTingAction(tingVals);
	}
	public void SetSelfSelectMahjong(int mahjongIdx) {
		
		mahjongPanelControllers[0].SelectMahjongItem(mahjongIdx);
	}
	public void SetSelfMahjongLabel(int mahjongVal, MahjongItemController.MahjongItmeLabel labelVal) {
		
		mahjongPanelControllers[0].SetMahjongItemLabel(mahjongVal, labelVal);
	}
	public void SetPlayerHuHint(int idx, List<MahjongData> mahjongDatas) {
		
		// Removing the old panel first keeps one panel per seat and prevents a duplicate-key
		// exception on the Add below.
		ClearPlayerHuHint(idx);
		
		GameObject playerHuHintPrefab = ResourceManager.Instantiate("prefabs/game", "GameHuHintPanel");
		
		RectTransform playerHuHintRt = playerHuHintPrefab.transform as RectTransform;
		bool isLast = idx == 2 ? true : false; // 右边玩家海底捞月的时候(显示的时候要修改最前显示的问题)
		if (idx == 2) { // 右边玩家
			// A pivot x of 0 puts the panel's left edge at its position and 1 puts its right edge
			// there, so seats 2 and 1 extend in opposite directions; other seats keep the prefab's
			// pivot.
			playerHuHintRt.pivot = new Vector2(0, playerHuHintRt.pivot.y);
		}
		if (idx == 1) { // 左边玩家
			playerHuHintRt.pivot = new Vector2(1f, playerHuHintRt.pivot.y);
		}
		
		// worldPositionStays false keeps the prefab's local position, so the panel sits relative
		// to the seat's anchor.
		playerHuHintRt.SetParent(playerHuHint[idx], false);
		
		GameHuHintPanelController gameHuHintPanelController = playerHuHintPrefab.GetComponent<GameHuHintPanelController>();
		gameHuHintPanelController.Init();
		gameHuHintPanelController.SetMahjongItems(mahjongDatas);
		gameHuHintPanelController.SetLanguageIconSibling(isLast);
		
		this.gameRoomPlayerHuHintPanels.Add(idx, gameHuHintPanelController);
	}
	public void SetGameRoomInfo(RoomSettingData val) {
		roomInfoDesc.text = val.GetAllDesc();
	}
	public void SetGameCount(int gameCount, int maxGameCount) {
		var desc = string.Empty;
		// Both counts zero give an empty label; for example (3, 8) gives "局数：3/8".
		if (gameCount != 0 || maxGameCount != 0) {
			desc = string.Format("局数：{0}/{1}", gameCount, maxGameCount);
		}
		gameCountDesc.text = desc;
	}
	public void SetPiaoPoint(int idx, int val) {
		playerInfoControllers[idx].SetPiao(val);
	}
	// 设置玩家分数
	public void SetPlayerPoint(int idx, int val) {
		playerInfoControllers[idx].SetPoint(val);
	}
	
	/// <summary>
	/// 设置相同IP段有人的提示
	/// </summary>
	public void SetAlikeIPHint() {
		
		// Repeated calls do nothing while a hint is shown; ClearAlikeIPHint resets this.
		if (alikeIpHintPanel != null) {
			return;
		}
		alikeIpHintPanel = PopupManager.PopupTextHintPanel(hintTF, "本房间有相同IP的玩家在进行游戏");
	}
	public void SetGameStartReadyHintPanel(string val) {
		
		var desc = string.Format("等待玩家[{0}]准备完毕开局", val);
		// One panel is reused: later calls only replace its text until ClearGameStartReadyHint
		// drops it.
		if (gameStartReadyHintPanel == null) {
			gameStartReadyHintPanel = PopupManager.PopupTextHintPanel(hintTF, desc);
		} else {
			gameStartReadyHintPanel.SetDesc(desc);
		}
	}
	public void SetGameSelectPiaoHintPanel(string val) {
		
		var desc = string.Format("等待玩家[{0}]选择漂分", val);
		if (gameSelectPiaoHintPanel == null) {
			gameSelectPiaoHintPanel = PopupManager.PopupTextHintPanel(hintTF, desc);
		} else {
			gameSelectPiaoHintPanel.SetDesc(desc);
		}
	}
	
	public void SetWaitPlayerAction() {
		
		// A new popup is made on every call and handed to MahjongHelper under
		// GAME_WAIT_PLAYER_ACTION; this class keeps no reference to it.
		var popup = PopupManager.PopupTextHintPanel(hintTF, "等待其他玩家考虑");
		MahjongHelper.Instance.SetGameDict(MahjongHelper.GAME_WAIT_PLAYER_ACTION, popup);
	}
	
	public void SetSelfSetSelectArrayMahjongAction(Dictionary<int, bool> vals) {
		mahjongPanelControllers[0].SetSelectArrayMahjongAction(vals);
	}
	
	public void SetSelfMahjongDianPao(List<MahjongData> mahjongDatas) {
		// The tile panel receives tile values, not MahjongData objects.
		var vals = MahjongHelper.MahjongDataArrayToMahjongDataValArray(mahjongDatas);
		mahjongPanelControllers[0].SetMahjongItemDianPaoLabel(vals);
	}
		
	public void HidePlayerInfo() {
		
		for (var i = 0; i < playerInfoControllers.Length; ++i) {
			playerInfoControllers[i].gameObject.SetActive(false);
		}
	}
	
	public void OnEnableTimerPanle(bool b) {
		
		// Before showing, the previous number and pointers are cleared so stale values are not
		// displayed.
		if (b) {
			timerController.spriteNumberController.OnDisableNumber();
			timerController.NotPointer();
		}
		timerController.gameObject.SetActive(b);
	}
	public void OnEnableReadyBtn(bool b) {
		
		readyBtn.gameObject.SetActive(b);
	}
	public void OnEnableGoOnBtn(bool b, int val = 0) {
		goOnBtn.gameObject.SetActive(b);
		// The label text is written even when the button is hidden; val defaults to 0.
		goOnText.text = string.Format("x{0})", val);
	}
	public void OnEnableMahjongAmountText(bool b) {
		mahjongAmountText.gameObject.SetActive(b);
	}
	public void OnEnableOutBtn(bool b) {
		outBtn.gameObject.SetActive(b);
	}
	public void OnEnableBreakBtn(bool b) {
		breakBtn.gameObject.SetActive(b);
	}
	public void ClearMahjongPanelItems() {
		// Runs all five clear steps on every seat's tile panel, resetting the whole table.
		for (var i = 0; i < mahjongPanelControllers.Length; ++i) {
			mahjongPanelControllers[i].ClearItems();
			mahjongPanelControllers[i].ClearPutItems();
			mahjongPanelControllers[i].ClearGetZoneItem();
			mahjongPanelControllers[i].ClearOutMahjongItem();
			mahjongPanelControllers[i].ClearPutInDesktopItems();
		}
	}
	public void ClearOutMahongItem(int idx) {
		mahjongPanelControllers[idx].ClearOutMahjongItem();
	}
	public void ClearGetMahjongItem(int idx) {
		mahjongPanelControllers[idx].ClearGetZoneItem();
	}
	public void ClearMahjongItemsInteractable(int idx) {
		mahjongPanelControllers[idx].ClearMahjongItemsOperation();
	}
	public void ClearPlayerReadyState() {
		
		// Also hides each seat's end-of-round result image.
		for (var i = 0; i < playerInfoControllers.Length; ++i) {
			playerInfoControllers[i].OnEnableReadyIcon(false);
			
			playerEndLanguages[i].gameObject.SetActive(false);
		}
	}
	public void ClearPlayerHuHint(int idx) {
		
		// A seat with no entry is a no-op; an entry is removed even if its panel reference is
		// null.
		if (this.gameRoomPlayerHuHintPanels.ContainsKey(idx)) {
			var gameHuHintPanelController = this.gameRoomPlayerHuHintPanels[idx];
			if (gameHuHintPanelController != null) {
				gameHuHintPanelController.Del();
			}
			this.gameRoomPlayerHuHintPanels.Remove(idx);
		}
	}
	public void ClearAlikeIPHint() {
		// The field is nulled even when no panel existed, so a later SetAlikeIPHint creates a new
		// one.
		if (alikeIpHintPanel != null) {
			alikeIpHintPanel.Del();
		}
		alikeIpHintPanel = null;
	}
	
	public void ClearGameStartReadyHint() {
		
		if (gameStartReadyHintPanel != null) {
			gameStartReadyHintPanel.Del();
		}
		gameStartReadyHintPanel = null;
	}
	public void ClearGameSelectPiaoHintPanel() {
		
		if (gameSelectPiaoHintPanel != null) {
			gameSelectPiaoHintPanel.Del();
		}
		gameSelectPiaoHintPanel = null;
	}
	
	public void AddGetMahjongItem(int idx, MahjongData md) {
		mahjongPanelControllers[idx].AddGetMahjongItem(md);
	}
	public void OutMahjongItem(int idx, MahjongData md) {
	}
	public void MoveOutMahjong(int idx, MahjongData md) {
		// The seat's previous moving tile is cleared first, then the tile is recorded on the desk
		// without an icon, then its move starts.
		mahjongPanelControllers[idx].ClearLastMoveOutMahjong();
		SetOutMahjongInDesk(idx, md, false);
		mahjongPanelControllers[idx].MoveOutMahjong(md);
	}
	public void SetOutMahjongInDesk(int idx, MahjongData md, bool enableIcon) {
		putMahjongPanelControllers[idx].AddMahjongItem(md, enableIcon);
	}
	public void DelLastPutMahjong(int idx) {
		putMahjongPanelControllers[idx].DelLastPutMahjong();
	}
	
	public void PopupPlayerActionPanel(List<int> actionTypes, MahjongData md, UnityAction<int> ua) {
		
		// The action panel is built once and reused; each call replaces its callback and content,
		// and its tiles use seat 0's down config.
		if (popupPlayerActionPanelController == null) {
			GameObject prefab = ResourceManager.Instantiate("prefabs/game", "PopupPlayerActionPanel");
			prefab.transform.SetParent(transform, false);
			
			popupPlayerActionPanelController = prefab.GetComponent<PopupPlayerActionPanelController>();
			popupPlayerActionPanelController.Init();
		}
		popupPlayerActionPanelController.RegisterClickActionCallbck(ua);
		popupPlayerActionPanelController.SetInfo(actionTypes, md, mahjongPanelControllers[0].mahjongDownConfig);
	}
	public void PopupLiangSelectActionPanel(string desc, UnityAction ok_ua) {
		
		// While a liang popup exists, further calls are ignored, including their desc and
		// callback; it is parented under seat 0's hu hint anchor.
		if (popupLiangSelectActionPanleController == null) {
			GameObject prefab = ResourceManager.Instantiate("prefabs/game", "PopupLiangSelectActionPanel");
			prefab.transform.SetParent(playerHuHint[0], false);
			
			popupLiangSelectActionPanleController = prefab.GetComponent<PopupLiangSelectActionPanelController>();
			popupLiangSelectActionPanleController.Init();
			popupLiangSelectActionPanleController.SetInfo(desc, ok_ua);
		}
	}
	public void ClosePopupPlayerActionPanel() {
		
		if (popupPlayerActionPanelController != null) {
			popupPlayerActionPanelController.Close();
		}
		// Dropping the reference makes the next PopupPlayerActionPanel build a new panel.
		popupPlayerActionPanelController = null;
	}
	public void ClosePopupLiangSelectActionPanel() {
		
		if (popupLiangSelectActionPanleController != null) {
			popupLiangSelectActionPanleController.Del();
		}
		popupLiangSelectActionPanleController = null;
	}
	public void PutMahjongItem(int idx, MahjongPutData mahjongPutData) {
		mahjongPanelControllers[idx].SetPutMahjongItem(mahjongPutData);
	}
	
	public void AddPlayerChat(int idx, string val) {
		playerInfoControllers[idx].AddPlayerChat(idx, val);
	}
	
	private void InitPlayerInfoPanle() {
		
		Clear();
	}
	private void InitMahjoingPanel() {
		for (int i = 0; i < mahjongPanelControllers.Length; ++i) {
			// Each tile panel receives its seat index, this controller and the desk panel of the
			// same index.
			mahjongPanelControllers[i].Init(i, this, putMahjongPanelControllers[i]);
			putMahjongPanelControllers[i].Init();
		}
	}
	private void Clear() {
		for (int i = 0; i < playerInfoControllers.Length; ++i) {
			playerInfoControllers[i].SetEmptyInfo();
		}
	}
		
	private void OnSettingsClick() {
		PopupManager.PopupSettingsPanel (transform);
	}
	private void OnChatClick() {
		
		// Each click instantiates a new chat panel; a chosen entry goes to
		// GameRoom.Instance.SendPlayerQuickChat.
		GameObject prefab = ResourceManager.Instantiate("prefabs/game", "GameQuickChatPanel");
		prefab.transform.SetParent(transform, false);
		
		GameQuickChatPanelController gameQuickChatPanelController = prefab.GetComponent<GameQuickChatPanelController>();
		gameQuickChatPanelController.Init();
		gameQuickChatPanelController.RegiserSelectCallbck(GameRoom.Instance.SendPlayerQuickChat);
	}
	private void OnHelpClick() {
		GameObject prefab = ResourceManager.Instantiate("prefabs/lobby", "HelpPanel");
		prefab.transform.SetParent(transform, false);
		
		var lobbyHelpPanelController = prefab.GetComponent<LobbyHelpPanelController>();
		// The help text comes from GameManager.Instance.HelpDesc.
		lobbyHelpPanelController.SetDesc(GameManager.Instance.HelpDesc);
	}
	private void OnBreakClick() {
		if (onBreakCallback != null) {
			onBreakCallback();
		}
	}
	private void OnReadyClick() {
		if (onReadyCallback != null) {
			onReadyCallback();
		}
		// The button hides after a click even when no callback is registered.
		OnEnableReadyBtn(false);
	}
	private void OnOutClick() {
		if (onOutCallback != null) {
			onOutCallback();
		}
	}
	private void OnInvitationClick() {
		if (onInvitationCallback != null) {
			onInvitationCallback();
		}
	}
}
