/*
 * A popup that lists past games. Init sets up the list and the close button, SetInfo rebuilds one
 * row per PlayLogData, and a row's click passes its log ID to the registered callback. Scrolling
 * is enabled only after the popup's scale animation reports that it has ended.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LobbyPlayLogPanelController : MonoBehaviour 
{
	[SerializeField]
	private iTweenPopupScale bottomPanel;

	[SerializeField]
	private ScrollRect 		content;

	[SerializeField]
	private GameObject 		itemPrefab;

	[SerializeField]
	private Button			closeBtn;

	private UnityEngine.Events.UnityAction<string> onSelectLogCallback;
	private List<LobbyPlayLogItemController> items;

	public void Init()
	{
		// Scrolling is off until the bottomPanel animation ends and OnEnableScroll runs.
		content.enabled = false;
		bottomPanel.RegisterEndCallback ( OnEnableScroll );
		items = new List<LobbyPlayLogItemController> ();

		closeBtn.onClick.AddListener ( delegate() {
			onCloseClick();
		});
	}

	public void SetInfo( List<PlayLogData> datas )
	{
		ClearItem ();
		if (datas == null) 
		{
			return;
		}

		// Reads datas from last to first, so the last entry appears on top as row 1: with 3
		// entries, datas[2] is row 1 and datas[0] is row 3.
		int lastIdx = datas.Count - 1;
		for (int i = 0; i < datas.Count; ++i) 
		{
			AddItem ( i + 1, datas[lastIdx - i] );
		}
	}

	public void RegisterSelectLogCallback( UnityEngine.Events.UnityAction<string> ua )
	{
		onSelectLogCallback = ua;
	}

	void AddItem( int idx, PlayLogData data )
	{
		GameObject item = GameObject.Instantiate ( itemPrefab );
		item.transform.SetParent ( content.content, false );
		LobbyPlayLogItemController log = item.GetComponent<LobbyPlayLogItemController> ();
		log.Init ( idx , data.logId);
		log.RegisterReplayCallabck ( delegate(string logId) {
			OnSelectLogData( logId );
		});
		log.SetInfo (data);

		items.Add (log);
	}

	void ClearItem()
	{
		for (int i = 0; i < items.Count; ++i) 
		{
			// Destroys the row objects, then empties the list, so rows are never kept from an
			// earlier SetInfo.
			Destroy (items [i].gameObject);
		}
		items.Clear ();
	}

	private void onCloseClick() 
	{
		Destroy ( gameObject );
	}

	void OnSelectLogData( string logId )
	{
		if ( onSelectLogCallback != null )
		{
			onSelectLogCallback.Invoke ( logId );
		}
	}

	private void OnEnableScroll()
	{
		content.enabled = true;
	}
}
