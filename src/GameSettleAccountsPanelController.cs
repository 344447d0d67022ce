/*
 * Builds the settlement popup. SetInfo spawns one item row per entry, and only the local player's
 * row chooses the result sprite. Init must run first: it caches the popup tween and wires the
 * close button, which stays disabled until the tween's end callback fires. Closing runs the
 * registered close callback and then destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Per-player bundle handed unchanged to one item row.
/// </summary>
public class GameSettleAccountsData {
	public PlayerRoomInfo playerInfo;
	public GameSettleAccountsMahjongData data;
	public List<MahjongData> putMahjongs;
	public List<MahjongData> handMahjongs;
}

public class GameSettleAccountsPanelController : MonoBehaviour {

	[SerializeField]
	private GameObject itemPrefab;

	[SerializeField]
	private Transform itemZone;

	[SerializeField]
	private Button closeBtn;

	[SerializeField]
	private Text timeDesc;

	[SerializeField]
	private Text gameCountDesc;

	[SerializeField]
	private Text roomId;

	[SerializeField]
	private Text roomSettingDesc;

	[SerializeField]
	private Image resultImage;

	[SerializeField]
	private Sprite[] resultSprites;

	private UnityEngine.Events.UnityAction onCloseCallback;
	private UnityEngine.Events.UnityAction onPopupEndCallback;

	private iTweenPopupScale popupView;

	public void Init() {
		popupView = transform.GetComponentInChildren<iTweenPopupScale>();
		closeBtn.onClick.AddListener(Close);
		closeBtn.enabled = false;
	}

	public void SetInfo(int time,int gameCount,List<GameSettleAccountsData> datas) {

		for(int i = 0; i < datas.Count; i++) {

			GameSettleAccountsItemController item = IntantiateItem();
			GameSettleAccountsMahjongData data = datas[i].data;

			item.SetInfo(datas[i]);

			// Only the entry whose PlayID equals the local PlayerID sets the result image; if none
			// match, resultImage keeps its initial sprite.
			if(datas[i].playerInfo.PlayID == GameManager.Instance.PlayerID) {

				// 2 is used for the catch, self-feel, catch-gang, gang-flower and catch-ba-gang
				// ranges, 1 for the gun, passive and gang-gun ranges, and 0 otherwise.
				// resultSprites therefore needs at least three entries.
				int resultIdx = 0;
				if(data.resultType == SettleConstants.CATCH_GUN || data.resultType == SettleConstants.SELF_FEEL || (data.resultType >= SettleConstants.CATCH_GANG_GUN_1 && data.resultType <= SettleConstants.CATCH_GANG_GUN_12) ||
					(data.resultType >= SettleConstants.GANG_FLOWER_1 && data.resultType <= SettleConstants.GANG_FLOWER_12) ||(data.resultType >= SettleConstants.CATCH_BA_GANG_1 && data.resultType <= SettleConstants.CATCH_BA_GANG_12)) {
					resultIdx = 2;
				}
				else if(data.resultType == SettleConstants.GUN || data.resultType == SettleConstants.PASSIVE_FEEL || (data.resultType >= SettleConstants.GANG_GUN_1 && data.resultType <= SettleConstants.GANG_GUN_12) ||
					(data.resultType >= SettleConstants.PASSIVE_GANG_FLOWER_1 && data.resultType <= SettleConstants.PASSIVE_GANG_FLOWER_12) ||(data.resultType >= SettleConstants.BA_GANG_GUN_1 && data.resultType <= SettleConstants.BA_GANG_GUN_12)) {
					resultIdx = 1;
				}

				SetResultImage(resultIdx);
			}

		}

		timeDesc.text = SettingManager.GetDateTimeToStr(time);
		roomId.text = string.Format("房间号:{0}", GameRoom.Instance.GetRoomId);
		roomSettingDesc.text = string.Format("({0})", GameRoom.Instance.GetRoomSettingDesc);
		// With gameCount 3 and a room setting of 8, this shows "局数：3/8".
		gameCountDesc.text = string.Format("局数：{0}/{1}", gameCount, GameRoom.Instance.GetRoomSettingGameCount);
	}

	public void Play() {
		popupView.Play();
	}

	public void SetPopupDelayTime(float time) {
		popupView.DelayTime = time;
	}

	/// <summary>
	/// 弹窗结束后回调
	/// </summary>
	/// <param name="ua">Ua.</param>
	public void RegisterPopupEndCallback(UnityEngine.Events.UnityAction ua) {
		// Must be called after Init, because popupView is assigned there.
		onPopupEndCallback = ua;
		popupView.RegisterEndCallback(OnPopupEnd);
	}

	/// <summary>
	/// 关闭时回调
	/// </summary>
	/// <param name="ua">Ua.</param>
	public void RegisterPopupCloseCallback(UnityEngine.Events.UnityAction ua) {
		onCloseCallback = ua;
	}

	private void SetResultImage(int val) {
		resultImage.sprite = resultSprites[val];
		resultImage.SetNativeSize();
	}

	private void OnPopupEnd() {
		if(onPopupEndCallback != null) {
			onPopupEndCallback();
		}

		// The button is enabled here, after the popup tween ends, so the panel cannot be closed
		// while it is still animating.
		closeBtn.enabled = true;
	}

	private void Close() {
		if(onCloseCallback != null) {
			onCloseCallback();
		}

		Destroy(gameObject);
	}


	/// <summary>
	/// SetParent with false keeps the prefab's local layout under itemZone, and the prefab must
	/// carry a GameSettleAccountsItemController or the caller receives null.
	/// </summary>
	private GameSettleAccountsItemController IntantiateItem() {
		GameObject obj = GameObject.Instantiate<GameObject>(itemPrefab);
		obj.SetActive(true);
		obj.transform.SetParent(itemZone, false);

		return obj.GetComponent<GameSettleAccountsItemController>();
	}
}
