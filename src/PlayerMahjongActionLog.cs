/*
 * Builds tab-separated lines describing received game events and queues them with
 * AddWriteLineText. They reach disk only when the inherited Update runs, which appends each line
 * to the file named by the most recent SetFileName call. WriteRecvGameStart sets that name, so it
 * must run before the other writers in each game.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerMahjongActionLog : LogSystem
{
    private static PlayerMahjongActionLog self;

    public PlayerMahjongActionLog()
    {
    }
    public static PlayerMahjongActionLog Instance
    {
        get
        {

            if (self == null)
            {
                self = new PlayerMahjongActionLog();
            }
            return self;

        }
    }
    #region 设定的操作
    /// <summary>
    /// Room 1234, game 2 of 8 gives PlayerMahjongAction_1234_2_8. FilePath reads this name when
    /// Update writes, so lines still queued from the previous game go to the new file if Update has
    /// not run in between.
    /// </summary>
    public void SetFileName(int roomId, int gameCount, int maxGameCount)
    {
        fileName = string.Format("PlayerMahjongAction_{0}_{1}_{2}", roomId, gameCount, maxGameCount);
    }
    #endregion

    #region 记录 接收
    public void WriteRecvGameStart(int opcode, int roomId, int gameCount, int maxGameCount, string roomDesc)
    {
        SetFileName(roomId, gameCount, maxGameCount);
        // Timestamp header, then the game counter in brackets, for example [2/8], then the room
        // description.
        string writeStr = string.Format("{0}\t[{1}/{2}]\t{3}", FirstRecvInfo(opcode), gameCount, maxGameCount, roomDesc);
        AddWriteLineText(writeStr);
    }
    public void WriteRecvGameStartMahjong(int opcode, int bankerId, List<int> mahjongVals)
    {
        // mahjongVals must not be null, because ToArray is called on it; the values are joined
        // with commas.
        string writeStr = string.Format("{0}\t{1}\t{2}", FirstRecvInfo(opcode), bankerId, StringHelper.IntArrayToString(mahjongVals.ToArray(), ","));
        AddWriteLineText(writeStr);
    }
    public void WriteRecvAction(int opcode, int playerId, int actionType, List<int> actionMahjongVals, List<int> actionHuVals, List<int> putMahjongVals, List<int> mahjongVals, int playerRoomState)
    {
        string actionInfo = StringHelper.IntArrayToString(actionMahjongVals.ToArray(), ",");
        // Hu values follow a '|' only when present. Actions 3,3,3 with hu 5 give "3,3,3|5". A null
        // or empty hu list leaves just "3,3,3". The other three lists are required to be non-null.
        if (actionHuVals != null && actionHuVals.Count > 0)
        {
            actionInfo = actionInfo + "|" + StringHelper.IntArrayToString(actionHuVals.ToArray(), ",");
        }
         

        // Columns after the header are: player id, action type, action values, put values, hand
        // values, then room state.
        string writeStr = string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}",
                                 FirstRecvInfo(opcode),
                                 playerId,
                                 actionType,
                                 actionInfo,
                                 StringHelper.IntArrayToString(putMahjongVals.ToArray(), ","),
                                 StringHelper.IntArrayToString(mahjongVals.ToArray(), ","),
                                 playerRoomState);

        AddWriteLineText(writeStr);
    }
    public void WriteRecvGameResult(int opcode, List<GameEndResultPlayerInfo> resultInfos)
    {
        List<string> playerResultInfo = new List<string>();
        for (int i = 0; i < resultInfos.Count; i++)
        {
            int playerId = resultInfos[i].playerInfo.PlayID;
            int point = resultInfos[i].point;
            // The owner flag is written as 1 or 0.
            int owner = resultInfos[i].owner ? 1 : 0;
            // The enum is used directly as an index, so datas needs entries up to index 6
            // (FindCount). Index 2 (HuCount) is not written.
            int pao = resultInfos[i].datas[(int)GameEndResultPlayerData.PaoCount];
            int zimo = resultInfos[i].datas[(int)GameEndResultPlayerData.ZiMoCount];
            int anGang = resultInfos[i].datas[(int)GameEndResultPlayerData.GangCount];
            int mingGang = resultInfos[i].datas[(int)GameEndResultPlayerData.MingGangCount];
            int findCount = resultInfos[i].datas[(int)GameEndResultPlayerData.FindCount];

            string info = string.Format("{0},{1},{2},{3},{4},{5},{6},{7}",
                                        playerId, point, owner, pao, zimo, anGang, mingGang, findCount);        
            playerResultInfo.Add(info);
        }

        // Fields within a player are separated by ',' and players by '|'. An empty result list
        // leaves only the header and a trailing tab.
        string writeStr = string.Format("{0}\t{1}", FirstRecvInfo(opcode), StringHelper.StringArrayToString(playerResultInfo.ToArray(), "|"));
        AddWriteLineText(writeStr);
    }
    #endregion

    #region 信息头
    private string FirstSendInfo(int opcode)
    {
        return string.Format("{0}\tSend[{1}]", GetDataTimeToStr("yyyy-MM-dd HH:mm:ss"), opcode);
    }


    /// <summary>
    /// Local time to the second, then Recv and the opcode, for example Recv[42].
    /// </summary>
    private string FirstRecvInfo(int opcode)
    {
        return string.Format("{0}\tRecv[{1}]", GetDataTimeToStr("yyyy-MM-dd HH:mm:ss"), opcode);
    }
    #endregion
}

/// <summary>
/// Keys of GameEndResultPlayerInfo.datas (GameRoom.ReciveGameResult).
/// </summary>
public enum GameEndResultPlayerData
{
    /// <summary>
    /// The first value is 1, so the members run from 1 to 6 and are used as indexes into datas.
    /// </summary>
    ZiMoCount = 1,
    HuCount,
    PaoCount,
    GangCount,
    MingGangCount,
    FindCount
}
