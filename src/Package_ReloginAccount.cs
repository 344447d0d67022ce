/*
 * Logs an account in again. The request is the opcode, the player ID int, then the account and
 * password strings. The reply is a single state byte, and its values are not interpreted here.
 */
using UnityEngine;
using ProtoBuf;

public class Package_ReloginAccount : Package_Base
{
    private const short opcode = 32;

    public struct Send
    {
        public int playerId;
        public string account;
        public string password;
    }

    public struct Receive
    {
        public byte state;
    }

    public Send send;
    public Receive receive;

    public override int Opcode()
    {
        return opcode;
    }

    public override ByteBuffer SendPackage()
    {
        var buf = ByteBuffer.Allocate(2 + 4);
        buf.WriteShort(opcode);
        buf.WriteInt(send.playerId);
        buf.WriteString(send.account);
        buf.WriteString(send.password);
        return buf;
    }

    public override void ReceivePackage(ByteBuffer buffer)
    {
        receive.state = buffer.ReadByte();
    }
}
