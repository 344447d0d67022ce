/*
 * Sends a quick chat choice as a single byte after the opcode. It reads back which player sent
 * which chat ID, and that chat ID is a byte widened to int.
 */
using UnityEngine;
using ProtoBuf;

public class Package_PlayerQuickChat : Package_Base
{
    private const short opcode = 261;

    public struct Send
    {
        public byte chatId;
    }

    public struct Receive
    {
        public int playerId;
        public int chatId;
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
        buf.WriteByte(send.chatId);
        return buf;
    }

    public override void ReceivePackage(ByteBuffer buffer)
    {
        receive.playerId = buffer.ReadInt();
        receive.chatId = buffer.ReadByte();
    }
}
