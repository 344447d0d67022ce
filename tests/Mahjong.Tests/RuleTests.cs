/*
 * Unit-tests the MahjongRule_LDKWX rule class directly on hands built from tile values. It covers
 * winning checks, peng and gang detection, liang's kou and ting search, and the plain-win (pi hu)
 * pattern. Hand creates the tile database and fills a player's hand with sorted tiles. It adds
 * each extra value as a three-tile meld, so the rule sees both the hand and its melds.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class RuleTests
{
    static PlayerMahjongInfo Hand(int[] tiles, params int[] pengs)
    {
        // The database is built before any MahjongDB.Instance lookup below.
        new MahjongDB();
        PlayerMahjongInfo info = new PlayerMahjongInfo();
        info.Init();
        foreach (int val in tiles)
        {
            info.GetMD.Add(MahjongDB.Instance.Get(val));
        }
        // Sorting happens after all tiles are added, so the input array may list them in any
        // order.
        info.GetMD.Sort(MahjongData.Sort);
        foreach (int val in pengs)
        {
            MahjongPutData put = new MahjongPutData();
            // Action type 3 with one value records a peng of that value; CheckMahjongBaGang looks
            // for such a meld.
            put.SetPutMahjongData(3, new List<int> { val });
            info.GetPutMD.Add(put);
        }
        return info;
    }

    [Fact]
    public void TestHuHandWinsOn14AndMakesNoGang()
    {
        // TestHu's hand: 13 15 15 15 23 24 25 with two melds (35, 18); 14 completes 13-14-15, the pair 15-15 and 23-24-25.
        PlayerMahjongInfo hand = Hand(new[] { 13, 15, 15, 15, 23, 24, 25 }, 35, 18);
        MahjongRule_LDKWX rule = new MahjongRule_LDKWX();

        Assert.True(rule.CheckHuMahjong(hand, MahjongDB.Instance.Get(14), false));
        // 14 is not in the hand, so it cannot gang; 15 is held three times, so it can.
        Assert.False(rule.CheckMahjongGang(hand.GetMD, 14, 3));
        Assert.True(rule.CheckMahjongGang(hand.GetMD, 15, 3));
    }

    [Fact]
    public void NearMissHandDoesNotWin()
    {
        // 23 replaced by 27: 13-14-15 and the pair leave 24 25 27, which is no set.
        PlayerMahjongInfo hand = Hand(new[] { 13, 15, 15, 15, 24, 25, 27 }, 35, 18);

        Assert.False(new MahjongRule_LDKWX().CheckHuMahjong(hand, MahjongDB.Instance.Get(14), false));
    }

    [Fact]
    public void SevenPairsWinOnADiscardButAPlainHandOnlySelfDrawn()
    {
        MahjongRule_LDKWX rule = new MahjongRule_LDKWX();
        // Six pairs and a single 47, so only a 47 completes seven pairs, and 45 does not.
        PlayerMahjongInfo pairs = Hand(new[] { 1, 1, 5, 5, 11, 11, 22, 22, 33, 33, 41, 41, 47 });
        PlayerMahjongInfo plain = Hand(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 11, 12, 13, 14 });

        // Going by the test's name, true marks a discarded tile: the pairs win on it, while the
        // plain hand wins only with false.
        Assert.True(rule.CheckHuMahjong(pairs, MahjongDB.Instance.Get(47), true));
        Assert.False(rule.CheckHuMahjong(pairs, MahjongDB.Instance.Get(45), false));
        Assert.True(rule.CheckHuMahjong(plain, MahjongDB.Instance.Get(14), false));
        Assert.False(rule.CheckHuMahjong(plain, MahjongDB.Instance.Get(14), true));
    }

    [Fact]
    public void PengGangAnGangAndBaGangAreFoundInTheHand()
    {
        MahjongRule_LDKWX rule = new MahjongRule_LDKWX();
        // Four 9s, three 21s, a lone 27 and a peng of 15. Peng and gang work on 21 but not on 27.
        // An-gang lists every value held four times, plus the checked tile when it makes a fourth:
        // 9 and 21 for 21, only 9 for 27. Ba-gang needs a peng meld of the value, so 15 passes and
        // 21 fails.
        PlayerMahjongInfo hand = Hand(new[] { 2, 3, 9, 9, 9, 9, 21, 21, 21, 27 }, 15);

        Assert.True(rule.CheckMahjongPeng(hand.GetMD, 21));
        Assert.False(rule.CheckMahjongPeng(hand.GetMD, 27));
        Assert.True(rule.CheckMahjongGang(hand.GetMD, 21, 3));
        Assert.False(rule.CheckMahjongGang(hand.GetMD, 27, 3));
        Assert.Equal(new[] { 9, 21 }, rule.CheckMahjongAnGang(hand.GetMD, 21));
        Assert.Equal(new[] { 9 }, rule.CheckMahjongAnGang(hand.GetMD, 27));
        Assert.True(rule.CheckMahjongBaGang(hand.GetPutMD, 15));
        Assert.False(rule.CheckMahjongBaGang(hand.GetPutMD, 21));
    }

    [Fact]
    public void LiangOffersTheKouThatKeepATingAndTheDiscardsThatLeaveOne()
    {
        MahjongRule_LDKWX rule = new MahjongRule_LDKWX();
        // Both triplets, 2-2-2 and 7-7-7, can be kou'd when 8 is drawn.
        PlayerMahjongInfo hand = Hand(new[] { 2, 2, 2, 3, 4, 6, 7, 7, 7, 13, 14, 15, 19 });
        MahjongData get = MahjongDB.Instance.Get(8);

        MahjongLiangData liang = rule.CheckLiangMahjong(hand, get);
        Assert.Equal(new[] { 2, 7 }, liang.Kou.Select(md => md.DataVal));
        liang.SetKouState(MahjongDB.Instance.Get(2), MahjongData.MahjongItmeState.KOU);
        // The result lists the values that may no longer be marked; with the 2s kou'd, that is
        // only the 7s.
        Assert.Equal(new[] { 7 }, rule.CheckLiangCannotKouMahjong(liang, hand.GetMD, get).Select(md => md.DataVal));

        // The hand without the kou'd 2s, plus the drawn 8. Discarding 19 leaves 3,4 6,7,7,7,8
        // 13,14,15. It wins on 2 (2-3-4, 6-7-8, pair 7-7, 13-14-15) or on 5 (3-4-5 in place of
        // 2-3-4).
        List<MahjongData> rest = Hand(new[] { 3, 4, 6, 7, 7, 7, 8, 13, 14, 15, 19 }).GetMD;
        MahjongLiangData ting = new MahjongLiangData();
        Assert.True(rule.CalcLiangTingMahjong(ting, rest));
        Assert.Equal(new[] { 19 }, ting.GetTingArray().Select(md => md.DataVal));
        Assert.Equal(new[] { 2, 5 }, ting.GetHuArray(19).Select(md => md.DataVal).OrderBy(v => v));
        // A hand of scattered single tiles leaves no discard with a ting.
        Assert.Empty(rule.CheckLiangMahjong(Hand(new[] { 1, 4, 7, 11, 14, 17, 21, 24, 27, 31, 33, 35, 41 }), get).Ting);
    }

    [Fact]
    public void PiHuIsAWinningHandWithNoSpecialPattern()
    {
        MahjongRule_LDKWX rule = new MahjongRule_LDKWX();

        // 1 to 9 plus 11-12-13 and a pair of 14s, won on 14, has no special pattern.
        Assert.True(rule.CalcPiHuType(Hand(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 11, 12, 13, 14 }), MahjongDB.Instance.Get(14)));
        // 碰碰胡, 清一色, 卡五星
        Assert.False(rule.CalcPiHuType(Hand(new[] { 1, 1, 1, 5, 5, 5, 9, 9, 9, 22, 22, 22, 33 }), MahjongDB.Instance.Get(33)));
        Assert.False(rule.CalcPiHuType(Hand(new[] { 1, 1, 2, 2, 3, 4, 5, 6, 7, 8, 9, 9, 9 }), MahjongDB.Instance.Get(2)));
        Assert.False(rule.CalcPiHuType(Hand(new[] { 4, 6, 11, 12, 13, 21, 22, 23, 31, 31, 31, 41, 41 }), MahjongDB.Instance.Get(5)));
        // A chi of another suit keeps a hand of wan from 清一色.
        PlayerMahjongInfo chi = Hand(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 9 });
        MahjongPutData put = new MahjongPutData();
        put.SetPutMahjongData((int)MahjongHelper.PlayerActionType.CHI, new List<int> { 11, 12, 13 });
        chi.GetPutMD.Add(put);
        // Winning on 9 gives 1-2-3, 4-5-6, 7-8-9 and the pair 9-9, with the chi as the fourth set.
        Assert.True(rule.CalcPiHuType(chi, MahjongDB.Instance.Get(9)));
        PlayerMahjongInfo liang = Hand(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 11, 12, 13, 14 });
        liang.SetLiangData(new List<int> { 11, 14 });
        // The same plain tiles stop counting as pi hu once liang data is set on the hand.
        Assert.False(rule.CalcPiHuType(liang, MahjongDB.Instance.Get(14)));
    }
}
