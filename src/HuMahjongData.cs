/*
 * Holds jiang, other and a list of shun groups, all empty at first; LogStr flattens the groups to
 * print "[jiang] - [shun tiles] - other".
 */
using System.Collections.Generic;

public class HuMahjongData {

	public List<MahjongData> jiang;
	public List<MahjongData> other;
	public List<List<MahjongData>> all_shun;

	public HuMahjongData() {
		jiang = new List<MahjongData>();
		other = new List<MahjongData>();
		all_shun = new List<List<MahjongData>>();
	}

	public string LogStr() {
		List<MahjongData> l = new List<MahjongData>();
		for(int i = 0; i < all_shun.Count; i++) {
			l.AddRange(all_shun[i]);
		}
		return string.Format("[{0}] - [{1}] - {2}", MahjongData.LogStr(jiang), MahjongData.LogStr(l), MahjongData.LogStr(other));
	}

}
