/*
 * Request to give room cards to another player. The send body is the opcode followed by two ints,
 * the target player ID and the card count, which is ten bytes in all. The reply is a single state
 * byte, stored in an int.
 */
using UnityEngine;
using ProtoBuf;

public class Package_Daili : Package_Base
{
    private const short opcode = 24577;

    public struct Send
    {
        public int playerId;
        public int cardCount;
    }

    public struct Receive
    {
        public int state;       //1: 没有操作权限 2:玩家id库中不存在 3:房卡不足
    }

    public Send send;
    public Receive receive;

    public override int Opcode()
    {
        return opcode;
    }

    public override ByteBuffer SendPackage()
    {
        var buf = ByteBuffer.Allocate(2 + 8);
        buf.WriteShort(opcode);
        buf.WriteInt(send.playerId);
        buf.WriteInt(send.cardCount);
        return buf;
    }

    public override void ReceivePackage(ByteBuffer buffer)
    {
        receive.state = buffer.ReadByte();
    }
}
