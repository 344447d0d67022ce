/*
 * Extends MahjongBaseRule with liang analysis and extra winning conditions. Liang analysis works
 * on a sorted copy of the hand plus an optional extra tile. A value becomes a ting entry when
 * discarding one copy leaves tiles that ComputeHuMahjong can complete. A value picked by
 * IndependentMahjong2DatasByCount with 3 becomes a kou entry when removing all its copies still
 * leaves some ting. The overrides reject a pair-plus-sets win when CalcPiHuType is true, and for a
 * liang hand they require the tiles not in KOU state, plus hu, to form pair-plus-sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class MahjongRule_LDKWX : MahjongBaseRule {
    private List<int> ZFB;
    public MahjongRule_LDKWX() {
        // The three DataVal values checked by xiao3Yuan and da3Yuan.
        ZFB = new List<int>() { 31, 33, 35 };
    }

    public MahjongLiangData CheckLiangMahjong(PlayerMahjongInfo mahjongInfo, MahjongData get) {
        MahjongLiangData mahjongLiangData = new MahjongLiangData();
        // 拷贝覆盖检查
        List<MahjongData> mahjongDatas = new List<MahjongData>();
        mahjongDatas.AddRange(mahjongInfo.GetMD);
        if(get != null) {
            mahjongDatas.Add(get);
        }
        mahjongDatas.Sort(MahjongData.Sort);

        CalcLiangKouMahjong(mahjongLiangData, mahjongDatas);
        // Ting entries are computed only when no value qualifies for kou, so a result with kou
        // entries has an empty ting list.
        if(mahjongLiangData.Kou.Count == 0) {
            CalcLiangTingMahjong(mahjongLiangData, mahjongDatas);
        }

        return mahjongLiangData;
    }

    public MahjongLiangData CheckLiangTingMahjong(PlayerMahjongInfo mahjongInfo, MahjongData get) {
        MahjongLiangData mahjongLiangData = new MahjongLiangData();
        // 拷贝覆盖检查
        List<MahjongData> mahjongDatas = new List<MahjongData>();
        mahjongDatas.AddRange(mahjongInfo.GetMD);
        if(get != null) {
            mahjongDatas.Add(get);
        }
        mahjongDatas.Sort(MahjongData.Sort);

        CalcLiangTingMahjong(mahjongLiangData, mahjongDatas);

        return mahjongLiangData;
    }

    /// <summary>
    /// Each distinct value is discarded once from a fresh copy. If the remaining tiles have any
    /// winning candidate, that value becomes a ting with those candidates as hu. Returns true if at
    /// least one ting was added.
    /// </summary>
    public bool CalcLiangTingMahjong(MahjongLiangData mahjongLiangData, List<MahjongData> mahjongVals) {
        bool isLiang = false;
        List<int> dataVals = MahjongHelper.IndependentMahjong2DataVals(mahjongVals);
        for(int i = 0; i < dataVals.Count; i++) {
            List<MahjongData> tingMDs = new List<MahjongData>(mahjongVals);
            MahjongHelper.RemoveAlikeMahjong(tingMDs, dataVals[i], 1);
            List<MahjongData> huMDs = ComputeHuMahjong(tingMDs);
            if(huMDs.Count > 0) {
                mahjongLiangData.AddTingArray(MahjongDB.Instance.Get(dataVals[i]), huMDs);
                isLiang = true;
            }
        }
        return isLiang;
    }

    public MahjongLiangData CheckLiangKouMahjong(PlayerMahjongInfo mahjongInfo, MahjongData get) {
        MahjongLiangData mahjongLiangData = new MahjongLiangData();
        // 拷贝覆盖检查
        List<MahjongData> mahjongDatas = new List<MahjongData>();
        mahjongDatas.AddRange(mahjongInfo.GetMD);
        if(get != null) {
            mahjongDatas.Add(get);
        }
        mahjongDatas.Sort(MahjongData.Sort);

        CalcLiangKouMahjong(mahjongLiangData, mahjongDatas);

        return mahjongLiangData;
    }

    /// <summary>
    /// get is appended to a copy, so mahjongVals itself is not changed.
    /// </summary>
    public List<MahjongData> CheckLiangCannotKouMahjong(MahjongLiangData mahjongLiangData, List<MahjongData> mahjongVals, MahjongData get) {
        List<MahjongData> mahjongDatas = new List<MahjongData>();
        mahjongDatas.AddRange(mahjongVals);
        if(get != null) {
            mahjongDatas.Add(get);
        }
        mahjongDatas.Sort(MahjongData.Sort);
        List<MahjongData> kouFinishs = mahjongLiangData.GetKouByState(MahjongData.MahjongItmeState.KOU);
        List<MahjongData> kouNones = mahjongLiangData.GetKouByState(MahjongData.MahjongItmeState.NONE);
        return CalcLiangCannotKouMahjong(kouFinishs, kouNones, mahjongDatas);
    }

    protected void CalcLiangKouMahjong(MahjongLiangData mahjongLiangData, List<MahjongData> mahjongVals) {
        // For each candidate, all copies of its value are removed and a throwaway MahjongLiangData
        // tests whether any ting remains. Only the candidate value is kept, not the tings.
        List<MahjongData> mahjongCount3 = MahjongHelper.IndependentMahjong2DatasByCount(mahjongVals, 3);
        for(int i = 0; i < mahjongCount3.Count; i++) {
            List<MahjongData> tingMDs = new List<MahjongData>(mahjongVals);
            MahjongHelper.RemoveAllAlikeMahjong(tingMDs, mahjongCount3[i].DataVal);
            MahjongLiangData next = new MahjongLiangData();
            if(CalcLiangTingMahjong(next, tingMDs)) {
                mahjongLiangData.AddKouArray(mahjongCount3[i].DataVal);
            }
        }
    }

    protected List<MahjongData> CalcLiangCannotKouMahjong(List<MahjongData> kouFinishs, List<MahjongData> kouNones, List<MahjongData> mahjongVals) {
        List<MahjongData> kouNoneResults = new List<MahjongData>();
        // Values already in KOU state are removed from mahjongVals in place, which is the caller's
        // local copy. Each NONE-state value is then hidden on top of that and returned when no
        // ting remains.
        for(int i = 0; i < kouFinishs.Count; i++) {
            MahjongHelper.RemoveAllAlikeMahjong(mahjongVals, kouFinishs[i].DataVal);
        }

        for(int i = 0; i < kouNones.Count; i++) {
            List<MahjongData> tingMDs = new List<MahjongData>(mahjongVals);
            MahjongHelper.RemoveAllAlikeMahjong(tingMDs, kouNones[i].DataVal);
            MahjongLiangData next = new MahjongLiangData();
            if(!CalcLiangTingMahjong(next, tingMDs)) {
                kouNoneResults.Add(kouNones[i]);
            }
        }
        return kouNoneResults;
    }

    protected override bool CheckHuOtherMahjong(PlayerMahjongInfo mahjongInfo, MahjongData hu) {
        // A plain win passes only when the hand is liang or matches at least one of the patterns
        // checked by CalcPiHuType.
        return !CalcPiHuType(mahjongInfo, hu);
    }

    protected override bool CheckHuLiangMahjong(PlayerMahjongInfo mahjongInfo, MahjongData hu) {
        // Tiles in KOU state are left out. For example, if three 8s are in KOU state, the other
        // held tiles plus hu must still split into one pair and sets.
        List<MahjongData> computes = new List<MahjongData>();
        for(int i = 0; i < mahjongInfo.GetMD.Count; i++) {
            MahjongData md = mahjongInfo.GetMD[i];
            if(md.State != MahjongData.MahjongItmeState.KOU) {
                computes.Add(md);
            }
        }
        computes.Add(hu);
        computes.Sort(MahjongData.Sort);
        return CheckHuMahjongByMD(computes);
    }

    /// <summary>
    /// 剖胡
    /// </summary>
    public bool CalcPiHuType(PlayerMahjongInfo mahjongInfo, MahjongData hu) {
        // Short-circuit chain: the result is true only when the hand is not liang and every
        // pattern check fails, and the first match skips the later checks.
        bool isResult = true;
        // 亮牌不存在剖胡
        if(mahjongInfo.isLiangPai) {
            isResult = false;
        }
        if(isResult) {
            isResult = !QuanqiuRen(mahjongInfo, hu);
        }
        if(isResult) {
            isResult = !OneColor(mahjongInfo, hu);
        }
        if(isResult) {
            isResult = !PengpengHu(mahjongInfo, hu);
        }
        if(isResult) {
            isResult = !ming4Gui(mahjongInfo, hu);
        }
        if(isResult) {
            isResult = !an4Gui(mahjongInfo, hu);
        }
        if(isResult) {
            isResult = !xiao3Yuan(mahjongInfo, hu);
        }
        if(isResult) {
            isResult = !da3Yuan(mahjongInfo, hu);
        }
        if(isResult) {
            isResult = !ka5Xing(mahjongInfo, hu);
        }
        return isResult;
    }

    /// <summary>
    /// 清一色
    /// </summary>
    private bool OneColor(PlayerMahjongInfo mahjongInfo, MahjongData hu) {
        // Tiles from put groups and held tiles are all compared with hu by EqualsMahjongColor, and
        // any mismatch fails. hu is compared only as the reference.
        List<MahjongData> datas = new List<MahjongData>();
        datas.AddRange(MahjongHelper.MahjongPutDataToMahjongData(mahjongInfo.GetPutMD));
        datas.AddRange(mahjongInfo.GetMD);
        for(int i = 0;i < datas.Count;i++) {
            if(!MahjongHelper.EqualsMahjongColor(datas[i], hu)) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 碰碰胡
    /// </summary>
    private bool PengpengHu(PlayerMahjongInfo mahjongInfo, MahjongData hu) {
        List<MahjongData> datas = new List<MahjongData>();
        datas.AddRange(mahjongInfo.GetMD);
        datas.Add(hu);
        datas.Sort(MahjongData.Sort);
        // Any count of one fails at once, at most one value may have a count of two, and counts of
        // three or four pass. For example, 2,2,5,5,5 passes, while 2,2,5,5 fails on the second
        // pair.
        int needDui = 1;
        Dictionary<int, int> counts = MahjongHelper.IndependentCountMahjong(datas);
        List<int> keys = new List<int>(counts.Keys);
        for(int i = 0;i < keys.Count;i++) {
            if(counts[keys[i]] == 1) {
                return false;
            }
            else if(counts[keys[i]] == 2) {
                needDui--;
                if(needDui < 0) {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// 全求人
    /// </summary>
    private bool QuanqiuRen(PlayerMahjongInfo mahjongInfo, MahjongData hu) {
        // Only the number of held tiles matters here, and hu is not inspected.
        return mahjongInfo.GetMD.Count == 1;
    }

    /// <summary>
    /// 明4归
    /// </summary>
    private bool ming4Gui(PlayerMahjongInfo mahjongInfo, MahjongData hu) {
        // True when hu matches the first tile of any PENG group.
        for(int i = 0;i < mahjongInfo.GetPutMD.Count;i++) {
            if(mahjongInfo.GetPutMD[i].putType == MahjongHelper.PutType.PENG &&
                hu.DataVal == mahjongInfo.GetPutMD[i].datas[0].DataVal) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 暗4归
    /// </summary>
    private bool an4Gui(PlayerMahjongInfo mahjongInfo, MahjongData hu) {
        // Needs three held copies of hu. With hu added and three copies of it removed, the fourth
        // copy and the remaining tiles must still form pair-plus-sets.
        int count = FindAlikeMahjongCount(mahjongInfo.GetMD, hu.DataVal);
        if(count == 3) {
            List<MahjongData> huCheck = new List<MahjongData>(mahjongInfo.GetMD);
            if(hu != null) {
                huCheck.Add(hu);
            }
            huCheck.Sort(MahjongData.Sort);
            MahjongHelper.RemoveAlikeMahjong(huCheck, hu.DataVal, 3);
            if(CheckHuMahjongByMD(huCheck)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 小3元
    /// </summary>
    private bool xiao3Yuan(PlayerMahjongInfo mahjongInfo, MahjongData hu) {
        List<MahjongData> datas = new List<MahjongData>();
        datas.AddRange(mahjongInfo.GetMD);
        datas.Add(hu);
        // The first ZFB value counted exactly twice, with hu included, decides the result: each
        // other ZFB value must have three copies or appear in a put peng or gang.
        for(int i = 0; i < ZFB.Count; i++) {
            if(FindAlikeMahjongCount(datas, ZFB[i]) == 2) {
                for(int j = 0;j < ZFB.Count;j++) {
                    if(i != j) {
                        int val = ZFB[j];
                        if(FindAlikeMahjongCount(datas, val) == 3 || 
                            mahjongInfo.InPutPeng(val) || 
                            mahjongInfo.InPutGang(val)) {
                            continue;
                        }
                        return false;    
                    }
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 大3元
    /// </summary>
    private bool da3Yuan(PlayerMahjongInfo mahjongInfo, MahjongData hu) {
        List<MahjongData> datas = new List<MahjongData>();
        datas.AddRange(mahjongInfo.GetMD);
        datas.Add(hu);
        // Every ZFB value must have three copies with hu included, or appear in a put peng or
        // gang.
        for(int i = 0; i < ZFB.Count; i++) {
            int val = ZFB[i];
            if(FindAlikeMahjongCount(datas, val) == 3 ||
                mahjongInfo.InPutPeng(val) ||
                mahjongInfo.InPutGang(val)) {
                continue;
            }
            return false;    
        }
        return true;
    }

    /// <summary>
    /// 中间五 卡5星
    /// </summary>
    private bool ka5Xing(PlayerMahjongInfo mahjongInfo, MahjongData hu) {
        // hu.Value must be 5 and the hand must hold both DataVal neighbours. The neighbour tiles
        // from MahjongDB are passed to RemoveMahjongs, and the rest of the hand, without hu, must
        // pass CheckHuMahjongByMD.
        if(hu.Value == 5 &&
            mahjongInfo.FindMDByDataVal(hu.DataVal + 1) &&
            mahjongInfo.FindMDByDataVal(hu.DataVal - 1)) {
            List<MahjongData> list = new List<MahjongData>();
            List<MahjongData> remove = new List<MahjongData>();
            list.AddRange(mahjongInfo.GetMD);
            remove.Add(MahjongDB.Instance.Get(hu.DataVal + 1));
            remove.Add(MahjongDB.Instance.Get(hu.DataVal - 1));
            MahjongHelper.RemoveMahjongs(list, remove);
            list.Sort(MahjongData.Sort);
            if(CheckHuMahjongByMD(list)) {
                return true;
            }
        }
        return false;
    }
}
