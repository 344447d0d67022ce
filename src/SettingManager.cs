/*
 * Gathers constants for networking, versioning, scoring and room creation, plus a lazily created
 * singleton that keeps user preferences in PlayerPrefs. Audio flags and the create-room type are
 * read with a default that is written on first access. Per-type create-room parameters are saved
 * as a comma list led by a format version and rebuilt from defaults when that version differs.
 * SetBMG and SetSound also mute or unmute AudioManager, and the constructor fills the button tween
 * settings.
 */
using UnityEngine;
using System;

public class SettingManager
{
    public const float SOCKET_TIME_OUT = 30.0f;

    public const string VERSION_VIEW = "a9.3";
    public const int VERSION = 10009;
    public const string DOMIAN_NAME = "game.example:85";
    public const string CLIENT_URL = "http://" + DOMIAN_NAME + "/index.htm";

    public const string SERVER_IP = "203.0.113.10";
    public const string SERVER_PORT = "13356";
    public const string SERVER_IP_PORT = SERVER_IP + ":" + SERVER_PORT;

    /// <summary>
    /// Added to every score offset before it is displayed.
    /// </summary>
    public const int BASE_PLAYER_POINT = 1000;

    //倒计时时间
    public const int PLAYER_COUNTDOWN_CLOCK = 20;

    public const string LATELY_GAME = "lately_game";
    public const int CREATE_ROOM_SETTING_VER = 2;

    public const int ROOT_POWER_DAILI = 100;
    public const int ROOT_POWER_SENDLOG = 15;
    public const int ROOT_POWER_SENDPING = 10;

    const string AUDIO_BMG = "audio_bmg";
    const string AUDIO_SOUND = "audio_SOUND";
    const string CREATE_ROOM_SETTING_INFO = "create_room_setting_info";
    const string CREATE_ROOM_SETTING_TYPE = "create_room_setting_type";
    static SettingManager self;
    /// <summary>
    /// Fills the button tween settings whenever an instance is made; Instance makes one on first
    /// access.
    /// </summary>
    public SettingManager() { ReloadITweenBtnScaleConfig(); }
    public static SettingManager Instance
    {
        get
        {
            if (self == null)
            {
                self = new SettingManager();
            }
            return self;
        }
    }


    public bool BMG
    {
        get
        {
            bool val = true;
            // The first read stores 1, so music is on by default and the key exists afterwards;
            // any stored value other than 1 reads as off.
            if (!PlayerPrefs.HasKey(AUDIO_BMG))
            {
                PlayerPrefs.SetInt(AUDIO_BMG, 1);
            }
            else
            {
                val = PlayerPrefs.GetInt(AUDIO_BMG) == 1 ? true : false;
            }

            return val;
        }
        set
        {
            PlayerPrefs.SetInt(AUDIO_BMG, value ? 1 : 0);
        }
    }

    public bool Sound
    {
        get
        {
            bool val = true;
            // Same rule as BMG: on by default, and any stored value other than 1 means off.
            if (!PlayerPrefs.HasKey(AUDIO_SOUND))
            {
                PlayerPrefs.SetInt(AUDIO_SOUND, 1);
            }
            else
            {
                val = PlayerPrefs.GetInt(AUDIO_SOUND) == 1 ? true : false;
            }

            return val;
        }
        set
        {
            PlayerPrefs.SetInt(AUDIO_SOUND, value ? 1 : 0);
        }
    }

    //0为 房卡 1为局数
    public int CreateRoomSettingType
    {
        get
        {
            // Defaults to 1 and writes that default on first read.
            int val = 1;
            if (!PlayerPrefs.HasKey(CREATE_ROOM_SETTING_TYPE))
            {
                PlayerPrefs.SetInt(CREATE_ROOM_SETTING_TYPE, val);
            }
            else
            {
                val = PlayerPrefs.GetInt(CREATE_ROOM_SETTING_TYPE);
            }

            return val;
        }
        set
        {
            PlayerPrefs.SetInt(CREATE_ROOM_SETTING_TYPE, value);
        }
    }



    public void SetBMG(bool val)
    {
        BMG = val;
        AudioManager.Instance.MuteBMG(!val);
    }

    public void SetSound(bool val)
    {
        Sound = val;
        AudioManager.Instance.MuteSound(!val);
    }

    public void SetCreateRoomType(int val, System.Collections.Generic.List<int> paramVals)
    {
        // Each type has its own key, made by appending the type number to the base key.
        string key = CREATE_ROOM_SETTING_INFO + val;
        // Inserts the version into the caller's own list, so that list gains a first element; e.g.
        // {1,0,3} is stored as 2,1,0,3 when the version is 2.
        paramVals.Insert(0, CREATE_ROOM_SETTING_VER);
        PlayerPrefs.SetString(key, StringHelper.IntArrayToString(paramVals.ToArray(), ","));
    }

    public System.Collections.Generic.List<int> GetCreateRoomType(int val)
    {
        System.Collections.Generic.List<int> paramVals = new System.Collections.Generic.List<int>();
        bool isReset = false;

        string key = CREATE_ROOM_SETTING_INFO + val;
        if (!PlayerPrefs.HasKey(key))
        {
            isReset = true;
        }
        else
        {
            System.Collections.Generic.List<int> ints = new System.Collections.Generic.List<int>(StringHelper.StringToIntArray(PlayerPrefs.GetString(key)));

            // The first number is the format version; only matching data is used, so 2,1,0,3
            // yields {1,0,3}.
            int version = ints[0];
            //已更改
            if (version == CREATE_ROOM_SETTING_VER)
            {
                paramVals.AddRange(ints.GetRange(1, ints.Count - 1));
            }
            else
            {
                isReset = true;
            }
        }

        if (isReset)
        {
            // Missing or outdated data falls back to all ones: 6 values for type 0, 7 for type 1,
            // 5 for type 2, and an empty list for any other type.
            int defCount = 0;
            switch (val)
            {
                case 0:
                    defCount = 6;
                    break;
                case 1:
                    defCount = 7;
                    break;
                case 2:
                    defCount = 5;
                    break;
            }

            for (int i = 0; i < defCount; i++)
            {
                paramVals.Add(1);
            }
        }

        return paramVals;
    }


    void ReloadITweenBtnScaleConfig()
    {
        itweenBtnScaleConfig.time = 0.1f;
        itweenBtnScaleConfig.clickTime = 0.3f;

        itweenBtnScaleConfig.easeType = iTween.EaseType.easeInQuad;
        itweenBtnScaleConfig.clickEaseType = iTween.EaseType.easeOutElastic;

        itweenBtnScaleConfig.scale = new Vector2(1, 1.1f);
    }


    public static string GetDateTimeToStr(int timeVal)
    {
        // timeVal counts seconds from the Unix epoch; ToLocalTime treats this unspecified-kind
        // value as UTC, and the format leaves a trailing space.
        System.DateTime dt = new System.DateTime(1970, 1, 1);
        dt = dt.AddSeconds(timeVal);
        return dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss ");
    }

    public static string GetHttpUnityAsset()
    {
        // Base URL for asset downloads from the configured domain.
        return "http://" + SettingManager.DOMIAN_NAME + "/UnityAsset/";
    }
    public iTweenBtnScaleConfig itweenBtnScaleConfig;
}
