/*
 * Send-only message that uploads one log string, written after the opcode. It defines no
 * ReceivePackage.
 */
using UnityEngine;
using ProtoBuf;

public class Package_SendClientLog : Package_Base
{
    private const short opcode = 24578;

    public struct Send
    {
        public string log;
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
        buf.WriteString(send.log);
        return buf;
    }
}
