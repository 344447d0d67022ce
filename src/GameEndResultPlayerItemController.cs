/*
 * Shows one player's row on the results panel. Init activates the row and hooks the praise and
 * trample buttons. SetInfo then fills in the name, id, coloured points, one info line per datas
 * entry, the win label and the owner icon, and starts loading the head image. Praise sends the
 * stored player id with 1 and trample sends it with 0, to the callback set by
 * RegisterEstimateCallback. The head image comes from a coroutine that polls GameRoom every frame
 * until a texture exists.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class GameEndResultPlayerItemController : MonoBehaviour 
{
	[SerializeField]
	private RawImage headImage;
	[SerializeField]
	private Text playerName;
	[SerializeField]
	private Text playerId;
	[SerializeField]
	private Text point;
	[SerializeField]
	private Image label;
	[SerializeField]
	private Transform infoZone;

	[SerializeField]
	private Button praiseBtn;
	[SerializeField]
	private Button trampleBtn;
	[SerializeField]
	private GameObject ownerIcon;

	[SerializeField]
	private GameObject infoItem;
	[SerializeField]
	private Sprite[] labelSprites;

	private UnityAction<int,int> onEstimateCallback;
	private PlayerRoomInfo playerInfo;

	public void Init()
	{
		gameObject.SetActive (true);
		praiseBtn.onClick.AddListener (OnPraiseClick);
		trampleBtn.onClick.AddListener (OnTrampleClick);
	}

	/// <summary>
	/// Sets the info.
	/// </summary>
	/// <param name="info">Info.</param>
	/// <param name="estimate">評価可</param>
	public void SetInfo(GameEndResultPlayerInfo info,bool estimate)
	{
		// Kept for the click handlers, which still need PlayID after SetInfo returns.
		playerInfo = info.playerInfo;
		playerName.text = info.playerInfo.NickName;
		playerId.text = "ID：" + info.playerInfo.PlayID;

		// Positive points are orange and zero or negative points are white, through a rich-text
		// tag: point 12 gives <color=#ff8e00>12</color>, and point -5 gives
		// <color=white>-5</color>.
		string color = "white";
		if (info.point > 0) {
			color = "#ff8e00";
		}
		point.text = string.Format("<color={0}>{1}</color>",color, info.point);

		// The keys are copied into a list so they can be indexed, and GetGameEndResultLanguage
		// turns each key into a row title.
		List<int> keys = new List<int> (info.datas.Keys);
		for (int i = 0; i < keys.Count; i++) {
			string title = MahjongHelper.Instance.GetGameEndResultLanguage (keys [i]);
			int count = info.datas [keys [i]];
			InstantiateInfoItem (title, count);
		}

		// win is a 1-based index into labelSprites, so win 1 shows labelSprites[0]; win must not
		// exceed the array length.
		if (info.win > 0) {
			label.sprite = labelSprites [info.win - 1];
			label.SetNativeSize ();
		} else {
			label.gameObject.SetActive (false);
		}

		if (!estimate) {
			OnEnableEstimate (false);
		}
			
		OnEnableOwnerIcon (info.owner);
		// The coroutine runs on GameManager rather than on this row, and it stops itself once the
		// row is destroyed.
		if (!string.IsNullOrEmpty (info.playerInfo.HeadImgURL)) {
			GameManager.Instance.StartCoroutine (WaitHeadImg(info.playerInfo.PlayID));
		}
	}

	public void RegisterEstimateCallback(UnityAction<int,int> ua)
	{
		onEstimateCallback = ua;
	}

	private GameObject InstantiateInfoItem(string title,int count)
	{
		GameObject obj = Instantiate (infoItem);
		obj.transform.SetParent (infoZone, false);
		obj.SetActive (true);
		// The info template must have children named title and count that carry Text components,
		// or this lookup fails.
		Text titleText = obj.transform.Find ("title").GetComponent<Text> ();
		Text countText = obj.transform.Find ("count").GetComponent<Text> ();
		titleText.text = title;
		countText.text = count.ToString ();
		return obj;
	}

	private void OnEnableEstimate(bool b)
	{
	}

	private void OnEnableOwnerIcon(bool b)
	{
		ownerIcon.SetActive (b);
	}

	private void OnPraiseClick()
	{
		if (onEstimateCallback != null) {
			onEstimateCallback.Invoke (playerInfo.PlayID, 1);
		}
		OnEnableEstimate (false);
	}

	private void OnTrampleClick()
	{
		if (onEstimateCallback != null) {
			onEstimateCallback.Invoke (playerInfo.PlayID, 0);
		}
		OnEnableEstimate (false);
	}

	private void SetHeadImg(Texture2D tex)
	{
		// A null texture leaves headImage as it was.
		if (tex != null) {
			headImage.gameObject.SetActive (true);
			headImage.texture = tex;
		}
	}

	IEnumerator WaitHeadImg(int playerId)
	{
		while (true) {
			// Unity's overloaded equality makes a destroyed component compare equal to null, so
			// polling ends once the row is gone.
			if (this == null) {
				yield break;
			}
			if (GameRoom.Instance.GetPlayerHeadTex(playerId) == null) {
				// Yielding 0 waits one frame before asking again.
				yield return 0;
			} else {
				break;
			}
		}
		SetHeadImg (GameRoom.Instance.GetPlayerHeadTex (playerId));
	}
}
