/*
 * Holds one round of a room's play log (its log ID, time and per-player results), with a
 * comparison that orders rounds newest first; LobbyPlayLog itself has no members.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public struct PlayLogNodePlayerData
{
	public string mahjongLogId;
	public int	  time;
	public List<PlayLogNodePlayerInfo> datas;

	// 排序函数
	public static int Sort( PlayLogNodePlayerData l, PlayLogNodePlayerData r )
	{
		// Sorts by time, newest first: when l is earlier it returns 1, so l goes after r, and
		// equal times return 0.
		int val = 0;
		if (l.time < r.time)
		{
			val = 1;
		}
		else if (l.time > r.time)
		{
			val = -1;
		}
		return val;
	}
}

public class LobbyPlayLog 
{
}
