/*
 * Sends the chosen action for a round: the opcode, the round ID, the action type, and then a body
 * that depends on the type. PASS sends nothing more. LIANG sends the out tile byte and two int
 * lists packed as byte arrays. Every other type sends mahjongDatas.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public class Package_PlayerSendAction : Package_Base
{
    private const short opcode = 258;

    public struct Send
    {
        public int randId;
        public byte actionType;
        public List<byte> mahjongDatas;

        public byte liangOutVals;
        public List<int> liangVals;
        public List<int> huVals;
    }

    public Send send;

    public override int Opcode()
    {
        return opcode;
    }

    public override ByteBuffer SendPackage()
    {
        var buf = ByteBuffer.Allocate(20);
        buf.WriteShort(opcode);
        buf.WriteInt(send.randId);
        buf.WriteByte(send.actionType);
        // Only the lists used by the chosen branch are read, so LIANG needs liangVals and huVals
        // set, and every type other than PASS or LIANG needs mahjongDatas set.
        if (send.actionType != (int)MahjongHelper.PlayerActionType.PASS)
        {
            if (send.actionType == (int)MahjongHelper.PlayerActionType.LIANG)
            {
                buf.WriteByte(send.liangOutVals);
                buf.WriteIntArray2ByteArray(send.liangVals.ToArray());
                buf.WriteIntArray2ByteArray(send.huVals.ToArray());
            }
            else
                buf.WriteByteArray(send.mahjongDatas.ToArray());
        }
        return buf;
    }
}
