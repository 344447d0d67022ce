/*
 * Drives the lobby screen: it wires each button to a handler, shows player info and the room card
 * count, and feeds a marquee with notice messages. Create-room, join-room and play-log actions go
 * to callbacks the owner registers, while settings, help, pay, agent and quit open panels or
 * popups directly. Init must run before the buttons respond. FixedUpdate polls NoticeManager
 * whenever the marquee is idle and more than 3 seconds have passed since a notice last started or
 * ended.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyPanelController : MonoBehaviour {

	[SerializeField]
	 private Button createBtn;

	[SerializeField]
	 private Button joinRoomBtn;

	[SerializeField]
	 private Button settingsBtn;

	[SerializeField]
	 private Button playLogBtn;

	[SerializeField]
	 private Button helpBtn;

	[SerializeField]
	 private Button payBtn;

	[SerializeField]
	 private Button quitBtn;

	[SerializeField]
	 private Button dailiBtn;

	[SerializeField]
	 private Text roomCardCountText;

	[SerializeField]
	 private LobbyPanelPlayerInfoController playerInfoPanel;

	[SerializeField]
	 private LobbyMarqueePanelController marqueePanel;

	private UnityEngine.Events.UnityAction onCreateRoom;
	private UnityEngine.Events.UnityAction<int> onJoinRoom;
	private UnityEngine.Events.UnityAction onPlayLogCallback;
	private DaiLiPanelController dailiPanel;

	/// <summary>
	/// Real time at which a notice last started or the marquee last finished; starting at 0 lets
	/// the first notice appear once more than 3 seconds have passed since startup.
	/// </summary>
	private float noticeTime = 0.0f;

	void FixedUpdate()
	{
		// Example: if the marquee finished at 10.0s, the next message is taken only after 13.0s;
		// realtimeSinceStartup is not affected by timeScale.
		if ( !marqueePanel.IsPlay && ( (Time.realtimeSinceStartup - noticeTime) > 3 ) )
		{
			string msg = NoticeManager.Instance.GetConstMsg ();
			if ( !string.IsNullOrEmpty( msg ) )
			{
				marqueePanel.AddDesc ( msg );
				noticeTime = Time.realtimeSinceStartup;
			}
		}
	}

	public void Init()
	{
		createBtn.onClick.AddListener (delegate() {
			OnCrateRoomClick();
		});

		joinRoomBtn.onClick.AddListener (delegate() {
			OnJoinRoomClick();
		});

		settingsBtn.onClick.AddListener (delegate() {
			OnSettingsClick();
		});

		playLogBtn.onClick.AddListener (delegate() {
			OnPlayLogClick();
		});

		helpBtn.onClick.AddListener (delegate() {
			OnHelpClick();
		});

		payBtn.onClick.AddListener (delegate() {
			OnPayClick();
		});

		dailiBtn.onClick.AddListener (delegate() {
			OnDailiClick();
		});

		quitBtn.onClick.AddListener (delegate() {
			OnQuitClick();
		});

		playerInfoPanel.Init ();
		marqueePanel.Init ();

		// The end of a marquee restarts the 3-second wait through OnNoticePlayEnd.
		marqueePanel.RegisterPlayEndCallback ( delegate() 
		{
			OnNoticePlayEnd();
		});
	}

	/// <summary>
	/// Only one handler is kept, so a later registration replaces the earlier one; the same holds
	/// for the other Register methods.
	/// </summary>
	public void RegisterClickCrateRoom( UnityEngine.Events.UnityAction ua )
	{
		onCreateRoom = ua;
	}

	public void RegisterClickJoinRoom( UnityEngine.Events.UnityAction<int> ua )
	{
		onJoinRoom = ua;
	}

	public void RegisgerPlayLogCallback( UnityEngine.Events.UnityAction ua )
	{
		onPlayLogCallback = ua;
	}

	public void SetPlayerInfo( PlayerInfo playerInfo )
	{
		playerInfoPanel.SetInfo ( playerInfo.playerNickName, playerInfo.playerId, playerInfo.praiseCount, playerInfo.trampleCount );
		SetRoomCardText ( playerInfo.roomCard );
	}

	public void SetPlayerHead( Texture2D val )
	{
		playerInfoPanel.SetHead ( val );
	}

	public void SetRoomCardText( int val )
	{
		roomCardCountText.text = val.ToString();
	}

	public void OnEnableDailiBtn( bool val )
	{
		dailiBtn.gameObject.SetActive ( val );
	}

	public void SetDailiResult( int resultType )
	{
		// A result is only shown while an agent panel is open; otherwise it is dropped.
		if ( dailiPanel != null )
		{
			dailiPanel.SetResult ( resultType );
		}
	}

	private void InstantiateJoinRoomPanel()
	{
		GameObject go = ResourceManager.Instantiate ( "prefabs/lobby", "JoinRoomPanel" );
		go.transform.SetParent ( transform, false );
		JoinRoomPanelController joinPanel = go.GetComponent<JoinRoomPanelController> ();

		joinPanel.Init ();
		// The join panel receives onJoinRoom as it stands at creation, so that callback must be
		// registered before the join button is clicked.
		joinPanel.RegisterJoinRoomCallback ( onJoinRoom );
	}

	private void DelDailiPanel()
	{
		if ( dailiPanel != null )
		{
			dailiPanel.Del ();
		}

		dailiPanel = null;
	}

	private void OnCrateRoomClick()
	{
		if ( onCreateRoom != null )
		{
			onCreateRoom.Invoke ();
		}
	}

	private void OnJoinRoomClick()
	{
		InstantiateJoinRoomPanel ();
	}

	private void OnSettingsClick()
	{
		PopupManager.PopupSettingsPanel ( transform );
	}

	private void OnPlayLogClick()
	{
		if ( onPlayLogCallback != null )
		{
			onPlayLogCallback.Invoke();
		}
	}

	private void OnHelpClick()
	{
		GameObject go = ResourceManager.Instantiate ( "prefabs/lobby", "HelpPanel" );
		go.transform.SetParent ( transform, false );
		LobbyHelpPanelController helpPanel = go.GetComponent<LobbyHelpPanelController> ();

		helpPanel.SetDesc ( GameManager.Instance.HelpDesc );
	}

	private void OnPayClick()
	{
		PopupManager.PopupMessagePanel ( "充值", GameManager.Instance.DaiLiDesc );
	}

	private void OnDailiClick()
	{
		GameObject go = PopupManager.InstantiatePanel ( "DaiLiPanel" );
		// Each click creates a new agent panel and replaces dailiPanel; the close callback passed
		// to Init clears the reference through DelDailiPanel.
		dailiPanel = go.GetComponent<DaiLiPanelController> ();

		dailiPanel.Init ( delegate() {
			DelDailiPanel();
		});
	}

	private void OnQuitClick()
	{
		PopupManager.PopupMessagePanelWith_OK_Canel (  "退出游戏", "是否同意退出本游戏?", 
			delegate() {
				// The application quits only when the popup is confirmed.
				ExitApp();
			});
	}

	private void ExitApp()
	{
		Application.Quit();
	}

	private void OnNoticePlayEnd()
	{
		noticeTime = Time.realtimeSinceStartup;
	}
}
