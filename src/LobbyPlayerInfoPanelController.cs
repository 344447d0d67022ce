/*
 * A player-info popup that exposes its info sub-controller and room card text as public fields for
 * other code to fill; Init wires the close button to destroy the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyPlayerInfoPanelController : MonoBehaviour 
{
	public LobbyPanelPlayerInfoController playerInfoController;
	public Text 	roomCardCountText;

	public Button	closeBtn;

	public void Init()
	{
		closeBtn.onClick.AddListener ( delegate() {
			OnCloseClick();	
		});
	}

	private void OnCloseClick()
	{
		UnityEngine.GameObject.Destroy ( this.gameObject );
	}
}
