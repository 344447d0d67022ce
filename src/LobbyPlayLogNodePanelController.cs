/*
 * A popup that lists the rounds of one room. Init sets up the list and the close button, SetInfo
 * rebuilds the rows from round data, and each row's replay click is passed on to the registered
 * callback. Scrolling stays off until the popup's scale animation calls back, and closing destroys
 * the whole popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LobbyPlayLogNodePanelController : MonoBehaviour 
{
	[SerializeField]
	private iTweenPopupScale bottomPanel;

	[SerializeField]
	private ScrollRect 		content;

	[SerializeField]
	private GameObject 		itemPrefab;

	[SerializeField]
	private Button			closeBtn;

	private UnityEngine.Events.UnityAction<int, string> onReplayCallback;

	private List<LobbyPlayLogNodeItemController> items;

	public void Init()
	{
		// Scrolling is off until bottomPanel's end callback runs OnEnableScroll.
		content.enabled = false;
		bottomPanel.RegisterEndCallback ( OnEnableScroll );
		items = new List<LobbyPlayLogNodeItemController> ();

		closeBtn.onClick.AddListener ( delegate() {
			onCloseClick();
		});
	}

	public void SetInfo( PlayLogNodeData data )
	{
		ClearItem ();
		if (data.datas == null) 
		{
			return;
		}

		// 逆序
		data.datas.Sort ( PlayLogNodePlayerData.Sort );
		for( int i=0, length=data.datas.Count; i<length; ++i )
		{
			// Rows are shown newest first, but the index counts from the oldest: with 3 rounds,
			// the newest row gets idx 2 and the oldest gets idx 0.
			AddItem( length - 1 - i, data.roomId, data.datas[i] );
		}
	}

	public void RegisterReplaycallback( UnityEngine.Events.UnityAction<int, string> ua )
	{
		onReplayCallback = ua;
	}

	void AddItem( int idx, int roomId, PlayLogNodePlayerData data )
	{
		GameObject item = GameObject.Instantiate ( itemPrefab );

		item.transform.SetParent ( content.content, false );
		LobbyPlayLogNodeItemController log = item.GetComponent<LobbyPlayLogNodeItemController> ();
		log.Init ( idx, data.mahjongLogId );
		log.RegisterReplayCallabck ( delegate(int index, string logId) {
			OnSelectReplay( index, logId );
		});
		log.SetInfo (roomId, data);

		items.Add (log);
	}

	void ClearItem()
	{
		for (int i = 0; i < items.Count; ++i) 
		{
			// Destroys each row's GameObject before the list is cleared, so every SetInfo starts
			// from an empty list.
			Destroy (items [i].gameObject);
		}
		items.Clear ();
	}

	void OnSelectReplay( int idx, string logId )
	{
		if ( onReplayCallback != null )
		{
			onReplayCallback.Invoke ( idx, logId );
		}
	}

	private void onCloseClick() 
	{
		Destroy ( gameObject );
	}

	private void OnEnableScroll()
	{
		content.enabled = true;
	}
}
