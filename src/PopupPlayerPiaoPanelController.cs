/*
 * Offers a row of buttons: the button at index i reports i + 1 to the registered callback, so the
 * first reports 1. The panel then destroys itself, which allows only one choice. Init wires the
 * buttons.
 */
using UnityEngine;

public class PopupPlayerPiaoPanelController : MonoBehaviour {

	[SerializeField]
	private iTweenBtnScale[] buttons;

	private UnityEngine.Events.UnityAction<int> onSelectCallback;

	public void Init() {

		for(int i = 0; i < buttons.Length; i++) {
			int idx = i + 1;
			buttons[i].onClick.AddListener(()=> {
				OnSelectClick(idx);
			});
			buttons[i].SetSiblingOff();
		}
	}

	public void RegisterSelectCallback(UnityEngine.Events.UnityAction<int> ua) {
		onSelectCallback = ua;
	}

	public void Del() {
		Destroy(gameObject);
	}

	private void OnSelectClick(int val) {
		if(onSelectCallback != null) {
			onSelectCallback(val);
		}

		Del();
	}

}
