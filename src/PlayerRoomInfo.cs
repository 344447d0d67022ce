/*
 * Stores what the room knows about one seat: whether a player occupies it, their id, nickname,
 * avatar URL, sex, readiness, online state, IP and praise and trample counts, plus a public score
 * and a start-ready flag. The parameterless constructor describes an empty seat, while SetInfo, or
 * the constructor that calls it, marks the seat as taken. Every other field changes only through
 * its own setter.
 */
using UnityEngine;

//玩家游戏房间信息数据
public class PlayerRoomInfo
{
    //是否玩家加入
    private bool is_player_in;

    //玩家ID
    private int player_id;

    //玩家信息
    private string player_nickname;

    private string player_headimgurl;
    private string player_ip;
    private int sex;
    private bool is_player;
    private bool is_ready;
    private bool is_player_online;

    private int praise;
    private int trample;

    public int point;
    public bool isGameStartReady;
    public PlayerRoomInfo()
    {
        // Empty seat: not occupied, id 0, score 0, offline and not ready to start.
        is_player_in = false;
        player_id = 0;
        is_player = false;
        sex = 0;
        point = 0;
        is_player_online = false;
        isGameStartReady = false;
    }

    public PlayerRoomInfo(int id, string nickname, string headimgurl, int sex, bool ready)
    {
        // Only SetInfo runs here, so point, isGameStartReady and the online flag keep their C#
        // defaults of 0, false and false.
        SetInfo(id, nickname, headimgurl, sex, ready);
    }

    public bool IsPlayerIn
    {
        get
        {
            return is_player_in;
        }
    }

    public int PlayID
    {
        get
        {
            return player_id;
        }
    }

    public string NickName
    {
        get
        {
            return player_nickname;
        }
    }

    public string HeadImgURL
    {
        get
        {
            return player_headimgurl;
        }
    }

    public int Sex
    {
        get
        {
            return sex;
        }
    }

    public bool IsReady
    {
        get
        {
            return is_ready;
        }
        set
        {
            is_ready = value;
        }
    }

    public int Praise
    {
        get
        {
            return praise;
        }
    }

    public int Trample
    {
        get
        {
            return trample;
        }
    }

    public string PlayerIP
    {
        get
        {
            return player_ip;
        }
    }

    public bool IsPlayerOnline
    {
        get
        {
            return is_player_online;
        }
    }


    public void SetInfo(int id, string nickname, string headimgurl, int sex, bool ready)
    {
        // Marks the seat occupied and overwrites identity and readiness; IP, online state, praise
        // and trample keep their earlier values.
        is_player_in = true;
        player_id = id;
        player_nickname = nickname;
        player_headimgurl = headimgurl;
        this.sex = sex;
        is_ready = ready;
    }

    public void SetEstimate(int praise, int trample)
    {
        this.praise = praise;
        this.trample = trample;
    }

    public void SetPlayerIP(string ip)
    {
        player_ip = ip;
    }

    public void SetPlayerOnline(bool val)
    {
        is_player_online = val;
    }
}
