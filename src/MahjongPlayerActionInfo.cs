/*
 * Plain holder of a player's id, action type and two int lists, which start null.
 */
using UnityEngine;
using System.Collections.Generic;

public class MahjongPlayerActionInfo {
	public int actionPlayerId;
	public int actionType;
	public List<int> actionMahjongVals;
	public List<int> actionHuVals;

	public MahjongPlayerActionInfo() {
	}
}
