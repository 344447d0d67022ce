/*
 * Renders a meld group into a fixed set of Image slots, using laid-down sprites for the configured
 * bearing.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MahjongPutItemController : MonoBehaviour {
	public MahjongHelper.BearingType bearingType;
	public Image[] items;

	private MahjongPutData mahjongPutData;

	public MahjongPutData MPD{
		get{return mahjongPutData;}
	}

	/// <summary>
	/// CHI draws each listed tile, and PENG fills three slots with the first tile. BA_GANG and
	/// MING_GANG also activate and fill the fourth slot. AN_GANG draws slots 0 to 2 face down with
	/// no resource name, and the fourth slot is face up only when the first tile's value is
	/// non-zero.
	/// </summary>
	public void SetInfo(MahjongPutData mpd) {
		this.mahjongPutData = mpd;
		List<MahjongData> mds = mahjongPutData.datas;

		switch(mahjongPutData.putType){
		case MahjongHelper.PutType.CHI:
			for(int i=0;i<mds.Count;i++){
				items[i].sprite = MahjongHelper.Instance.SpriteName(MahjongHelper.StateType.DONW,bearingType,mds[i].ResourceName);
			}
			break;
		case MahjongHelper.PutType.PENG:
			for(int i=0;i<3;i++){
				items[i].sprite = MahjongHelper.Instance.SpriteName(MahjongHelper.StateType.DONW,bearingType,mds[0].ResourceName);
			}
			break;
		case MahjongHelper.PutType.BA_GANG:
		case MahjongHelper.PutType.MING_GANG:
			for(int i=0;i<4;i++){
				if(i == 3){
					items[i].gameObject.SetActive(true);
				}
				items[i].sprite = MahjongHelper.Instance.SpriteName(MahjongHelper.StateType.DONW,bearingType,mds[0].ResourceName);
			}
			break;
		case MahjongHelper.PutType.AN_GANG:
			for(int i=0;i<4;i++){
				MahjongHelper.StateType stateType = MahjongHelper.StateType.DOWN_UNKNOW;
				string resName = string.Empty;
				if(i == 3){
					items[i].gameObject.SetActive(true);
				}
				if(mds[0].DataVal!=0 &&  i == 3){
					stateType = MahjongHelper.StateType.DONW;
					resName = mds[0].ResourceName;
				}
				items[i].sprite  = MahjongHelper.Instance.SpriteName(stateType,bearingType,resName);
			}
			break;
		}
	}
}
