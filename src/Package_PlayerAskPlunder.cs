/*
 * Reads a notice made of a round ID, a player ID, a tile value and a time, and sends an answer
 * made of a round ID and a one-byte state.
 */
using UnityEngine;
using ProtoBuf;

public class Package_PlayerAskPlunder : Package_Base
{
    private const short opcode = 260;

    public struct Send
    {
        public int randId;
        public byte state;
    }

    public struct Receive
    {
        public int randId;
        public int playerId;
        public int mahjongVal;
        public int time;
    }

    public Send send;
    public Receive receive;

    public override int Opcode()
    {
        return opcode;
    }

    public override ByteBuffer SendPackage()
    {
        var buf = ByteBuffer.Allocate(20);
        buf.WriteShort(opcode);
        buf.WriteInt(send.randId);
        buf.WriteByte(send.state);
        return buf;
    }

    public override void ReceivePackage(ByteBuffer buffer)
    {
        receive.randId = buffer.ReadInt();
        receive.playerId = buffer.ReadInt();
        // On the wire the tile value is a byte and the time is a short. Both are widened to int
        // here.
        receive.mahjongVal = buffer.ReadByte();
        receive.time = buffer.ReadShort();
    }
}
