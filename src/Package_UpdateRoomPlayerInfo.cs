/*
 * Parses the full list of players in a room into PlayerRoomInfo objects. A short count is followed
 * by one fixed-layout record per player. Each record is built in order and appended to
 * receive.playerInfos, which is recreated on every call.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 更新房间玩家信息
/// </summary>
public class Package_UpdateRoomPlayerInfo : Package_Base {

	private const short opcode = 0x9;

	public Receive receive;

	#region Override
	public override int Opcode()
	{
		return opcode;
	}

    public override void ReceivePackage(ByteBuffer buffer)
    {
        receive.playerInfos = new List<PlayerRoomInfo>();
        // A zero or negative count yields an empty list.
        int count = buffer.ReadShort();

        for (int i = 0; i < count; i++)
        {
            int playerId = buffer.ReadInt();
            // The first string of each record is read and dropped. It must still be consumed so
            // that the following fields line up.
            buffer.ReadString();
            string nickname = buffer.ReadString();
            string headimgurl = buffer.ReadString();
            int sex = buffer.ReadByte();
            int estimate_praise = buffer.ReadInt();
            int estimate_trample = buffer.ReadInt();
            string ip = buffer.ReadString();
            bool ready = buffer.ReadBool();
            int point = buffer.ReadInt();

            // Estimate, IP and point are not constructor arguments, so they are applied through
            // separate calls after construction.
            var info = new PlayerRoomInfo(playerId, nickname, headimgurl, sex, ready);
            info.SetEstimate(estimate_praise, estimate_trample);
            info.SetPlayerIP(ip);
            info.point = point;

            receive.playerInfos.Add(info);
        }
    }
    #endregion
    #region struct
    
    public struct Receive
	{
        /// <summary>
        /// 玩家信息
        /// </summary>
        public List<PlayerRoomInfo> playerInfos;
    }
	#endregion
}
