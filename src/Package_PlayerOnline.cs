/*
 * Sends this client's online flag and reads back which player went online or offline.
 */
using UnityEngine;

/// <summary>
/// 玩家上下线
/// </summary>
public class Package_PlayerOnline : Package_Base
{
	private const short opcode = 0x13;

	public Send send;

	public Receive receive;

	#region Override
	public override int Opcode()
	{
		return opcode;
	}

    public override ByteBuffer SendPackage()
    {
        ByteBuffer buffer = ByteBuffer.Allocate(2 + 2);
        buffer.WriteShort(opcode);
        // The request carries only the flag, while the reply puts a player id before it.
        buffer.WriteBool(send.online);

        return buffer;
    }

    public override void ReceivePackage(ByteBuffer buffer)
	{
		receive.playerId = buffer.ReadInt();
        receive.online = buffer.ReadBool();
    }
    #endregion

    #region struct

    public struct Send
    {
        public bool online;
    }

    public struct Receive
	{
		public int playerId;

		public bool online;
    }
	#endregion
}
