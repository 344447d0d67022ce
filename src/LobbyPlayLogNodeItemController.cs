/*
 * One row in a room's per-round log list. It fills the same time, room and score fields as the
 * play-log row, and its replay button passes both the row index and the round's log ID to the
 * registered callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LobbyPlayLogNodeItemController : MonoBehaviour {

	[SerializeField]
	private Color[]				bgColor;

	[SerializeField]
	private Image 		bg;

	[SerializeField]
	private Text 		time;

	[SerializeField]
	private Text 		roomId;

	[SerializeField]
	private Text 		myLog;

	[SerializeField]
	private Text 		other1Name;

	[SerializeField]
	private Text 		other1Log;

	[SerializeField]
	private Text 		other2Name;

	[SerializeField]
	private Text 		other2Log;

	[SerializeField]
	private iTweenBtnScale replayBtn;


	private UnityEngine.Events.UnityAction<int, string> onReplayCallabck;

	private int		idx;
	private string	mahjongLogId;

	public void Init( int idx, string mahjongLogId )
	{
		this.idx = idx;
		this.mahjongLogId = mahjongLogId;

		gameObject.SetActive (true);
		replayBtn.SetSiblingOff ();

		replayBtn.onClick.AddListener ( delegate
		{
			OnClickReplay();
		});

		// Alternates over two colours, so bgColor needs at least two entries.
		bg.color = bgColor [idx % 2];
	}

	public void RegisterReplayCallabck( UnityEngine.Events.UnityAction<int, string> ua )
	{
		onReplayCallabck = ua;
	}
		
	public void SetInfo( int roomId, PlayLogNodePlayerData data )
	{
		time.text = SettingManager.GetDateTimeToStr (data.time) ;
		this.roomId.text = roomId.ToString();

		// Copies the list so the caller's round data keeps every player.
		List<PlayLogNodePlayerInfo> list = new List<PlayLogNodePlayerInfo> ( data.datas );
		for( int i=0; i<list.Count; ++i )
		{
			// Matches on id; the matched entry is removed so only the other players remain for the
			// fields below.
			if ( GameManager.Instance.PlayerID == list[i].id )
			{
				myLog.text = list[i].point.ToString();
				list.RemoveAt ( i );
				break;
			}
		}

		// Needs at least two other players left after the current one is removed.
		other1Name.text	= list[0].nickName;
		other1Log.text = list[0].point.ToString();

		other2Name.text = list[1].nickName;
		other2Log.text = list[1].point.ToString();
	} 

	private void OnClickReplay()
	{
		if ( onReplayCallabck != null )
		{
			// Reports the index the panel assigned in Init, not the row's position on screen.
			onReplayCallabck.Invoke ( idx, mahjongLogId );
		}
	}
}
