/*
 * Plain data structs for a recorded game. A replay holds the room settings, dice, player hands, an
 * ordered action list and per-player results. The settlement struct splits one player's score into
 * fan, gang, kan, piao and lucky-tile parts. The structs carry no logic, and
 * Package_GameReplayInfo fills the replay structs field by field from the network. Copying one of
 * these structs copies its fields, but the List and Dictionary fields still refer to the same
 * collections.
 */
using System.Collections.Generic;

//动作信息
public struct GameReplayActionInfo
{
    public int playerId;
    public int actionType;
    public int mahjongVal;
    public List<int> liangMahjongVals;
    public List<int> huMahjongVals;
}

//回放信息
public struct GameReplayInfo
{
    public int time;
    public int roomId;
    public int roomInfoType;
    public int roomInfoGameCountType;
    public int roomInfoMaxFan;
    public int roomInfoGangKai;
    public int roomInfoLiangPai;
    public int roomInfoHuangZhuang;
    public int roomInfoAddKan;
    public int roomInfoAddPiao;
    public int roomInfoLuckyMahjong;
    public int lowPoint;        //底分
    public int gameId;          //局号
    public int bankerId;        //当前坐庄玩家ID
    public int luckyMahjongVal;
    public List<int> dicePoints;
    public List<GameReplayPlayerInfo> playerInfos;
    public List<GameReplayActionInfo> actionInfos;
    public List<GameReplayResultInfo> resultInfos;
}

//玩家信息
public struct GameReplayPlayerInfo
{
    public int playerId;
    public string account;
    public string nickName;
    public string headUrl;
    public int sex;
    public int piao;
    public List<int> mahjongVals;
}

//结算信息
public struct GameSettleAccountsMahjongData
{
    public int playerId;
    public int totalPoint;      //总分数
    public bool isLiang;
    public byte resultType;     //基础牌型
    public byte huVal;
    public List<int> mahjongVals;
    public int allFan;          //总番数
    public int curFan;          //当前番数
    public int point;           //分数
    public int fanPoint;        //番数得分
    public int gangPoint;       //杠得分
    public int kanPoint;        //坎得分
    public int piaoPoint;       //飘得分
    public int luckyMahjongPoint;   //财神得分
    /// <summary>
    /// Because this is a Dictionary, each base hand type can appear at most once.
    /// </summary>
    public Dictionary<int/*基础牌型*/, int/*番数*/> datas;     //基础牌型 = 番数
}
