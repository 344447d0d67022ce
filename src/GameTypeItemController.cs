/*
 * Wraps a toggle as one game-type choice: SetInfo stores its index, id and label, and turning the
 * toggle on passes the index to the registered callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTypeItemController : MonoBehaviour {

	public Toggle toggle;
	public Text label;

	private int index;
	private int gameTypeId;

	private UnityEngine.Events.UnityAction<int> selectCallback;

	public int GameTypeId {
		get {
			return gameTypeId;
		}
	}

	// Use this for initialization
	void Awake () {
		toggle.onValueChanged.AddListener(OnSelect);
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetInfo(int idx,int gameType,string gameName) {

		index = idx;
		gameTypeId = gameType;
		label.text = gameName;

	}

	public void Select() {
		toggle.isOn = true;
	}


	/// <summary>
	/// Only the switch to on notifies. Select sets isOn, which fires this only if the toggle was
	/// not already on.
	/// </summary>
	private void OnSelect(bool val) {

		if(val == false) {
			return;
		}

		if(selectCallback != null) {
			selectCallback(index);
		}
	}

	public void RegisterSelectCallback(UnityEngine.Events.UnityAction<int> ua) {
		selectCallback = ua;
	}

}
