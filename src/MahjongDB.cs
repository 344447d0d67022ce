/*
 * Holds the table of mahjong tile values, built once in the constructor, which also points the
 * static Instance at the newest MahjongDB. Get looks up a value and returns clone() of the stored
 * entry, or a new placeholder when the value is absent. GetKeys returns the table's keys in a
 * fresh list.
 */
using UnityEngine;
using System.Collections.Generic;

public class MahjongDB
{
	public enum MahjongType
	{
		WAN,
		TONG,
		TIAO,
		ZHONG_FA_BAI,
		DONG_NAN_XI_BEI
	}
	private static MahjongDB self;
	Dictionary<int, MahjongData> mahjong_db;
	public MahjongDB()
	{
		self = this;
		mahjong_db = new Dictionary<int, MahjongData> ();
		InitMahjongDB ();
	}

	/// <summary>
	/// Null until a MahjongDB has been constructed; each new construction replaces it.
	/// </summary>
	public static MahjongDB Instance {
		get {
			return self;
		}
	}

	/// <summary>
	/// An absent value, such as 10 or 32, which fall between the groups, returns new MahjongData(0,
	/// string.Empty) instead of null, so callers never receive null.
	/// </summary>
	public MahjongData Get(int val)
	{
		MahjongData ret = null;
		if (mahjong_db.ContainsKey (val)) {
			ret = mahjong_db [val].clone ();
		} else {
			// 获取失敗ならダミーを返却する.
			ret = new MahjongData (0, string.Empty);
		}
		return ret;
	}

	public List<int> GetKeys(){
		// The list is new, so changing it leaves the table untouched.
		return new List<int> (mahjong_db.Keys);
	}

	/// <summary>
	/// Values are grouped by tens, with matching name prefixes: 1 to 9 are wan_, 11 to 19 are
	/// tong_, 21 to 29 are suo_, then 31, 33 and 35 and 41 to 47 in steps of two carry zi_ names.
	/// Dictionary.Add throws on a repeated key, so each value may appear only once.
	/// </summary>
	private void InitMahjongDB()
	{
		mahjong_db.Add (1,new MahjongData(1,"wan_1"));
		mahjong_db.Add (2,new MahjongData(2,"wan_2"));
		mahjong_db.Add (3,new MahjongData(3,"wan_3"));
		mahjong_db.Add (4,new MahjongData(4,"wan_4"));
		mahjong_db.Add (5,new MahjongData(5,"wan_5"));
		mahjong_db.Add (6,new MahjongData(6,"wan_6"));
		mahjong_db.Add (7,new MahjongData(7,"wan_7"));
		mahjong_db.Add (8,new MahjongData(8,"wan_8"));
		mahjong_db.Add (9,new MahjongData(9,"wan_9"));

		mahjong_db.Add (11,new MahjongData(11,"tong_1"));
		mahjong_db.Add (12,new MahjongData(12,"tong_2"));
		mahjong_db.Add (13,new MahjongData(13,"tong_3"));
		mahjong_db.Add (14,new MahjongData(14,"tong_4"));
		mahjong_db.Add (15,new MahjongData(15,"tong_5"));
		mahjong_db.Add (16,new MahjongData(16,"tong_6"));
		mahjong_db.Add (17,new MahjongData(17,"tong_7"));
		mahjong_db.Add (18,new MahjongData(18,"tong_8"));
		mahjong_db.Add (19,new MahjongData(19,"tong_9"));

		mahjong_db.Add (21,new MahjongData(21,"suo_1"));
		mahjong_db.Add (22,new MahjongData(22,"suo_2"));
		mahjong_db.Add (23,new MahjongData(23,"suo_3"));
		mahjong_db.Add (24,new MahjongData(24,"suo_4"));
		mahjong_db.Add (25,new MahjongData(25,"suo_5"));
		mahjong_db.Add (26,new MahjongData(26,"suo_6"));
		mahjong_db.Add (27,new MahjongData(27,"suo_7"));
		mahjong_db.Add (28,new MahjongData(28,"suo_8"));
		mahjong_db.Add (29,new MahjongData(29,"suo_9"));

		mahjong_db.Add (31,new MahjongData(31,"zi_zhong"));
		mahjong_db.Add (33,new MahjongData(33,"zi_fa"));
		mahjong_db.Add (35,new MahjongData(35,"zi_bai"));

		mahjong_db.Add (41,new MahjongData(41,"zi_dong"));
		mahjong_db.Add (43,new MahjongData(43,"zi_nan"));
		mahjong_db.Add (45,new MahjongData(45,"zi_xi"));
		mahjong_db.Add (47,new MahjongData(47,"zi_bei"));
	}
}
