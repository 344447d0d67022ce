/*
 * Sends a player id to start breaking up the room and reads back a player id.
 */
using UnityEngine;

/// <summary>
/// 玩家开始解散房间
/// </summary>
public class Package_PlayerBeginBreakRoom : Package_Base {

	private const short opcode = 0x11;

    public Send send;

    public Receive receive;

    #region Override
    public override int Opcode()
	{
		return opcode;
	}

    public override ByteBuffer SendPackage()
    {
        ByteBuffer buffer = ByteBuffer.Allocate(4 + 4);
        buffer.WriteShort(opcode);
        // The request body is a single int after the opcode, and the reply mirrors it with one
        // int.
        buffer.WriteInt(send.playerId);

        return buffer;
    }

    public override void ReceivePackage(ByteBuffer buffer)
    {
        receive.playerId = buffer.ReadInt();
    }
    #endregion
    #region struct

    public struct Send
    {
        public int playerId;
    }

    public struct Receive
    {
        public int playerId;
    }
	#endregion
}
