/*
 * Pairs two tile lists, jiang and other, both created empty, and prints them as "[jiang] - other"
 * for logging.
 */
using System.Collections.Generic;

public class CheckJiangMahjongData {
	public List<MahjongData> jiang;
	public List<MahjongData> other;

	public CheckJiangMahjongData() {
		jiang = new List<MahjongData>();
		other = new List<MahjongData>();
	}

	public string LogStr() {
		return string.Format("[{0}] - {1}", MahjongData.LogStr(jiang), MahjongData.LogStr(other));
	}
}
