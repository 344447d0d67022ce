/*
 * Requests the play log with the given ID and parses the reply into a PlayLogNodeData. The request
 * is the opcode followed by the log ID string. The reply starts with a state byte, and the rest
 * follows only when that byte is 0: a room ID, then a short count of rounds. Each round holds a
 * log ID string, a time int and a short count of player entries, and each entry is an id, a
 * nickname and a score.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public class Package_GamePlayLogInfo : Package_Base
{
    private const short opcode = 266;

    public struct Send
    {
        public string logId;
    }

    public struct Receive
    {
        public byte state;  //0= ok
        public PlayLogNodeData data;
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
        buf.WriteString(send.logId);
        return buf;
    }

    public override void ReceivePackage(ByteBuffer buffer)
    {
        receive.state = buffer.ReadByte();
        // For any non-zero state nothing more is read, so data keeps its previous contents. On a
        // new package its datas list is null.
        if (receive.state == 0)
        {
            receive.data.roomId = buffer.ReadInt();
            var len = buffer.ReadShort();
            receive.data.datas = new List<PlayLogNodePlayerData>();
            for (int i = 0; i < len; i++)
            {
                PlayLogNodePlayerData data = new PlayLogNodePlayerData();
                data.mahjongLogId = buffer.ReadString();
                data.time = buffer.ReadInt();
                var len2 = buffer.ReadShort();
                data.datas = new List<PlayLogNodePlayerInfo>();
                for (int j = 0; j < len2; j++)
                {
                    PlayLogNodePlayerInfo info = new PlayLogNodePlayerInfo();
                    info.id = buffer.ReadInt();
                    info.nickName = buffer.ReadString();
                    info.point = buffer.ReadInt();
                    data.datas.Add(info);
                }
                receive.data.datas.Add(data);
            }
        }
    }
}
