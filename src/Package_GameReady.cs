/*
 * Sends a ready or cancel-ready flag, and reads back a player id with that player's ready flag.
 */
using UnityEngine;

/// <summary>
/// 游戏准备
/// </summary>
public class Package_GameReady : Package_Base {

	private const short opcode = 0xa;

	public Send send;

	public Receive receive;

	#region Override
	public override int Opcode()
	{
		return opcode;
	}

	public override ByteBuffer SendPackage()
	{
		ByteBuffer buffer = ByteBuffer.Allocate(4);
		buffer.WriteShort(opcode);
        // Only the flag follows the opcode; the request names no player.
        buffer.WriteBool(send.ready);

        return buffer;
	}

	public override void ReceivePackage(ByteBuffer buffer)
	{
        // playerId is read before is_ready, and the two reads must keep this order to match the
        // layout.
        receive.playerId = buffer.ReadInt();
        receive.is_ready = buffer.ReadBool();
	}
	#endregion
	#region struct

	public struct Send
	{
        ///准备/取消准备
        public bool ready;
    }

	public struct Receive
	{
        /// 玩家ID
        public int playerId;
        //玩家准备
        public bool is_ready;
    }
	#endregion
}
