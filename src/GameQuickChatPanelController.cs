/*
 * Lists every entry of MahjongHelper.Instance.QuickChats as a selectable item, each tagged with
 * its list index. Choosing an item sends that index to the registered callback and then destroys
 * the panel. Clicking the Button on the panel object itself closes the panel without any callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class GameQuickChatPanelController : MonoBehaviour 
{
	[SerializeField]
	private GameObject itemPrefab;
	[SerializeField]
	private Transform panel;

	private UnityAction<int> onSelectCallback;

	private Button button;

	private List<GameQuickChatItemController> chatItems;

	public void Init()
	{
		// Created before the items, because AddItem appends each controller to it.
		chatItems = new List<GameQuickChatItemController> ();

		button = gameObject.GetComponent<Button> ();
		button.onClick.AddListener (Close);

		for (int i = 0; i < MahjongHelper.Instance.QuickChats.Count; i++) {
			AddItem (i, MahjongHelper.Instance.QuickChats [i]);
		}

		panel.gameObject.SetActive (true);
	}

	public void RegiserSelectCallbck(UnityAction<int> ua)
	{
		onSelectCallback = ua;
	}

	private void AddItem(int idx,string chat)
	{
		GameObject obj = Instantiate (itemPrefab);
		obj.transform.SetParent (panel, false);

		GameQuickChatItemController controller = obj.GetComponent<GameQuickChatItemController> ();
		controller.Init (idx, chat);
		controller.RegiserSelectCallback (OnSelectChat);
		chatItems.Add (controller);
	}

	private void OnSelectChat(int idx)
	{
		if (onSelectCallback != null) {
			onSelectCallback.Invoke (idx);
		}
		Close ();
	}

	private void Close()
	{
		Destroy (gameObject);
	}
}
