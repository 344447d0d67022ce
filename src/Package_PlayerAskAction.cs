/*
 * Receive-only notice with no send body. It reads a round ID int, a flag for whether the player
 * may act, and a short time value, in that order.
 */
using UnityEngine;
using ProtoBuf;

public class Package_PlayerAskAction : Package_Base
{
    private const short opcode = 257;

    public struct Receive
    {
        public int randId;
        public bool isAction;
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
        receive.isAction = buffer.ReadBool();
        receive.time = buffer.ReadShort();
    }
}
