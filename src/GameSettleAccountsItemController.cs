/*
 * Fills one settlement row from a GameSettleAccountsData. It caps the fan value by the room
 * setting, writes the point texts, and joins the non-empty description parts with commas. It then
 * picks a result icon from ranges of the result type, shows a signed total, and spawns tile views
 * into the put and hand zones. The head image arrives later through a coroutine that polls
 * GameRoom until the player's texture exists. SetInfo reads GameRoom.Instance settings throughout,
 * so the room must be set up before it is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameSettleAccountsItemController : MonoBehaviour {

	[SerializeField]
	private RawImage headIcon;

	[SerializeField]
	private Text nameText;

	[SerializeField]
	private Text descText;

	[SerializeField]
	private Text piaoPoint;

	[SerializeField]
	private Text gangPoint;

	[SerializeField]
	private Text fanPoint;

	[SerializeField]
	private Text otherPoint;

	[SerializeField]
	private Text allPoint;

	[SerializeField]
	private Image huTupeIcon;

	[SerializeField]
	private Transform putZone;

	[SerializeField]
	private Transform handZone;

	[SerializeField]
	private MahjongItemConfig config;

	public void SetInfo(GameSettleAccountsData gsad) {

		GameSettleAccountsMahjongData data = gsad.data;
		// A max of 0 means no cap; with max 8, an allFan of 10 shows as 8 and an allFan of 5 stays
		// 5.
		int fanVal = data.allFan;
		if(GameRoom.Instance.GetRoomSettingMaxFanVal != 0 && fanVal > GameRoom.Instance.GetRoomSettingMaxFanVal) {
			fanVal = GameRoom.Instance.GetRoomSettingMaxFanVal;
		}

		nameText.text = gsad.playerInfo.NickName;

		piaoPoint.text = string.Format("漂：{0}", data.piaoPoint);
		gangPoint.text = string.Format("杠：{0}", data.gangPoint);
		// The third point text depends on the room type, and any other type blanks it.
		if(GameRoom.Instance.GetRoomSettingTypeVal == RoomSettingData.SHU_KAN) {
			otherPoint.text = string.Format("坎：{0}", data.kanPoint);
		} else if(GameRoom.Instance.GetRoomSettingTypeVal == RoomSettingData.MAI_MA) {
			otherPoint.text = string.Format("马：{0}", data.luckyMahjongPoint);
		} else {
			otherPoint.text = string.Empty;
		}

		fanPoint.text = string.Format("番：{0}", fanVal);

		List<string> desc = new List<string>();
		desc.Add(gsad.data.isLiang ? "亮牌x2" : string.Empty);
		desc.Add(MahjongHelper.GangKaiToLanguage(gsad.data.resultType, MahjongHelper.GetGangKaiFan(GameRoom.Instance.GetRoomSettingGangKai, gsad.data.resultType)));
		desc.Add(MahjongHelper.HuDataArrayToHuTypLanguages(data.datas, data.fanPoint));
		// Empty parts are skipped and the comma goes only between kept parts, so ["", "A", "B"]
		// becomes "A,B" with no leading comma.
		int cnt = 0;
		descText.text = string.Empty;
		for(int i = 0; i < desc.Count; i++) {
			if(string.IsNullOrEmpty(desc[i])) {
				continue;
			}
			else {
				if(cnt > 0) {
					descText.text += ",";
				}
				descText.text += desc[i];
				cnt++;
			}
		}

		// 特殊
		// 1:放炮
		if(gsad.data.resultType == SettleConstants.GUN || (gsad.data.resultType >= SettleConstants.GANG_GUN_1 && gsad.data.resultType <= SettleConstants.GANG_GUN_12) || (gsad.data.resultType >= SettleConstants.BA_GANG_GUN_1 && gsad.data.resultType <= SettleConstants.BA_GANG_GUN_12)) {
			// Each check that matches overwrites the icon sprite, so the last matching one is
			// shown; if none match, the icon is not touched.
			SetHuTypeIcon("fangpao");
		}
		// 2:胡牌
		if(gsad.data.resultType == SettleConstants.CATCH_GUN || (gsad.data.resultType >= SettleConstants.CATCH_GANG_GUN_1 && gsad.data.resultType <= SettleConstants.CATCH_GANG_GUN_12) || (gsad.data.resultType >= SettleConstants.CATCH_BA_GANG_1 && gsad.data.resultType <= SettleConstants.CATCH_BA_GANG_12)) {
			SetHuTypeIcon("hu");
		}
		// 3:自摸
		if(gsad.data.resultType == SettleConstants.SELF_FEEL || (gsad.data.resultType >= SettleConstants.GANG_FLOWER_1 && gsad.data.resultType <= SettleConstants.GANG_FLOWER_12)) {
			SetHuTypeIcon("zimo");
		}

		// The sign is written by hand and the number through Abs, so -3 shows as "总分-3", 5 as
		// "总分+5" and 0 as "总分0".
		string signStr = string.Empty;
		if(data.point > 0) {
			signStr = "+";
		} else if(data.point < 0) {
			signStr = "-";
		}

		allPoint.text = string.Format("总分{0}{1}", signStr, Mathf.Abs(data.point));

		SetMahjongs(gsad.putMahjongs, gsad.handMahjongs);

		// The head image is requested only when a URL is set; otherwise headIcon keeps its prefab
		// state.
		if(!string.IsNullOrEmpty(gsad.playerInfo.HeadImgURL)) {
			StartCoroutine(WaitHeadImg(gsad.playerInfo.PlayID));
		}
	}

	/// <summary>
	/// Each tile view gets its index within its own list plus the shared config. An empty put list
	/// hides putZone, while handZone stays visible even when empty.
	/// </summary>
	private void SetMahjongs(List<MahjongData> putVals, List<MahjongData> handVals) {
		// put
		for(int i = 0; i < putVals.Count; i++) {
			MahjongItemController mic = MahjongHelper.IntantiateMahjongItem(putZone);
			mic.Init(i, config);
			mic.SetMahjongItem(putVals[i]);
		}

		if(putVals == null || putVals.Count == 0) {
			putZone.gameObject.SetActive(false);
		}

		// hand
		for(int i = 0; i < handVals.Count; i++) {
			MahjongItemController mic = MahjongHelper.IntantiateMahjongItem(handZone);
			mic.Init(i, config);
			mic.SetMahjongItem(handVals[i]);
		}
	}

	/// <summary>
	/// Sets the type of the hu.
	/// </summary>
	/// <param name="name">Name.</param>
	private void SetHuTypeIcon(string name) {
		// SetNativeSize runs after the sprite swap so the image takes the new sprite's size.
		huTupeIcon.gameObject.SetActive(true);
		huTupeIcon.sprite = MahjongHelper.Instance.LanguageSpriteName(name);
		huTupeIcon.SetNativeSize();
	}

	/// <summary>
	/// Sets the head image.
	/// </summary>
	/// <param name="tex">Tex.</param>
	private void SetHeadImg(Texture2D tex) {
		// A null texture leaves headIcon as it was.
		if(tex != null) {
			headIcon.gameObject.SetActive(true);
			headIcon.texture = tex;
		}
	}

	/// <summary>
	/// Waits one frame per loop with no timeout. It ends only when the texture exists or when the
	/// coroutine stops along with this component.
	/// </summary>
	private System.Collections.IEnumerator WaitHeadImg(int playerId) {
		while(GameRoom.Instance.GetPlayerHeadTex(playerId) == null) {
			yield return 0;
		}

		SetHeadImg(GameRoom.Instance.GetPlayerHeadTex(playerId));
	}

}
