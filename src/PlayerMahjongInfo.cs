/*
 * Holds one player's mahjong state for a round: the hand, the exposed melds, the discards, the
 * tiles the player may win on this turn, and the winning tiles declared after showing the hand.
 * Init must run before anything else, because the constructor leaves every list null. Query
 * methods scan these lists one by one and match tiles by DataVal. SetLiangData and ClearLiangData
 * fill and empty the declared tiles as a pair, and AddCanHuInRound and ClearCanHuInRound do the
 * same for the per-turn win list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerMahjongInfo
{
    //麻将数据列表
    private List<MahjongData> playerMahjongDatas;
    //碰牌列表
    private List<MahjongPutData> playerMahjongPutDatas;

    //玩家出牌数据
    private List<MahjongData> playerOutMahjongDatas;

    //当玩家对当前出牌进行处理 胡数据添加到列表里
    private List<MahjongData> playerCanHuInRoundDatas;

    //玩家已亮牌可以胡的数据
    private List<MahjongData> playerLiangHuDatas;

    //玩家是否亮牌了
    public bool isLiangPai;

    //最近一个杠打的牌数据 自己杠别人不记
    public MahjongPutData lastGangPutData;

    public PlayerMahjongInfo()
    {

    }

    //麻将数据列表
    public List<MahjongData> GetMD
    {
        get
        {
            return playerMahjongDatas;
        }
    }

    //碰牌列表
    public List<MahjongPutData> GetPutMD
    {
        get
        {
            return playerMahjongPutDatas;
        }
    }

    //出牌列表
    public List<MahjongData> GetOutMD
    {
        get
        {
            return playerOutMahjongDatas;
        }
    }

    public List<MahjongData> GetLiangHuMD
    {
        get
        {
            return playerLiangHuDatas;
        }
    }

    /// <summary>
    /// Also clears the show-hand flag and forgets the last kong meld, so calling it again starts a
    /// fresh round with empty lists.
    /// </summary>
    public void Init()
    {
        playerMahjongDatas = new List<MahjongData>();
        playerMahjongPutDatas = new List<MahjongPutData>();
        playerOutMahjongDatas = new List<MahjongData>();
        playerCanHuInRoundDatas = new List<MahjongData>();
        playerLiangHuDatas = new List<MahjongData>();
        lastGangPutData = null;

        isLiangPai = false;
    }

    //判断碰牌数据在不在碰牌列表里
    public bool InPutPeng(int dataVal)
    {
        // Only PENG melds count, and each is identified by its first tile, so a meld is matched
        // only when datas[0] has this value.
        for (int i = 0; i < GetPutMD.Count; i++)
        {
            if (GetPutMD[i].putType == MahjongHelper.PutType.PENG && GetPutMD[i].datas[0].DataVal == dataVal)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 判断吃的牌组中，是否有杠牌组
    /// </summary>
    /// <returns><c>true</c> if this instance has put gang; otherwise, <c>false</c>.</returns>
    public bool HasPutGang()
    {
        for (int i = 0; i < GetPutMD.Count; i++)
        {
            if (GetPutMD[i].HasGang())
            {
                return true;
            }
        }
        return false;
    }

    public bool InPutGang(int dataVal)
    {
        // Like InPutPeng, but accepts any meld for which HasGang is true and compares its first
        // tile's DataVal.
        for (int i = 0; i < GetPutMD.Count; i++)
        {
            if (GetPutMD[i].HasGang() && GetPutMD[i].datas[0].DataVal == dataVal)
            {
                return true;
            }
        }

        return false;
    }

    public bool FindMDByDataVal(int dataVal)
    {
        // Stops at the first hand tile whose DataVal matches; an empty hand gives false.
        for (int i = 0; i < GetMD.Count; i++)
        {
            if (GetMD[i].DataVal == dataVal)
            {
                return true;
            }
        }

        return false;
    }

    //获取扣牌列表 用于杠牌 海底扣牌处理
    public List<MahjongData> GetKouMD()
    {

        // Builds a new list on each call, so callers may change it without touching the hand; it
        // holds the same MahjongData objects, in hand order.
        List<MahjongData> mds = new List<MahjongData>();
        for (int i = 0; i < GetMD.Count; i++)
        {
            if (GetMD[i].State == MahjongData.MahjongItmeState.KOU)
            {
                mds.Add(GetMD[i]);
            }
        }

        return mds;
    }

    //玩家最后出牌数据
    public MahjongData GetLastOutMD()
    {
        MahjongData md = null;

        // With no discards yet this returns null, so callers must check before use.
        if (playerOutMahjongDatas.Count > 0)
        {
            md = playerOutMahjongDatas[playerOutMahjongDatas.Count - 1];
        }

        return md;
    }

    public void AddCanHuInRound(MahjongData md)
    {
        playerCanHuInRoundDatas.Add(md);
    }

    public void SetLiangData(List<int> huVals)
    {
        // Sets the flag and appends one looked-up tile per value to any entries already present;
        // only ClearLiangData empties them. For huVals {5, 8}, two entries are added.
        isLiangPai = true;
        for (int i = 0; i < huVals.Count; i++)
        {
            playerLiangHuDatas.Add(MahjongDB.Instance.Get(huVals[i]));
        }

    }

    //清除回合里的可胡数据列表
    public void ClearCanHuInRound()
    {
        playerCanHuInRoundDatas.Clear();
    }

    public void ClearLiangData()
    {
        isLiangPai = false;
        playerLiangHuDatas.Clear();
    }

    //检查可胡的回合数据列表里有没有可胡的数据 自摸点击按钮弹胡牌面板判定会用到
    public bool CheckCanHuInRound(MahjongData md)
    {
        // md must not be null; matching is by DataVal alone, so any tile of the same value counts.
        for (int i = 0; i < playerCanHuInRoundDatas.Count; i++)
        {
            if (playerCanHuInRoundDatas[i].DataVal == md.DataVal)
            {
                return true;
            }
        }

        return false;
    }

}
