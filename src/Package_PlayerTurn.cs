/*
 * Receive-only notice of whose turn it is. It reads a round ID int, the acting player's ID int and
 * a short time value, in that order.
 */
using UnityEngine;
using ProtoBuf;

public class Package_PlayerTurn : Package_Base
{
    private const short opcode = 256;

    public struct Receive
    {
        public int randId;
        public int playerId;
        public short time;
    }

    public Receive receive;

    public override int Opcode()
    {
        return opcode;
    }

    public override void ReceivePackage(ByteBuffer buffer)
    {
        receive.randId = buffer.ReadInt();
        receive.playerId = buffer.ReadInt();
        receive.time = buffer.ReadShort();
    }
}
