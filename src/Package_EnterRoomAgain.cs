/*
 * Sends a room id to rejoin a room and reads back a success flag, followed by a game-state byte
 * only when the flag is true.
 */
using UnityEngine;

/// <summary>
/// 重新加入房间
/// </summary>
public class Package_EnterRoomAgain : Package_Base {

	private const short opcode = 0xd;

	public Send send;

	public Receive receive;

	#region Override
	public override int Opcode()
	{
		return opcode;
	}

	public override ByteBuffer SendPackage()
	{
		ByteBuffer buffer = ByteBuffer.Allocate(4 + 2);
		buffer.WriteShort(opcode);
        buffer.WriteInt(send.roomId);

        return buffer;
	}

    public override void ReceivePackage(ByteBuffer buffer)
    {
        receive.state = buffer.ReadBool();
        // When state is false, gaming is not read and keeps its previous value.
        if (receive.state)
        {
            receive.gaming = buffer.ReadByte();
        }
    }
    #endregion
    #region struct

    public struct Send
	{
        public int roomId;
    }

    public struct Receive
    {
        public bool state;

        public int gaming;
    }
	#endregion
}
