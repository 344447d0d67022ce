/*
 * Holds the result of a liang analysis: a kou list of distinct tiles, each with a state, and a
 * ting list that pairs a tile with the hu tiles computed for it. Entries are matched by DataVal
 * throughout, so adding a known kou value does nothing and a known ting value merges into its
 * existing entry. MahjongRule_LDKWX fills it; callers then read ting and hu lists and change or
 * filter kou states.
 */
using UnityEngine;
using System.Collections.Generic;

public class MahjongLiangData {
    private List<MahjongData> kouArray;
    private List<MahjongLiangData_Ting> tingArray;
    public MahjongLiangData() {
        kouArray = new List<MahjongData>();
        tingArray = new List<MahjongLiangData_Ting>();
    }

    public List<MahjongData> Kou {
        get { return kouArray; }
    }

    public List<MahjongLiangData_Ting> Ting {
        get { return tingArray; }
    }

    public void AddKouArray(int dataVal) {
        // Duplicates by DataVal are ignored, so each value appears at most once in kou.
        if(IsKouData(dataVal)) {
            return;
        }
        kouArray.Add(MahjongDB.Instance.Get(dataVal));
    }

    /// <summary>
    /// A repeated ting value appends to its existing hu list instead of adding a second entry, so
    /// hu may hold duplicates. GetHuArray passes hu through IndependentMahjong2Datas before
    /// returning it.
    /// </summary>
    public void AddTingArray(MahjongData ting, List<MahjongData> hu) {
        MahjongLiangData_Ting td = TingContains(ting);
        if(td == null) {
            td = new MahjongLiangData_Ting();
            td.ting = ting;
            tingArray.Add(td);
        }
        td.hu.AddRange(hu);
    }

    public List<MahjongData> GetTingArray() {
        List<MahjongData> result = new List<MahjongData>();
        for(int i = 0;i < tingArray.Count;i++) {
            result.Add(tingArray[i].ting);
        }
        return result;
    }

    /// <summary>
    /// Returns null, not an empty list, when no ting entry has this value.
    /// </summary>
    public List<MahjongData> GetHuArray(int tingVal) {
        for(int i = 0;i < tingArray.Count;i++) {
            if(tingArray[i].ting.DataVal == tingVal) {
                return MahjongHelper.IndependentMahjong2Datas(tingArray[i].hu);
            }
        }
        return null;
    }

    public List<MahjongData> GetHuArray(MahjongData ting) {
        return GetHuArray(ting.DataVal);
    }

    public bool IsTingData(MahjongData md) {
        return TingContains(md) != null;
    }

    public void ClearTingArray() {
        tingArray.Clear();
    }

    public bool IsKouData(MahjongData md) {
        return IsKouData(md.DataVal);
    }

    public bool IsKouData(int dataVal) {
        for(int i = 0; i < kouArray.Count; i++) {
            if(kouArray[i].DataVal == dataVal) {
                return true;
            }
        }
        return false;
    }

    public List<MahjongData> GetKouByState(MahjongData.MahjongItmeState mahjongState) {
        List<MahjongData> result = new List<MahjongData>();
        for(int i = 0; i < kouArray.Count; i++) {
            if(kouArray[i].State == mahjongState) {
                result.Add(kouArray[i]);
            }
        }
        return result;
    }

    private MahjongLiangData_Ting TingContains(MahjongData md) {
        for(int i = 0;i < tingArray.Count;i++) {
            if(tingArray[i].ting.DataVal == md.DataVal) {
                return tingArray[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Updates every kou entry with this value, though AddKouArray keeps at most one.
    /// </summary>
    public void SetKouState(MahjongData md, MahjongData.MahjongItmeState state) {
        for(int i = 0; i < kouArray.Count; i++) {
            if(kouArray[i].DataVal == md.DataVal) {
                kouArray[i].SetState(state);
            }
        }
    }

    public void SetAllKouState(MahjongData.MahjongItmeState state) {
        for(int i = 0; i < kouArray.Count; i++) {
            kouArray[i].SetState(state);
        }
    }

    /// <summary>
    /// NONE is also the not-found answer, so an absent tile and a tile in NONE state give the same
    /// result.
    /// </summary>
    public MahjongData.MahjongItmeState GetKouState(MahjongData md) {
        for(int i = 0; i < kouArray.Count; i++) {
            if(kouArray[i].DataVal == md.DataVal) {
                return kouArray[i].State;
            }
        }
        return MahjongData.MahjongItmeState.NONE;
    }

    /// <summary>
    /// Keeps only the entries whose state is KOU, in their original order. The copy lets kouArray
    /// be cleared and rebuilt while the old entries are read.
    /// </summary>
    public void ResetKou() {
        List<MahjongData> mahjongs = new List<MahjongData>(kouArray);
        kouArray.Clear();
        for(int i = 0;i < mahjongs.Count;i++) {
            if(mahjongs[i].State == MahjongData.MahjongItmeState.KOU) {
                kouArray.Add(mahjongs[i]);
            }
        }
    }

    /// <summary>
    /// One ting tile with its accumulated hu tiles. The constructor creates hu, so AddRange and
    /// AddTingArray can append at once.
    /// </summary>
    public class MahjongLiangData_Ting {
        public MahjongData ting;
        public List<MahjongData> hu;
        public MahjongLiangData_Ting() {
            hu = new List<MahjongData>();
        }

        public void AddHu(List<MahjongData> mds) {
            hu.AddRange(mds);
        }
    }
}
