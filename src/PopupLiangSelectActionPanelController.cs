/*
 * Shows a prompt text with an optional OK button: SetInfo hides the button when no callback is
 * given, clicking runs the callback without closing, and Del destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupLiangSelectActionPanelController : MonoBehaviour {

	[SerializeField]
	private Text desc;

	[SerializeField]
	private Button okBtn;

	private UnityEngine.Events.UnityAction onOkCallback;

	public void Init() {
		okBtn.onClick.AddListener(OnOkClick);
	}

	public void SetInfo(string desc,UnityEngine.Events.UnityAction ua) {
		this.desc.text = desc;
		this.onOkCallback = ua;
		this.okBtn.gameObject.SetActive(ua != null);
	}
	
	public void Del() {
		Destroy(gameObject);
	}

	private void OnOkClick() {
		if(onOkCallback != null) {
			onOkCallback();
		}
	}
}
