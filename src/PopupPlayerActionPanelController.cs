/*
 * Shows action buttons whose array indexes are the action type codes. SetInfo activates only the
 * buttons named in actionTypes and records them in enableList, and a click passes the index to the
 * registered callback. The hide button collapses the row: with two or more visible buttons it
 * tweens the layout spacing to -66 and back to the spacing saved at Init; with fewer it just
 * toggles the row's active state. Init must run before SetInfo because it creates enableList and
 * saves that spacing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class PopupPlayerActionPanelController : MonoBehaviour {

	[SerializeField]
	private HorizontalLayoutGroup zoneLayoutGroup;

	[SerializeField]
	private Button[] buttons;

	[SerializeField]
	private Button hideBtn;

	[SerializeField]
	private Text hideText;

	[SerializeField]
	private float iTweenActionTime;

	private float layoutGropSpacing;

	private UnityEngine.Events.UnityAction<int> onClickActionCallback;

	private bool isShow;

	private System.Collections.Generic.List<int> enableList;

	public void Init() {
		for(int i = 0; i < buttons.Length; i++) {
			// The index is copied to a local so each lambda captures its own value instead of the
			// shared loop variable.
			int type = i;
			buttons[i].onClick.AddListener(() => {
				OnButtonClick(type);
			});

			this.buttons[type].gameObject.SetActive(false);
		}

		hideBtn.onClick.AddListener(OnHideClick);
		isShow = true;

		enableList = new List<int>();

		layoutGropSpacing = zoneLayoutGroup.spacing;

		hideText.text = "隐藏";
	}

	public void SetInfo(List<int> actionTypes, MahjongData md, MahjongItemConfig config) {
			enableList.Clear();
		// The copy keeps the caller's list intact, and each matched entry is removed so later
		// scans are shorter.
		List<int> temp = new List<int>(actionTypes);
		for(int i = 0; i < buttons.Length; i++) {
			bool isEnable = false;
			for(int j = 0; j < temp.Count; j++) {
				if(i == temp[j]) {
					isEnable = true;

					temp.RemoveAt(j);
					break;
				}
			}

			buttons[i].gameObject.SetActive(isEnable);

			if(isEnable) {
				enableList.Add(i);
			}
		}
	}

	public void RegisterClickActionCallbck(UnityEngine.Events.UnityAction<int> ua) {
		onClickActionCallback = ua;
	}

	public void Close() {
		Destroy(gameObject);
	}

	private void OnButtonClick(int type) {
		if(onClickActionCallback != null) {
			onClickActionCallback(type);
		}
	}

	private void OnHideClick() {

		if(enableList.Count > 1) {
			float from = zoneLayoutGroup.spacing;
			// Time scales with the remaining distance. With a saved spacing of 10, hiding from 10
			// to -66 covers 76 of 76 and takes the full time; showing again from -28 covers 38, so
			// it takes half.
			float to = isShow ? -66 : layoutGropSpacing;
			float diffVal = Mathf.Abs(to - zoneLayoutGroup.spacing);
			float percent = diffVal / (layoutGropSpacing + 66);
			float time = iTweenActionTime * percent;
			string start = isShow ? "OnHideStart" : "OnShowStart";
			string end = isShow ? "OnHideEnd" : "OnShowEnd";

			// The running tween is stopped so a reversal starts from the current spacing.
			iTween.StopByName(gameObject, "select_action");
			iTweenAction(time, from, to, start, end);

		} else {
			// The text is chosen from the old isShow before it flips.
			hideText.text = isShow ? "显示" : "隐藏";
			isShow = !isShow;
			zoneLayoutGroup.gameObject.SetActive(isShow);
		}
	}

	private void iTweenAction(float time, float fromVal, float toVal, string startFun, string endFun) {
		Hashtable ht = new Hashtable();
		ht.Add("name", "select_action");
		ht.Add("time", time);
		ht.Add("from", fromVal);
		ht.Add("to", toVal);
		ht.Add("onupdate", "UpdateHide");
		// iTween calls UpdateHide and the start and end methods by name on this GameObject, so
		// renaming them breaks the animation.
		ht.Add("onupdatetarget", gameObject);
		ht.Add("easetype", iTween.EaseType.easeInCubic);

		if(!string.IsNullOrEmpty(startFun)) {
			ht.Add("onstart", startFun);
			ht.Add("onstarttarget", gameObject);
		}

		if(!string.IsNullOrEmpty(endFun)) {
			ht.Add("oncomplete", endFun);
			ht.Add("oncompletetarget", gameObject);
		}

		iTween.ValueTo(gameObject, ht);
	}

	private void UpdateHide(float val) {
		zoneLayoutGroup.spacing = val;
	}

	private void OnHideStart() {
		// isShow flips when the tween starts, so a second press mid-tween heads back the other
		// way.
		isShow = false;
		hideText.text = "显示";
	}

	private void OnHideEnd() {;
		// The row is deactivated only once the spacing reaches its target.
		zoneLayoutGroup.gameObject.SetActive(isShow);
		hideBtn.interactable = true;
	}

	private void OnShowStart() {
		isShow = true;
		// The row is activated at the start so the spreading is visible.
		zoneLayoutGroup.gameObject.SetActive(isShow);
		hideText.text = "隐藏";
	}

	private void OnShowEnd() {
		hideBtn.interactable = true;
	}

}
