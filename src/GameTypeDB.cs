/*
 * Keeps the list of game types. The constructor stores itself as Instance and loads the entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameTypeDB
{
	private static GameTypeDB self;
	public struct TypeInfo
	{
		public int gameId;
		public string gameName;
	}
	public List<TypeInfo> gameTypes;
	public GameTypeDB()
	{
		self = this;
		gameTypes = new List<TypeInfo> ();
		reload ();
	}

	public static GameTypeDB Instance {
		get {
			return self;
		}
	}
	/// <summary>
	/// Appends without clearing, so each extra call adds a duplicate entry.
	/// </summary>
	public void reload()
	{
		TypeInfo t;
		t.gameId = 2;
		t.gameName = "孝感卡五星";
		gameTypes.Add (t);
	}
}
