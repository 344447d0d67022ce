/*
 * Answers tile-rule questions over lists of MahjongData, comparing tiles by DataVal: whether a
 * value can be claimed as a peng or gang, which values reach four copies or match an existing PENG
 * group, and whether a hand plus one tile wins. A win is either exactly fourteen tiles with every
 * value in an even count, or one pair plus a split of the rest into triplets and runs of
 * consecutive DataVal values. Candidate winning tiles are each held value and its ±1 neighbours
 * from MahjongDB. Two virtual hooks let subclasses add further conditions to the pair-plus-sets
 * win.
 */
using UnityEngine;
using System.Collections.Generic;

public class MahjongBaseRule {
    public MahjongBaseRule() {}

    public bool CheckMahjongPeng(List<MahjongData> data, int dataVal) {
        // True when the list holds at least two tiles of this value. For example, [3,3,7] with
        // dataVal 3 gives a count of 2, so the result is true.
        int peng_count = FindAlikeMahjongCount(data, dataVal);
        return peng_count >= 2;
    }

    /// <summary>
    /// 检查吃
    /// </summary>
    public bool CheckMahjongChi() {
        return false;
    }

    /// <summary>
    /// The default count of 3 needs three held copies, and CheckMahjongAnGang passes 4.
    /// </summary>
    public bool CheckMahjongGang(List<MahjongData> data, int dataVal, int count = 3) {
        int alike_count = FindAlikeMahjongCount(data, dataVal);
        return alike_count >= count;
    }

    /// <summary>
    /// 检查暗杠
    /// </summary>
    public List<int> CheckMahjongAnGang(List<MahjongData> data, int dataVal) {
        // Works on a copy with dataVal's tile appended, so the caller's list is left unchanged.
        // Every distinct value that reaches four copies is returned.
        List<MahjongData> datas = new List<MahjongData>(data);
        datas.Add(MahjongDB.Instance.Get(dataVal));

        List<int> anGangList = new List<int>();
        List<int> dataVals = MahjongHelper.IndependentMahjong2DataVals(datas);
        for(int i = 0;i < dataVals.Count;i++) {
            if(CheckMahjongGang(datas, dataVals[i], 4)) {
                anGangList.Add(dataVals[i]);
            }
        }
        return anGangList;
    }

    public bool CheckMahjongBaGang(List<MahjongPutData> putData, int dataVal) {
        bool canBaGang = false;
        for(int i = 0; i < putData.Count; i++) {
            // Only the first tile of each PENG group is compared with dataVal.
            if(putData[i].putType == MahjongHelper.PutType.PENG &&
                putData[i].datas[0].DataVal == dataVal) {
                canBaGang = true;
                break;
            }
        }
        return canBaGang;
    }

    public List<int> CheckMahjongBaGang(List<MahjongPutData> putData, List<MahjongData> data, int dataVal) {
        List<MahjongData> datas = new List<MahjongData>(data);
        datas.Add(MahjongDB.Instance.Get(dataVal));

        List<int> baGangList = new List<int>();
        // This loops over tiles, not distinct values, so a value held twice that matches a PENG
        // group appears twice in the result.
        for(int i = 0; i < datas.Count; i++) {
            if(CheckMahjongBaGang(putData, datas[i].DataVal)) {
                baGangList.Add(datas[i].DataVal);
            }
        }
        return baGangList;
    }

    /// <summary>
    /// 碰中是否有碰过,有值返回
    /// </summary>
    public MahjongPutData FindPengInMahjongPut(List<MahjongPutData> data, int dataVal) {
        MahjongPutData result = null;
        for(int i = 0; i < data.Count; i++) {
            if(data[i].putType == MahjongHelper.PutType.PENG &&
                data[i].datas[0].DataVal == dataVal) {
                result = data[i];
                break;
            }
        }
        return result;
    }

    protected List<MahjongData> FindAlikeMahjong(List<MahjongData> data, int dataVal) {
        List<MahjongData> result = new List<MahjongData>();
        for(int j = 0; j < data.Count; j++) {
            if(data[j].DataVal == dataVal) {
                result.Add(data[j]);
            }
        }
        return result;
    }

    /// <summary>
    /// 遍历列表找出相同的麻将数量
    /// </summary>
    protected int FindAlikeMahjongCount(List<MahjongData> data, int dataVal) {
        List<MahjongData> result = FindAlikeMahjong(data, dataVal);
        return result.Count;
    }

    public bool CheckHuMahjong(PlayerMahjongInfo mahjongInfo, MahjongData hu, bool checkOther) {
        bool canHu = false;
        // The hand is copied before the candidate is added and the copy is sorted, so mahjongInfo
        // is not modified.
        List<MahjongData> check = new List<MahjongData>(mahjongInfo.GetMD);
        check.Add(hu);
        check.Sort(MahjongData.Sort);
        // 检查七对
        canHu = CheckQiDuiByMD(check);
        // A QiDui match returns true at once and skips both subclass hooks, which only filter the
        // pair-plus-sets path.
        if (!canHu) {
            // 检查平胡
            canHu = CheckHuMahjongByMD(check);
            if (canHu) {
                // 检查其他平胡逻辑
                if (checkOther) {
                    canHu = CheckHuOtherMahjong(mahjongInfo, hu);
                }
                // 检查量牌
                if (canHu && mahjongInfo.isLiangPai) {
                    canHu = CheckHuLiangMahjong(mahjongInfo, hu);
                }
            }
        }
        return canHu;
    }

    public bool CheckHuMahjongByMD(List<MahjongData> check) {
        // 去重
        List<MahjongData> pairs = MahjongHelper.IndependentMahjongPairs2Datas(check);
        // Each candidate from the helper is tried as the pair: two tiles of its value are removed
        // from a fresh copy, and the rest must split completely into sets.
        while (pairs.Count > 0) {
            // 任意抽取一对
            MahjongData md = pairs[0];
            pairs.RemoveAt(0);
            List<MahjongData> checkSingle = new List<MahjongData>(check);
            MahjongHelper.RemoveAlikeMahjong(checkSingle, md.DataVal, 2);
            if (CheckLug(checkSingle)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Consumes the list recursively from its first tile and mutates the list passed in. An empty
    /// list means success. Example: [2,3,4,7,7,7] takes 2 with 3 and 4 as a run, leaving [7,7,7],
    /// and then 7 finds two more copies and the list becomes empty, so the result is true.
    /// </summary>
    private bool CheckLug(List<MahjongData> check) {
        if (check.Count == 0) {
            return true;
        }
        MahjongData md = check[0];
        check.RemoveAt(0);
        // Exactly two more copies form a triplet. With three more copies (four in all) this branch
        // is skipped and a run is tried instead.
        if (FindAlikeMahjongCount(check, md.DataVal) == 2) {
            MahjongHelper.RemoveAlikeMahjong(check, md.DataVal, 2);
            return CheckLug(check);
        }
        else if (FindAlikeMahjongCount(check, md.DataVal + 1) > 0 &&
            FindAlikeMahjongCount(check, md.DataVal + 2) > 0) {
            MahjongHelper.RemoveAlikeMahjong(check, md.DataVal + 1, 1);
            MahjongHelper.RemoveAlikeMahjong(check, md.DataVal + 2, 1);
            return CheckLug(check);
        }
        return false;
    }

    /// <summary>
    /// 检查当前可以听的牌
    /// </summary>
    public List<MahjongData> ComputeHuMahjong(PlayerMahjongInfo mahjongInfo) {
        // Candidates are tested through CheckHuMahjong with checkOther false, so only the
        // isLiangPai hook can apply, and then as QiDui.
        List<MahjongData> computes = new List<MahjongData>();
        List<MahjongData> possibleComputes = GetComputePossibleMahjong(mahjongInfo.GetMD);
        for(int i = 0; i < possibleComputes.Count; i++) {
            if(CheckHuMahjong(mahjongInfo, possibleComputes[i], false)) {
                computes.Add(possibleComputes[i]);
            }
            else if(CheckQiDui(mahjongInfo, possibleComputes[i])) {
                computes.Add(possibleComputes[i]);
            }
        }
        return computes;
    }

    /// <summary>
    /// Runs only the bare pair-plus-sets and QiDui checks with no subclass hooks, and returns an
    /// empty list when the candidate list is null.
    /// </summary>
    public List<MahjongData> ComputeHuMahjong(List<MahjongData> mahjongVals) {
        List<MahjongData> huMahjongs = new List<MahjongData>();
        List<MahjongData> possibleComputes = GetComputePossibleMahjong(mahjongVals);
        if(possibleComputes != null) {
            for(int i = 0; i < possibleComputes.Count; i++) {
                List<MahjongData> huMD = new List<MahjongData>(mahjongVals);
                huMD.Add(possibleComputes[i]);
                huMD.Sort(MahjongData.Sort);
                if(CheckHuMahjongByMD(huMD)) {
                    huMahjongs.Add(possibleComputes[i]);
                }
                else if(CheckQiDuiByMD(huMD)) {
                    huMahjongs.Add(possibleComputes[i]);
                }
            }
        }
        return huMahjongs;
    }

    protected bool HuMahjong(HuMahjongData hu_data) {
        // Fails if any value in hu_data.other occurs once or twice, so only counts of three or
        // more pass. For example, {5:3, 9:4} gives true and {5:3, 9:2} gives false.
        bool result = true;
        Dictionary<int, int> compute = AlikeMahjong(hu_data);
        List<int> keys = new List<int>(compute.Keys);
        for(int j = 0; j < keys.Count; j++) {
            if(compute[keys[j]] == 1 || compute[keys[j]] == 2) {
                result = false;
                break;
            }
        }
        return result;
    }

    protected Dictionary<int, int> AlikeMahjong(HuMahjongData hu_data) {
        Dictionary<int, int> compute = new Dictionary<int, int>();
        for(int i = 0; i < hu_data.other.Count; i++) {
            if(!compute.ContainsKey(hu_data.other[i].DataVal)) {
                compute.Add(hu_data.other[i].DataVal, 1);
            }
            else {
                compute[hu_data.other[i].DataVal]++;
            }
        }
        return compute;
    }

    /// <summary>
    /// The default hooks accept everything, and MahjongRule_LDKWX overrides both.
    /// </summary>
    protected virtual bool CheckHuOtherMahjong(PlayerMahjongInfo mahjongInfo, MahjongData hu) {
        return true;
    }

    protected virtual bool CheckHuLiangMahjong(PlayerMahjongInfo mahjongInfo, MahjongData hu) {
        return true;
    }

    /// <summary>
    /// 检查七对
    /// </summary>
    protected bool CheckQiDui(PlayerMahjongInfo mahjongInfo, MahjongData hu) {
        List<MahjongData> huMahjongData = new List<MahjongData>(mahjongInfo.GetMD);
        huMahjongData.Add(hu);
        huMahjongData.Sort(MahjongData.Sort);
        return CheckQiDuiByMD(huMahjongData);
    }

    protected bool CheckQiDuiByMD(List<MahjongData> mahjongVals) {
        bool canHu = false;
        // Only a list of exactly 14 tiles can qualify. Any odd count fails, so four of a value
        // counts as two pairs: four 3s plus five pairs is accepted.
        if(mahjongVals.Count == 14) {
            canHu = true;
            Dictionary<int, int> compute = MahjongHelper.IndependentCountMahjong(mahjongVals);
            List<int> keys = new List<int>(compute.Keys);
            for(int i = 0; i < keys.Count; i++) {
                int count = compute[keys[i]];
                if(count % 2 != 0) {
                    canHu = false;
                    break;
                }
            }
        }
        return canHu;
    }

    /// <summary>
    /// 获取可能会胡的可能性
    /// </summary>
    protected List<MahjongData> GetComputePossibleMahjong(List<MahjongData> datas) {
        Dictionary<int, MahjongData> dic = new Dictionary<int, MahjongData>();
        MahjongData preMD;
        MahjongData nextMD;
        for(int i = 0; i < datas.Count; i++) {
            MahjongData md = datas[i];
            // MahjongDB may return null for a neighbour, and those neighbours are skipped. The
            // dictionary keeps one tile per value, so held 4 and 5 give candidates 3, 4, 5 and 6.
            preMD = MahjongDB.Instance.Get(md.DataVal - 1);
            nextMD = MahjongDB.Instance.Get(md.DataVal + 1);
            if(!dic.ContainsKey(md.DataVal)) {
                dic.Add(md.DataVal, md);
            }
            if(preMD != null &&
                !dic.ContainsKey(preMD.DataVal)) {
                dic.Add(preMD.DataVal, preMD);
            }
            if(nextMD != null &&
                !dic.ContainsKey(nextMD.DataVal)) {
                dic.Add(nextMD.DataVal, nextMD);
            }
        }

        // An empty input gives null, not an empty list.
        List<MahjongData> result = null;
        if(dic.Count > 0) {
            result = new List<MahjongData>(dic.Values);
        }
        return result;
    }
}
