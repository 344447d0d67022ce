/*
 * Sends this client's player id and whether it is ready to start play, and reads back a player id
 * with its ready flag. Request and reply carry the same two fields in the same order: an int, then
 * a bool.
 */
using UnityEngine;

/// <summary>
/// 玩家客户端已经准备好游戏，开始游戏了
/// </summary>
public class Package_PlayerGameStartReady : Package_Base {

	private const short opcode = 0x10;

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
        buffer.WriteInt(send.playerId);
        buffer.WriteBool(send.ready);

        return buffer;
    }

    public override void ReceivePackage(ByteBuffer buffer)
    {
        // The reply's playerId tells which player the following ready flag belongs to.
        receive.playerId = buffer.ReadInt();
        receive.ready = buffer.ReadBool();
    }
    #endregion
    #region struct

    public struct Send
	{
        public int playerId;
        public bool ready;
    }

	public struct Receive
    {
        public int playerId;
        public bool ready;
    }
    #endregion
}
