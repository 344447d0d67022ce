/*
 * Sends a player's answer to a room break-up request and reads back the same kind of answer. Both
 * directions use one layout: a player id int, then a bool state.
 */
using UnityEngine;

/// <summary>
/// 玩家申请解散房间回应
/// </summary>
public class Package_PlayerBreakRoom : Package_Base {

	private const short opcode = 0x12;

    public Send send;

	public Receive receive;

	#region Override
	public override int Opcode()

	{
		return opcode;
	}

    public override ByteBuffer SendPackage()
    {
        ByteBuffer buffer = ByteBuffer.Allocate(4 + 4 + 4);
        buffer.WriteShort(opcode);
        buffer.WriteInt(send.playerId);
        // The bool follows the player id; reading or writing them in another order would misalign
        // both fields.
        buffer.WriteBool(send.state);

        return buffer;
    }

    public override void ReceivePackage(ByteBuffer buffer)
    {
        receive.playerId = buffer.ReadInt();
        receive.state = buffer.ReadBool();
    }
    #endregion
    #region struct

    public struct Send
    {
        public int playerId;
        public bool state;
    }

    public struct Receive
    {
        public int playerId;
        public bool state;
    }
    #endregion
}
