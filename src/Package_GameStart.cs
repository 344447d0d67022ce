/*
 * Parses a game-start message: a gameId, then, for gameId 2 only, the first player's id followed
 * by two short-prefixed byte lists, points and then mahjongVals. Both lists are filled one byte at
 * a time in the order received.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 游戏开始
/// </summary>
public class Package_GameStart : Package_Base {

	private const short opcode = 0xb;

	/// <summary>
	/// 接收到的数据结构体
	/// </summary>
	public Receive receive;

    public class GameIdBase
    {
        public int firstPlayerId;
    }

    public class GameId_2 : GameIdBase
    {
        public List<int> points;

        public List<int> mahjongVals;
    }

    #region Override
    public override int Opcode()
	{
		return opcode;
	}

    public override void ReceivePackage(ByteBuffer buffer)
    {
        receive.gameId = buffer.ReadInt();
        if (receive.gameId == 2)
        {
            GameId_2 gameId_2 = new GameId_2();
            gameId_2.firstPlayerId = buffer.ReadInt();

            gameId_2.points = new List<int>();
            gameId_2.mahjongVals = new List<int>();

            // A zero or negative length skips the loop and leaves points empty.
            short length = buffer.ReadShort();
            for (int i = 0; i < length; i++)
            {
                gameId_2.points.Add(buffer.ReadByte());
            }

            // length is reused for the second list's own prefix, which is read only after all the
            // point bytes are consumed.
            length = buffer.ReadShort();
            for (int i = 0; i < length; i++)
            {
                gameId_2.mahjongVals.Add(buffer.ReadByte());
            }

            // Other gameIds leave gameIdBase unchanged.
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
