/*
 * Builds a fixed hand for the first of PLAYER_COUNT players. On each click it checks that hand
 * against tile 014 with MahjongRule_LDKWX and logs whether the tile makes a winning hand and
 * whether it allows a gang. Start adds seven hand tiles through MahjongDB.Instance, sorts them,
 * and adds two PENG melds, so the check sees both hand tiles and exposed melds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestHu : MonoBehaviour
{
    private MahjongDB db;
    private MahjongRule_LDKWX rule;

    private List<PlayerMahjongInfo> playerMahjongInfos;

    private Button btn;

    void Start()
    {
        btn = gameObject.GetComponent<Button>();
        btn.onClick.AddListener(onCheck);

        db = new MahjongDB();

        rule = new MahjongRule_LDKWX();

        playerMahjongInfos = new List<PlayerMahjongInfo>();
        for (int i = 0; i < GameRoom.PLAYER_COUNT; i++)
        {
            PlayerMahjongInfo info = new PlayerMahjongInfo();
            info.Init();
            playerMahjongInfos.Add(info);
        }

        List<MahjongData> list = playerMahjongInfos[0].GetMD;
        // C# treats these leading-zero literals as ordinary decimals, so 013 is thirteen and 018
        // is eighteen.
        list.Add(MahjongDB.Instance.Get(013));
        list.Add(MahjongDB.Instance.Get(015));
        list.Add(MahjongDB.Instance.Get(015));
        list.Add(MahjongDB.Instance.Get(015));
        list.Add(MahjongDB.Instance.Get(023));
        list.Add(MahjongDB.Instance.Get(024));
        list.Add(MahjongDB.Instance.Get(025));
        // The hand is sorted once, after all seven tiles are added, using the MahjongData.Sort
        // comparison.
        list.Sort(MahjongData.Sort);

        List<MahjongPutData> puts = playerMahjongInfos[0].GetPutMD;
        puts.Add(TestPutData(035));
        puts.Add(TestPutData(018));
    }

    void Update()
    {

    }

    void onCheck()
    {
        MahjongData md = MahjongDB.Instance.Get(014);

        bool ret = rule.CheckHuMahjong(playerMahjongInfos[0], md, false);

        TestLog.Log("胡牌 = " + ret);

        ret = rule.CheckMahjongGang(playerMahjongInfos[0].GetMD, md.DataVal, 3);

        TestLog.Log("杠牌 = " + ret);
    }

    /// <summary>
    /// Wraps a single tile value as a PENG meld through SetPutMahjongData, in the form used for the
    /// puts added in Start.
    /// </summary>
    MahjongPutData TestPutData(int dataVal)
    {
        MahjongPutData temp = new MahjongPutData();

        List<int> vals = new List<int>();
        vals.Add(dataVal);

        temp.SetPutMahjongData((int)MahjongHelper.PlayerActionType.PENG, vals);

        return temp;
    }
}
