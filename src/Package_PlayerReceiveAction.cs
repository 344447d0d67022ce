/*
 * Receive-only notice of a player's action: the player ID, an action type byte, then a tile list.
 * A second list of hu tiles follows only when the action is LIANG, so the action type codes must
 * match the server's or the read position falls out of step.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public class Package_PlayerReceiveAction : Package_Base
{
    private const short opcode = 259;

    public struct Receive
    {
        public int playerId;
        public int actionType;
        public List<int> mahjongVals;
        public List<int> huVals;
    }

    public Receive receive;

    public override int Opcode()
    {
        return opcode;
    }

    public override void ReceivePackage(ByteBuffer buffer)
    {
        receive.playerId = buffer.ReadInt();
        receive.actionType = buffer.ReadByte();
        // The tile list is always read. huVals stays null unless actionType is LIANG.
        receive.mahjongVals = new List<int>(buffer.ReadByteArray2IntArray());
        if (receive.actionType == (int)MahjongHelper.PlayerActionType.LIANG)
            receive.huVals = new List<int>(buffer.ReadByteArray2IntArray());
    }
}
