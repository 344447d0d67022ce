/*
 * Reads one player's estimate counts as three ints: player id, then praise, then trample.
 */
using UnityEngine;

/// <summary>
/// 更新玩家评价
/// </summary>
public class Package_UpdatePlayerEstimate : Package_Base {

	private const short opcode = 0x17;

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
        receive.playerId = buffer.ReadInt();
        // praise comes before trample, so swapping these two reads would swap the counts.
        receive.praise = buffer.ReadInt();
        receive.trample = buffer.ReadInt();
    }
    #endregion
    #region struct

    public struct Receive
	{
        public int playerId;
        public int praise;
        public int trample;
    }
	#endregion
}
