/*
 * Login screen: the manual account and password fields are shown only when there is no SDK
 * platform, and only then are they checked for empty input. The button sends both field values to
 * the callback the owner registered.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginPanelController : MonoBehaviour
{
	[SerializeField]
	private InputField account;

	[SerializeField]
	private InputField password;

	[SerializeField]
	private GameObject inputPanel;

	[SerializeField]
	private GameObject loginPanel;

	[SerializeField]
	private Button loginBtn;

	private UnityEngine.Events.UnityAction<string, string> loginBtnEvent;

	void Awake() {
		// The listener is added in Awake, before Start and before any click can occur.
		loginBtn.onClick.AddListener ( delegate() {
			OnClick();	
		});
	}

	void Start ()
	{
		if ( BaseSDK.IsNonePlatform() )
		{
			inputPanel.SetActive ( true );
		}
	}

	void Update ()
	{
	}

	public void ShowLoginPanel()
	{
		// The login controls stay hidden until Login calls this after creating the panel or after
		// a matching version check.
		loginPanel.SetActive ( true );
	}

	private void OnClick()
	{
		// 如果是通过input login, 必须不能为空.
		if ( BaseSDK.IsNonePlatform() )
		{
			if ( string.IsNullOrEmpty ( account.text ) || ( string.IsNullOrEmpty ( password.text ) ) )
			{
				PopupManager.PopupMessagePanel ( "登录", "账号或密码不能为空!" );
				return;
			}
		}
		// On an SDK platform the fields are passed on unchecked, even when empty.
		if ( loginBtnEvent != null )
			loginBtnEvent.Invoke ( account.text, password.text );
	}

	public void RegisterClickLogin( UnityEngine.Events.UnityAction<string, string>    ua )
	{
		loginBtnEvent = ua;
	}
}
