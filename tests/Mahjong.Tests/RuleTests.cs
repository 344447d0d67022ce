using System.Collections.Generic;
using Xunit;

public class RuleTests
{
    static PlayerMahjongInfo Hand(int[] tiles, params int[] pengs)
    {
        new MahjongDB();
        PlayerMahjongInfo info = new PlayerMahjongInfo();
        info.Init();
        foreach (int val in tiles)
        {
            info.GetMD.Add(MahjongDB.Instance.Get(val));
        }
        info.GetMD.Sort(MahjongData.Sort);
        foreach (int val in pengs)
        {
            MahjongPutData put = new MahjongPutData();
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
}
