/*
 * Receives each player's piao value as a short count followed by pairs of ints, a player ID and a
 * piao value, collected into a dictionary keyed by player ID.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public class Package_UpdatePiao : Package_Base
{
    private const short opcode = 265;

    public struct Receive
    {
        public Dictionary<int, int> playerPiaos;    //key:plyer id, val:piao
    }

    public Receive receive;

    public override int Opcode()
    {
        return opcode;
    }

    public override void ReceivePackage(ByteBuffer buffer)
    {
        receive.playerPiaos = new Dictionary<int, int>();
        var len = buffer.ReadShort();
        for (var i = 0; i < len; i++)
        {
            var id = buffer.ReadInt();
            var piao = buffer.ReadInt();
            // A repeated player ID makes Dictionary.Add throw, which stops the read midway.
            receive.playerPiaos.Add(id, piao);
        }
    }
}
