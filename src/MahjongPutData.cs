/*
 * Holds one meld group as a type plus the tile data it was built from. SetPutMahjongData maps a
 * player action code to a group type and looks up each value in MahjongDB. The other methods
 * expand the group into tiles, count how many hand tiles it uses, strip those tiles from a hand
 * list, and compare groups by type and ordered values.
 */
using UnityEngine;
using System.Collections.Generic;

public class MahjongPutData {
	public MahjongHelper.PutType putType;
	public List<MahjongData> datas;

	public MahjongPutData(){
		this.putType = MahjongHelper.PutType.NONE;
		this.datas = new List<MahjongData> ();
	}

	public bool IsGangType{
		get{ return putType==MahjongHelper.PutType.BA_GANG || putType==MahjongHelper.PutType.AN_GANG || putType == MahjongHelper.PutType.MING_GANG;}
	}

	public List<MahjongData> OriginalData{
		get{return datas;}
	}

	public void SetPutMahjongData(int type,List<int> mahjongVals){
		SetPutType (type);

		for (int i = 0; i < mahjongVals.Count; i++) {
			MahjongData mahjongData = MahjongDB.Instance.Get(mahjongVals[i]);
			datas.Add(mahjongData);
		}
	}

	/// <summary>
	/// A MING_GAMG action on a group already typed PENG becomes BA_GANG, and otherwise MING_GANG;
	/// action codes without a case leave the type unchanged.
	/// </summary>
	public void SetPutType(int type){
		switch ((MahjongHelper.PlayerActionType)type) {
		case MahjongHelper.PlayerActionType.CHI:
			putType = MahjongHelper.PutType.CHI;
			break;
		case MahjongHelper.PlayerActionType.PENG:
			putType = MahjongHelper.PutType.PENG;
			break;
		case MahjongHelper.PlayerActionType.MING_GAMG:
			if(putType == MahjongHelper.PutType.PENG)
			{
				putType = MahjongHelper.PutType.BA_GANG;
			} else {
				putType = MahjongHelper.PutType.MING_GANG;
			}
			break;
		case MahjongHelper.PlayerActionType.AN_GANG:
			putType = MahjongHelper.PutType.AN_GANG;
			break;
		}
	}

	/// <summary>
	/// Edits mds in place. With isContains, tiles are matched by value: one per listed value for
	/// NONE, otherwise CalcRemoveCount copies of the first value, so a PENG of value v removes two
	/// v tiles; the list is then sorted. Without isContains, that many entries are cut from the end
	/// regardless of value.
	/// </summary>
	public void RemoveMahjongDatas(List<MahjongData> mds,bool isContains){
		if (isContains) {
			if(putType == MahjongHelper.PutType.NONE){
				for(int i=0;i<datas.Count;i++){
					for(int j=0;j<mds.Count;j++){
						if(datas[i].DataVal == mds[j].DataVal){
							mds.RemoveAt(j);
							break;
						}
					}
				}
			} else {
				int count = CalcRemoveCount();
				for(int i=0;i<count;i++){
					for(int j=0;j<mds.Count;j++){
						if(datas[0].DataVal == mds[j].DataVal){
							mds.RemoveAt(j);
							break;
						}
					}
				}

			}
			mds.Sort(MahjongData.Sort);
		} else {
			int count = CalcRemoveCount();
			mds.RemoveRange(mds.Count - count,count);
		}
	}

	/// <summary>
	/// CHI and NONE keep their listed tiles, while PENG repeats the first tile 3 times and each
	/// gang repeats it 4 times.
	/// </summary>
	public List<MahjongData> ToMahjongData(){
		List<MahjongData> mds = new List<MahjongData> ();
		if (putType == MahjongHelper.PutType.NONE || putType == MahjongHelper.PutType.CHI) {
			mds.AddRange (datas);
		} else {
			int count = 0;
			switch(putType){
			case MahjongHelper.PutType.PENG:
				count = 3;
				break;
			case MahjongHelper.PutType.MING_GANG:
			case MahjongHelper.PutType.AN_GANG:
			case MahjongHelper.PutType.BA_GANG:
				count = 4;
				break;
			default:
				break;
			}

			for(int i=0;i<count;i++){
				mds.Add(datas[0]);
			}
		}
		return mds;
	}

	public bool HasGang(){
		return putType == MahjongHelper.PutType.AN_GANG || putType == MahjongHelper.PutType.MING_GANG
			|| putType == MahjongHelper.PutType.BA_GANG;
	}

	/// <summary>
	/// True only for the same type, the same length and equal values in the same order.
	/// </summary>
	public bool DataEquals(MahjongPutData mpd){
		if (putType == mpd.putType
		    && datas.Count == mpd.OriginalData.Count) {
			for(int i=0;i<datas.Count;i++){
				if(datas[i].DataVal != mpd.OriginalData[i].DataVal){
					return false;
				}
			}

			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Hand tiles each group type uses: 1 for BA_GANG, 2 for PENG, 3 for MING_GANG, 4 for AN_GANG
	/// and 0 otherwise.
	/// </summary>
	private int CalcRemoveCount(){
		int count = 0;
		switch(putType){
		case MahjongHelper.PutType.BA_GANG:
			count = 1;
			break;
		case MahjongHelper.PutType.PENG:
			count = 2;
			break;
		case MahjongHelper.PutType.MING_GANG:
			count = 3;
			break;
		case MahjongHelper.PutType.AN_GANG:
			count = 4;
			break;
		default:
			break;
		}

		return count;
	}
}
