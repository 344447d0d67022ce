/*
 * Shows the lobby player's head image, name, ID and praise and trample counts; Init wires the head
 * button to a handler that does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyPanelPlayerInfoController : MonoBehaviour 
{
	[SerializeField]
	private RawImage headIcon;

	[SerializeField]
	private Text playerNameText;

	[SerializeField]
	private Text playerIdText;

	[SerializeField]
	private Text praiseText;

	[SerializeField]
	private Text trampleText;

	[SerializeField]
	private Button headBtn;

	public void Init()
	{
		headBtn.onClick.AddListener ( delegate() {
			onClick();	
		});
	}

	public void SetInfo( string playerName, int playerId, int praiseCount, int trampleCount )
	{
		playerNameText.text = playerName;
		playerIdText.text = "ID:" + playerId;

		// A praise count below 10 gets a trailing space: 7 shows as "7 ", while 12 shows as "12".
		string pad = praiseCount < 10 ? " " : string.Empty;
		praiseText.text = praiseCount.ToString () + pad;

		// Trample gets a leading minus only when positive: 3 shows as "-3", and 0 as "0".
		string sub = trampleCount > 0 ? "-" : string.Empty;
		trampleText.text = sub + trampleCount.ToString ();
	}

	public void SetHead( Texture2D val )
	{
		// The icon is activated when a texture is set, so it stays hidden until a head image
		// arrives.
		headIcon.gameObject.SetActive ( true );
		headIcon.texture = val;
	}

	private void onClick()
	{
		
	}
}
