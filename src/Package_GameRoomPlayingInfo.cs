/*
 * Parses the state of a game in progress. The gameId is read first. Only for gameId 2, the body
 * continues with the first player's id, a points array, a short-prefixed map of player id to tile
 * list, and a short-prefixed list of player actions. Each action's layout depends on its action
 * type, which decides how many arrays follow. Other gameIds read nothing more and leave gameIdBase
 * untouched.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 游戏房间玩家信息
/// </summary>
public class Package_GameRoomPlayingInfo : Package_Base {

	private const short opcode = 0xe;

	/// <summary>
	/// 接收到的数据结构体
	/// </summary>
	public Receive receive;

    public class GameIdBase
    {

    }

    public class GameId_2 : GameIdBase
    {
        public int firstPlayerId;

        public List<int> points;

        public Dictionary<int, List<int>> playerMahjongVals;

        public List<GameId_2_ActionData> playerActions;
    }

    /// <summary>
    /// Holds one player action. mahjongVals has a single entry for every action type except CHI and
    /// LIANG, which carry a full array.
    /// </summary>
    public struct GameId_2_ActionData
    {
        public int playerId;
        public int actionType;
        public List<int> mahjongVals;
        public List<int> huVals;
    }

    #region Override
    public override int Opcode()
	{
		return opcode;
	}

    public override void ReceivePackage(ByteBuffer buffer)
    {
        receive.gameId = buffer.ReadInt();
        // For gameId 2 the body is parsed into GameId_2, so consumers cast gameIdBase to GameId_2.
        if (receive.gameId == 2)
        {
            GameId_2 gameId_2 = new GameId_2();

            gameId_2.firstPlayerId = buffer.ReadInt();

            gameId_2.points = new List<int>(buffer.ReadByteArray2IntArray());

            // The map count is a short; zero or a negative value leaves the dictionary empty.
            int playerMahjongVals_length = buffer.ReadShort();
            gameId_2.playerMahjongVals = new Dictionary<int, List<int>>();
            for (int i = 0; i < playerMahjongVals_length; i++)
            {
                int playerId = buffer.ReadInt();
                List<int> vals = new List<int>(buffer.ReadByteArray2IntArray());

                // Dictionary.Add throws ArgumentException if the same player id appears twice in
                // the map.
                gameId_2.playerMahjongVals.Add(playerId, vals);
            }

            // A zero or negative count leaves playerActions empty.
            short playerActions_length = buffer.ReadShort();
            gameId_2.playerActions = new List<GameId_2_ActionData>();
            for (int i = 0; i < playerActions_length; i++)
            {
                GameId_2_ActionData data;
                data = new GameId_2_ActionData();
                data.playerId = buffer.ReadInt();
                data.actionType = buffer.ReadByte();
                // This byte is always consumed. It becomes the single tile value only for actions
                // other than CHI and LIANG.
                int mahjongVal = buffer.ReadByte();
                // CHI and LIANG carry a tile array instead, and LIANG adds a second array. huVals stays
                // null for every other action.
                if (data.actionType == (int)MahjongHelper.PlayerActionType.CHI || data.actionType == (int)MahjongHelper.PlayerActionType.LIANG)
                {
                    // For CHI and LIANG, the single byte read above is discarded and this array
                    // takes its place.
                    data.mahjongVals = new List<int>(buffer.ReadByteArray2IntArray());
                    if (data.actionType == (int)MahjongHelper.PlayerActionType.LIANG)
                    {
                        data.huVals = new List<int>(buffer.ReadByteArray2IntArray());
                    }
                }
                else
                {
                    // Example: an action that is neither CHI nor LIANG, with tile byte 17, yields
                    // a mahjongVals list holding just 17.
                    data.mahjongVals = new List<int>();
                    data.mahjongVals.Add(mahjongVal);
                }

                gameId_2.playerActions.Add(data);
            }

            // This assignment runs only after the whole body has parsed, so an exception mid-parse
            // leaves gameIdBase as it was.
            receive.gameIdBase = gameId_2;
        }

    }
    #endregion
    #region struct

    public struct Receive
	{
        public int gameId;

        public GameIdBase gameIdBase;
    }
	#endregion
}
