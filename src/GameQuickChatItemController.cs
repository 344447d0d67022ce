/*
 * Shows one quick-chat option. Init stores its index and text and hooks the iTweenBtnScale on the
 * same object, which must be present, and a click passes the index to the registered callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GameQuickChatItemController : MonoBehaviour 
{
	[SerializeField]
	private Text chatText;

	private UnityAction<int> onSelectCallbck;

	private iTweenBtnScale button;
	private int idx;

	public void Init(int idx,string chat)
	{
		this.idx = idx;
		gameObject.SetActive (true);
		button = gameObject.GetComponent<iTweenBtnScale> ();
		button.SetSiblingOff ();
		button.onClick.AddListener (OnSelectClick);
		chatText.text = chat;
	}

	public void RegiserSelectCallback(UnityAction<int> ua)
	{
		onSelectCallbck = ua;
	}

	private void OnSelectClick()
	{
		if (onSelectCallbck != null) {
			onSelectCallbck.Invoke (idx);
		}
	}
}
