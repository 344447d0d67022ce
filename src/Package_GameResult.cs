/*
 * Parses a final result table: the owner's player id, a restart room card byte, the current and
 * maximum game counts, then a short-prefixed list of per-player rows. Each row is two ints, player
 * id and point, followed by five one-byte counts.
 */
using UnityEngine;
using System.Collections.Generic;

public class Package_GameResult : Package_Base {

	private const short opcode = 0x14;

    /// <summary>
    /// 接收到的数据结构体
    /// </summary>
    public Receive receive;

	#region Override
	public override int Opcode()

	{
		return opcode;
	}

    public override void ReceivePackage(ByteBuffer buffer)
    {
        receive.ownerPlayerId = buffer.ReadInt();
        receive.restartRoomCard = buffer.ReadByte();

        receive.curGameCount = buffer.ReadInt();
        receive.maxGameCount = buffer.ReadInt();

        // The list is recreated on each call, so rows from an earlier parse are not kept.
        receive.datas = new List<ResultData>();

        // A zero or negative length leaves datas empty.
        short length = buffer.ReadShort();

        for (int i = 0; i < length; i++)
        {
            ResultData data;
            data = new ResultData();
            data.playerId = buffer.ReadInt();
            data.point = buffer.ReadInt();

            // Each count takes one byte, so it can only hold values from 0 to 255.
            data.zimoCount = buffer.ReadByte();
            data.huCount = buffer.ReadByte();
            data.fangpaoCount = buffer.ReadByte();
            data.anGangCount = buffer.ReadByte();
            data.mingGangCount = buffer.ReadByte();

            receive.datas.Add(data);
        }
    }
    #endregion
    #region struct

    public struct Receive
	{
        public int ownerPlayerId;

        public byte restartRoomCard;

        public int curGameCount;

        public int maxGameCount;

        public List<ResultData> datas;
    }

    public struct ResultData
    {
        public int playerId;
        public int point;

        public byte zimoCount;
        public byte huCount;
        public byte fangpaoCount;
        public byte anGangCount;
        public byte mingGangCount;
    }
	#endregion
}
