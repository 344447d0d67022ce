/*
 * Parses an end-of-round settlement message: a time, the current game count and a gameId. Only for
 * gameId 2, these are followed by a lucky tile value and a short-prefixed list of per-player
 * settlement records. Each record holds fixed int, bool and byte fields, a short-prefixed list of
 * tile bytes, eight point ints and a short-prefixed byte-to-int map. For other gameIds nothing
 * after gameId is read.
 */
using UnityEngine;
using System.Collections.Generic;

public class Package_GameEnd : Package_Base {

	private const short opcode = 0xc;

	/// <summary>
	/// 接收到的数据结构体
	/// </summary>
	public Receive receive;

    public class GameIdBase
    {
        
    }

    public class GameId_2 : GameIdBase
    {
        public int luckyMahjongVal;

        public List<GameSettleAccountsMahjongData> datas;
    }

    #region Override
    public override int Opcode()

	{
		return opcode;
	}

    public override void ReceivePackage(ByteBuffer buffer)
    {
        receive.time = buffer.ReadInt();

        receive.curGameCount = buffer.ReadInt();

        receive.gameId = buffer.ReadInt();
        // Other gameIds leave gameIdBase unchanged: null on a fresh instance, or the previous
        // round's object on a reused one.
        if (receive.gameId == 2)
        {
            GameId_2 gameId_2 = new GameId_2();

            gameId_2.luckyMahjongVal = buffer.ReadByte();

            gameId_2.datas = new List<GameSettleAccountsMahjongData>();

            // A count of zero or a negative short skips the loop and yields an empty list.
            short datas_length = buffer.ReadShort();

            for (int i = 0; i < datas_length; i++)
            {
                GameSettleAccountsMahjongData data;
                data = new GameSettleAccountsMahjongData();
                data.playerId = buffer.ReadInt();
                data.totalPoint = buffer.ReadInt();
                data.isLiang = buffer.ReadBool();
                data.resultType = buffer.ReadByte();
                data.huVal = buffer.ReadByte();

                data.mahjongVals = new List<int>();
                short vals_length = buffer.ReadShort();
                for (int j = 0; j < vals_length; j++)
                {
                    // Each tile value takes one byte on the wire.
                    data.mahjongVals.Add(buffer.ReadByte());
                }

                data.allFan = buffer.ReadInt();
                data.curFan = buffer.ReadInt();
                data.point = buffer.ReadInt();
                data.fanPoint = buffer.ReadInt();
                data.gangPoint = buffer.ReadInt();
                data.kanPoint = buffer.ReadInt();
                data.piaoPoint = buffer.ReadInt();
                data.luckyMahjongPoint = buffer.ReadInt();

                short extraDatas_length = buffer.ReadShort();

                data.datas = new Dictionary<int, int>();
                for (int j = 0; j < extraDatas_length; j++)
                {
                    // Dictionary.Add throws ArgumentException if the same key byte appears twice
                    // within one record.
                    data.datas.Add(buffer.ReadByte(), buffer.ReadInt());
                }

                gameId_2.datas.Add(data);
            }

            receive.gameIdBase = gameId_2;
        }
    }
    #endregion
    #region struct
    
	public struct Receive
	{
        public int time;

        public int curGameCount;

        public int gameId;
        public GameIdBase gameIdBase;
    }
	#endregion
}
