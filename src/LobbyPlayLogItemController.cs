/*
 * One row in the play-log list. Init sets the row number, the alternating background and the
 * button listener, and SetInfo fills in the time, the room ID and the scores. The button passes
 * the row's log ID to the registered callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LobbyPlayLogItemController : MonoBehaviour 
{
	[SerializeField]
	private Color[]				bgColor;

	[SerializeField]
	private Image 				bg;

	[SerializeField]
	private Text 				num;

	[SerializeField]
	private Text 				time;

	[SerializeField]
	private Text 				roomId;

	[SerializeField]
	private Text 				roomType;

	[SerializeField]
	private Text 				myLog;

	[SerializeField]
	private Text 				other1Name;

	[SerializeField]
	private Text 				other1Log;

	[SerializeField]
	private Text 				other2Name;

	[SerializeField]
	private Text 				other2Log;

	[SerializeField]
	private iTweenBtnScale		logDataBtn;

	private UnityEngine.Events.UnityAction<string> onLogDataCallabck;

	private int idx;
	private string logId;
	public void Init( int idx, string logId )
	{
		this.idx = idx;
		this.logId = logId;

		gameObject.SetActive (true);
		logDataBtn.SetSiblingOff ();

		logDataBtn.onClick.AddListener ( delegate() {
			OnLogDataBtn();	
		});

		num.text = idx.ToString ();
		// bgColor needs at least two entries; rows alternate, so row 1 uses bgColor[1] and row 2
		// uses bgColor[0].
		bg.color = bgColor [idx % 2];
	}

	public void RegisterReplayCallabck( UnityEngine.Events.UnityAction<string> ua )
	{
		onLogDataCallabck = ua;
	}

	public void SetInfo( PlayLogData logData )
	{
		time.text = SettingManager.GetDateTimeToStr (logData.playingTime) ;
		roomId.text = logData.roomId.ToString();

		// Works on a copy, so removing the current player leaves logData.playerDatas unchanged.
		List<PlayLogPlayerData> list = new List<PlayLogPlayerData> ( logData.playerDatas );
		for( int i=0; i<list.Count; ++i )
		{
			// The current player's score goes to myLog and that entry is removed, leaving the
			// other players in their original order; if no entry matches, myLog keeps its previous
			// text.
			if ( GameManager.Instance.PlayerID == list[i].playerId )
			{
				myLog.text = list[i].point.ToString();
				list.RemoveAt ( i );
				break;
			}
		}

		// Reads the first two remaining entries, so at least two other players are required.
		other1Name.text	= list[0].playerNickName;
		other1Log.text = list[0].point.ToString();

		other2Name.text = list[1].playerNickName;
		other2Log.text = list[1].point.ToString();
	}

	// 回放
	private void OnLogDataBtn()
	{
		if ( onLogDataCallabck != null )
		{
			onLogDataCallabck.Invoke( logId );
		}
	}
}
