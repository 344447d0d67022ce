/*
 * Shows a popup that reveals one tile and then closes itself. Init must run before Play, and
 * SetMahjongItem before the popup finishes. Play starts the scale-in tween. Its end callback
 * starts a coroutine that waits delayShowMahjongTime, reapplies the serialized item config to the
 * tile, and then scales the panel to zero after delayTime. When that tween completes, Close runs
 * the registered callback and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// GameRoom lucky mahjong(天胡，地胡)提示弹窗(中间Panel)
/// </summary>
public class GameRoomLuckyMahjongPanelController : MonoBehaviour {

	[SerializeField]
	private float delayTime;
	[SerializeField]
	private float delayShowMahjongTime;
	[SerializeField]
	private GameObject panel;
	[SerializeField]
	private Transform mahjongZone;
	[SerializeField]
	private MahjongItemConfig mahjongItemConfig;
	
	private UnityAction onCloseCallback;
	
	private iTweenPopupScale popupView;
	private MahjongItemController mahjongItem;
	
	private MahjongData mahjongData;
	
	public void Init() {
		
		popupView = panel.GetComponent<iTweenPopupScale>();
		popupView.RegisterEndCallback(ShowEnd);
	}
	public void SetMahjongItem(int mahjongVal) {
		
		// Cloned so the serialized config stays unchanged for the reapply in stopToShowMahjong.
		var itemConfig = mahjongItemConfig.Clone();
		itemConfig.stateType = MahjongHelper.StateType.DOWN_UNKNOW;
		
		mahjongData = MahjongDB.Instance.Get(mahjongVal);
		
		mahjongItem = MahjongHelper.IntantiateMahjongItem(mahjongZone);
		mahjongItem.Init(0, itemConfig);
		mahjongItem.SetMahjongItem(mahjongData);
		
		mahjongItem.OnEnableBtn(false);
	}
	public void RegisterCloseCallback(UnityAction ua) {
		onCloseCallback = ua;
	}
	
	public void Play() {
		
		popupView.Play();
	}

    private void ShowEnd() {

		StartCoroutine(stopToShowMahjong());
    }

	private IEnumerator stopToShowMahjong() {
		
		yield return new WaitForSeconds(delayShowMahjongTime);
		
		mahjongItem.SetConfig(mahjongItemConfig);
		mahjongItem.SetMahjongItem(mahjongData);
		
		Hide();
	}
	
	private void Hide() {
		
		Hashtable ht = new Hashtable();
		
        ht.Add("name", "lucky_panel_hide");
        ht.Add("scale", Vector3.zero);
		ht.Add("delay", delayTime);
        ht.Add("time", popupView.Time);
        ht.Add("easetype", popupView.EaseType);
        // iTween finds "Close" by name on the oncompletetarget object, so renaming Close would
        // stop both the callback and the destroy.
        ht.Add("oncomplete", "Close");
        ht.Add("oncompletetarget", gameObject);
        iTween.ScaleTo(panel, ht);
	}
	private void Close() {
		
		if (onCloseCallback != null) {
			onCloseCallback();
		}
		
		Destroy(gameObject);
	}
	
}
