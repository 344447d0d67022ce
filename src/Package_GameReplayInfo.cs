/*
 * Requests one game replay by ID and decodes the reply into a GameReplayInfo. The request is the
 * opcode and the replay ID string. The reply begins with a state byte. When that byte is 0, fields
 * follow in a fixed order that ReceivePackage must match exactly: room header and settings, dice,
 * players, actions, the lucky tile, then results. Each list is preceded by a short count, and tile
 * lists arrive as byte arrays that ReadByteArray2IntArray turns into int lists.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public class Package_GameReplayInfo : Package_Base
{
    private const short opcode = 267;

    public struct Send
    {
        public string replayId;
    }

    public struct Receive
    {
        public byte state;  //0= ok
        public GameReplayInfo replayInfo;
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
        buf.WriteString(send.replayId);
        return buf;
    }

    public override void ReceivePackage(ByteBuffer buffer)
    {
        receive.state = buffer.ReadByte();
        // For any other state nothing more is read, so on a new package every list in replayInfo
        // stays null.
        if (receive.state == 0)
        {
            receive.replayInfo.time = buffer.ReadInt();
            receive.replayInfo.roomId = buffer.ReadInt();
            // The nine room settings and lowPoint each arrive as a single byte and are widened to
            // int, so each ranges from 0 to 255.
            receive.replayInfo.roomInfoType = buffer.ReadByte();
            receive.replayInfo.roomInfoGameCountType = buffer.ReadByte();
            receive.replayInfo.roomInfoMaxFan = buffer.ReadByte();
            receive.replayInfo.roomInfoGangKai = buffer.ReadByte();
            receive.replayInfo.roomInfoLiangPai = buffer.ReadByte();
            receive.replayInfo.roomInfoHuangZhuang = buffer.ReadByte();
            receive.replayInfo.roomInfoAddKan = buffer.ReadByte();
            receive.replayInfo.roomInfoAddPiao = buffer.ReadByte();
            receive.replayInfo.roomInfoLuckyMahjong = buffer.ReadByte();
            receive.replayInfo.lowPoint = buffer.ReadByte();
            receive.replayInfo.gameId = buffer.ReadInt();
            receive.replayInfo.bankerId = buffer.ReadInt();
            // Dice values come as one byte array. Their count is whatever the server sends.
            receive.replayInfo.dicePoints = new List<int>(buffer.ReadByteArray2IntArray());
            receive.replayInfo.playerInfos = new List<GameReplayPlayerInfo>();
            int len;
            // len is reused for the player, action and result counts. Each count is a short read
            // just before its own list.
            len = buffer.ReadShort();
            for (int i = 0; i < len; i++)
            {
                GameReplayPlayerInfo playerInfo;
                playerInfo = new GameReplayPlayerInfo();
                playerInfo.playerId = buffer.ReadInt();
                playerInfo.account = buffer.ReadString();
                playerInfo.nickName = buffer.ReadString();
                playerInfo.headUrl = buffer.ReadString();
                playerInfo.sex = buffer.ReadByte();
                playerInfo.piao = buffer.ReadInt();
                playerInfo.mahjongVals = new List<int>(buffer.ReadByteArray2IntArray());
                receive.replayInfo.playerInfos.Add(playerInfo);
            }

            receive.replayInfo.actionInfos = new List<GameReplayActionInfo>();
            len = buffer.ReadShort();
            for (int i = 0; i < len; i++)
            {
                GameReplayActionInfo item;
                item = new GameReplayActionInfo();
                item.playerId = buffer.ReadInt();
                item.actionType = buffer.ReadByte();
                item.mahjongVal = buffer.ReadByte();
                // LIANG carries two extra tile lists. Other actions leave both lists null.
                if (item.actionType == (int)MahjongHelper.PlayerActionType.LIANG)
                {
                    item.liangMahjongVals = new List<int>(buffer.ReadByteArray2IntArray());
                    item.huMahjongVals = new List<int>(buffer.ReadByteArray2IntArray());
                }
                receive.replayInfo.actionInfos.Add(item);
            }

            // The lucky tile byte sits between the action list and the result list, so moving this
            // read would shift every result field that follows.
            receive.replayInfo.luckyMahjongVal = buffer.ReadByte();

            receive.replayInfo.resultInfos = new List<GameReplayResultInfo>();
            len = buffer.ReadShort();
            for (int i = 0; i < len; i++)
            {
                GameReplayResultInfo item;
                item = new GameReplayResultInfo();
                // Each result reads eleven fixed fields in this order, from playerId to
                // luckyMahjongPoint, and then a short count of hand-type entries.
                item.playerId = buffer.ReadInt();
                item.isLiang = buffer.ReadBool();
                item.resultType = buffer.ReadByte();
                item.allFan = buffer.ReadInt();
                item.curFan = buffer.ReadInt();
                item.point = buffer.ReadInt();
                item.fanPoint = buffer.ReadInt();
                item.gangPoint = buffer.ReadInt();
                item.kanPoint = buffer.ReadInt();
                item.piaoPoint = buffer.ReadInt();
                item.luckyMahjongPoint = buffer.ReadInt();
                int len2 = buffer.ReadShort();
                item.datas = new Dictionary<int, int>();
                for (int j = 0; j < len2; j++)
                {
                    // Each entry is a byte hand type followed by an int fan count. A repeated hand
                    // type makes Dictionary.Add throw, which stops the parse partway through.
                    item.datas.Add(buffer.ReadByte(), buffer.ReadInt());
                }
                receive.replayInfo.resultInfos.Add(item);
            }
        }
    }
}
