/*
 * Sends the chosen piao value as one byte after the opcode. The reply has no fields to read, so
 * both Receive and ReceivePackage are empty.
 */
using UnityEngine;
using ProtoBuf;

public class Package_PlayerSelectPiao : Package_Base
{
    private const short opcode = 263;

    public struct Send
    {
        public byte piaoPoint;
    }

    public struct Receive
    {
    }

    public Send send;
    public Receive receive;

    public override int Opcode()
    {
        return opcode;
    }

    public override ByteBuffer SendPackage()
    {
        var buf = ByteBuffer.Allocate(5);
        buf.WriteShort(opcode);
        buf.WriteByte(send.piaoPoint);
        return buf;
    }

    public override void ReceivePackage(ByteBuffer buffer)
    {
    }
}
