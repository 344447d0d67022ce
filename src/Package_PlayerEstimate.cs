/*
 * Send-only message made of the opcode, the target player's ID, a one-byte value and a mark ID
 * string. It has no ReceivePackage override.
 */
using UnityEngine;
using ProtoBuf;

public class Package_PlayerEstimate : Package_Base
{
    private const short opcode = 264;

    public struct Send
    {
        public int playerId;
        public byte val;
        public string markId;
    }

    public Send send;

    public override int Opcode()
    {
        return opcode;
    }

    public override ByteBuffer SendPackage()
    {
        var buf = ByteBuffer.Allocate(10);
        buf.WriteShort(opcode);
        buf.WriteInt(send.playerId);
        buf.WriteByte(send.val);
        buf.WriteString(send.markId);
        return buf;
    }
}
