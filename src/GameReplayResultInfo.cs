/*
 * Holds one player's replay result and converts it to GameSettleAccountsMahjongData by copying
 * every field one to one.
 */
using UnityEngine;
using System.Collections.Generic;

public struct GameReplayResultInfo
{
	public int playerId;
	public bool isLiang;
	public byte resultType;
	public int allFan;
	public int curFan;
	public int point;
	public int fanPoint;
	public int gangPoint;
	public int kanPoint;
	public int piaoPoint;
	public int luckyMahjongPoint;
	public Dictionary<int,int> datas;

	/// <summary>
	/// datas goes into a new Dictionary, so the two objects don't share it; on a default struct
	/// datas is null, and that copy constructor then throws ArgumentNullException.
	/// </summary>
	public GameSettleAccountsMahjongData ToGameSettleAccountsMahjongData()
	{
		return new GameSettleAccountsMahjongData {
			playerId = playerId,
			isLiang = isLiang,
			resultType = resultType,
			allFan = allFan,
			curFan = curFan,
			point = point,
			fanPoint = fanPoint,
			gangPoint = gangPoint,
			kanPoint = kanPoint,
			piaoPoint = piaoPoint,
			luckyMahjongPoint = luckyMahjongPoint,
			datas = new Dictionary<int,int>(datas)
		};
	}
}
