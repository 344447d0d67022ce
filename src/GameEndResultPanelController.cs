/*
 * Builds the end-of-match results panel. Init wires the close and share buttons, and it must run
 * before SetInfo because SetInfo adds to the item list that Init creates. SetInfo creates one
 * GameEndResultPlayerItemController row per player under playerInfoZone and fills in the
 * game-count and room-id texts. Button clicks and each row's praise or trample choice pass through
 * private handlers to whichever UnityAction the owner registered; with nothing registered, the
 * click does nothing. Del destroys the whole panel GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class GameEndResultPanelController : MonoBehaviour 
{
	[SerializeField]
	private Transform playerInfoZone;
	[SerializeField]
	private Text countDesc;
	[SerializeField]
	private GameObject playerItem;
	[SerializeField]
	private iTweenBtnScale shareFriendBtn;
	[SerializeField]
	private iTweenBtnScale shareMomentsBtn;
	[SerializeField]
	private iTweenBtnScale closeBtn;
	[SerializeField]
	private Text roomIdText;
	[SerializeField]
	private Text timeText;

	private UnityAction onShareFriendCallback;
	private UnityAction onShareMomentsCallback;
	private UnityAction onGoOnCallabck;
	private UnityAction<int,int> onEstimateCallback;

	private List<GameEndResultPlayerItemController> itemInfos;

	public void Init()
	{
		itemInfos = new List<GameEndResultPlayerItemController> ();
		// The close button needs no registered callback, because it destroys the panel directly
		// through Del.
		closeBtn.onClick.AddListener (Del);
		shareFriendBtn.onClick.AddListener (OnShareFriendClick);
		shareMomentsBtn.onClick.AddListener (OnShareMomentsClick);
		// With sibling reordering turned off, the share buttons stay at their layout position
		// instead of jumping to the front while pressed.
		shareFriendBtn.SetSiblingOff ();
		shareMomentsBtn.SetSiblingOff ();
	}
	/// <summary>
	/// Adds a row for every entry on each call, so calling it twice doubles the rows. curGameCount and
	/// maxGameCount are shown as "curGameCount/maxGameCount", for example 3/8.
	/// </summary>
	public void SetInfo(List<GameEndResultPlayerInfo> infos,int curGameCount,int maxGameCount,int needCardCount,int roomId)
	{
		for (int i = 0; i < infos.Count; i++) {
			GameEndResultPlayerItemController item = InstantiatePlayerItem ();

			// 不是玩家本人的话,可以做評価.
			bool isEstimate = infos [i].playerInfo.PlayID != GameManager.Instance.PlayerID;

			// ゲーム中に離席した場合(中退しまてます)は、評価ボタンを非表示にする
			if (string.IsNullOrEmpty ((string)MahjongHelper.Instance.GetGameDict (MahjongHelper.GAME_OVER_MARK_ID))) {
				isEstimate = false;
			}
			
			item.SetInfo (infos [i], isEstimate);
			// Each row reports the player id with 1 or 0, and OnEstimeate reads onEstimateCallback
			// when it is invoked, so a callback registered after SetInfo still receives these
			// choices.
			item.RegisterEstimateCallback (OnEstimeate);
			itemInfos.Add (item);
		}
			
		countDesc.text = string.Format ("局数：{0}/{1}", curGameCount,maxGameCount);
		roomIdText.text = string.Format ("房间号:{0}", roomId);
	}

	/// <summary>
	/// Each Register method replaces any earlier callback rather than adding to it.
	/// </summary>
	public void RegisterShareFriendCallback(UnityAction ua)
	{
		onShareFriendCallback = ua;
	}

	public void RegisterShareMomentsCallback(UnityAction ua)
	{
		onShareMomentsCallback = ua;
	}
	public void RegisterGoOnCallback(UnityAction ua)
	{
		onGoOnCallabck = ua;
	}
	public void RegisterEstimateCallabck(UnityAction<int,int> ua)
	{
		onEstimateCallback = ua;
	}
	private GameEndResultPlayerItemController InstantiatePlayerItem()
	{
		// SetParent with false keeps the template's local position, rotation and scale under
		// playerInfoZone, and the row's Init activates it and hooks its buttons.
		GameObject obj = Instantiate (playerItem);
		obj.transform.SetParent (playerInfoZone, false);
		GameEndResultPlayerItemController ret = obj.GetComponent<GameEndResultPlayerItemController> ();
		ret.Init ();
		return ret;
	}

	private void OnShareFriendClick()
	{
		if (onShareFriendCallback != null) {
			onShareFriendCallback.Invoke ();
		}
	}

	private void OnShareMomentsClick()
	{
		if (onShareMomentsCallback != null) {
			onShareMomentsCallback.Invoke ();
		}
	}

	private void OnGoOnCleck()
	{
		if (onGoOnCallabck != null) {
			onGoOnCallabck.Invoke ();
		}
	}

	private void OnEstimeate(int playerId,int val)
	{
		if (onEstimateCallback != null) {
			onEstimateCallback.Invoke (playerId, val);
		}

	}
	public void Del()
	{
		Destroy (this.gameObject);
	}
}

/// <summary>
/// Holds the data for one results row. win picks the result label and 0 hides it, point is shown
/// orange when positive, owner toggles the owner icon, and each datas entry becomes one info line.
/// </summary>
public class GameEndResultPlayerInfo
{
	public PlayerRoomInfo playerInfo;
	public int win;
	public int point;
	public bool owner;
	public Dictionary<int,int> datas;

	public GameEndResultPlayerInfo()
	{
		// Created empty here, so a row with no entries shows no info lines rather than failing on
		// null.
		datas = new Dictionary<int, int> ();
	}
}
