using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 消息号索引
/// </summary>
public enum OpcodeIndex
{
    /// <summary>
    /// 检查版本
    /// </summary>
    CHECK_VERSION = 1,
    /// <summary>
    /// 登录
    /// </summary>
    LOGIN_ACCOUNT = 2,
    /// <summary>
    /// 注册
    /// </summary>
    REGISTER_ACCOUNT,
    /// <summary>
    /// 玩家信息
    /// </summary>
    PLAYER_INFO,
    /// <summary>
    /// 玩家房卡
    /// </summary>
    PLAYER_ROOM_CARD,
    /// <summary>
    /// 创建房间
    /// </summary>
    CREATE_ROOM,
    /// <summary>
    /// 加入房间
    /// </summary>
    JOIN_ROOM,
    /// <summary>
    /// 退出房间
    /// </summary>
    EXIT_ROOM,
    /// <summary>
    /// 更新房间玩家信息
    /// </summary>
    UPDATE_ROOM_PLAYER_INFO,
    /// <summary>
    /// 游戏准备
    /// </summary>
    GAME_READY,
    /// <summary>
    /// 游戏开始
    /// </summary>
    GAME_START,
    /// <summary>
    /// 游戏结束
    /// </summary>
    GAME_END,
    /// <summary>
    /// 再次进入房间
    /// </summary>
    ENTER_ROOM_AGAIN,
    /// <summary>
    /// 游戏房间正在游戏信息
    /// </summary>
    GAME_ROOM_PLAYING_INFO,
    /// <summary>
    /// 游戏整体结束
    /// </summary>
    GAME_OVER,
    /// <summary>
    /// 玩家准备游戏开始
    /// </summary>
    PLAYER_GAME_START_READY,
    /// <summary>
    /// 玩家开始解散房间
    /// </summary>
    PLAYER_BEGIN_BREAK_ROOM,
    /// <summary>
    /// 玩家解散房间
    /// </summary>
    PLAYER_BREAK_ROOM,
    /// <summary>
    /// 玩家在线状态
    /// </summary>
    PLAYER_ONLINE,
    /// <summary>
    /// 游戏结算
    /// </summary>
    GAME_RESULT,
    /// <summary>
    /// 玩家请求重新开始游戏
    /// </summary>
    PLAYER_ASK_RESTART_GAME,
    /// <summary>
    /// 游戏重新开始
    /// </summary>
    GAME_RESTART,
    /// <summary>
    /// 更新玩家评价
    /// </summary>
    UPDATE_PLAYER_ESTIMATE,
    /// <summary>
    /// 玩家游戏日志
    /// </summary>
    GAME_PLAY_LOG,
    /// <summary>
    /// 更新游戏房间信息
    /// </summary>
    UPDATE_GAME_ROOM_INFO,

    /// <summary>
    /// 重新登录
    /// </summary>
    RELOGIN_ACCOUNT = 32,

    /// <summary>
    /// 玩家轮次
    /// </summary>
    PLAYER_TURN = 256,
    /// <summary>
    /// 玩家请求动作
    /// </summary>
    PLAYER_ASK_ACTION = 257,
    /// <summary>
    /// 玩家发送动作
    /// </summary>
    PLAYER_SEND_ACTION = 258,
    /// <summary>
    /// 玩家接收动作
    /// </summary>
    PLAYER_RECEIVE_ACTION = 259,
    /// <summary>
    /// 玩家请求掠夺
    /// </summary>
    PLAYER_ASK_PLUNDER = 260,
    /// <summary>
    /// 快速聊天
    /// </summary>
    PLAYER_QUICK_CHAT = 261,
    /// <summary>
    /// 玩家下约票
    /// </summary>
    PLAYER_SELECT_PIAO = 263,
    /// <summary>
    /// 玩家评价
    /// </summary>
    PLAYER_ESTIMATE = 264,
    /// <summary>
    /// 更新约票
    /// </summary>
    UPDATE_PIAO = 265,
    /// <summary>
    /// 玩家游戏日志详细信息
    /// </summary>
    GAME_PLAY_LOG_INFO = 266,
    /// <summary>
    /// 游戏回放信息
    /// </summary>
    GAME_REPLAY_INFO = 267,

    /// <summary>
    /// 发送设置代理
    /// </summary>
    SEND_DAI_LI = 0x6001,
    /// <summary>
    /// 发送客户端日志
    /// </summary>
    SEND_CLIENT_LOG = 24578,
    /// <summary>
    /// 发送客户端Ping
    /// </summary>
    SEND_PING = 26213,
}

/// <summary>
/// 玩家基础信息
/// </summary>
public struct PlayerInfo
{
    public string playerAccount;
    public string playerPassword;
    public int playerId;
    public string playerName;
    public string playerNickName;
    public string playerHeadImgUrl;
    /// <summary>
    /// Changing this on a copy of the struct leaves the original unchanged. Store the copy back to
    /// keep the new count.
    /// </summary>
    public int roomCard;
    public int sex;
    public int praiseCount;
    public int trampleCount;
    public int rootPower;
    /// <summary>
    /// This is a reference, so copies of the struct point at the same Texture2D. It stays null
    /// until a texture is assigned.
    /// </summary>
    public Texture2D texture;
    /// <summary>
    /// Because PlayerInfo is a struct, assigning it copies every field, but this list is shared
    /// between the copies, so adding a log through one copy shows up in all of them. A default
    /// PlayerInfo leaves it null.
    /// </summary>
    public List<PlayLogData> playLogDatas;
}

/// <summary>
/// This is a value type too. Editing an element taken from playLogDatas changes only the local copy
/// unless it is written back into the list.
/// </summary>
public struct PlayLogData
{
    public string logId;
    public int roomId;
    public int curGameCount;
    /// <summary>
    /// curGameCount and maxGameCount are kept as separate counts, so a log can record a room that
    /// ended before reaching its limit.
    /// </summary>
    public int maxGameCount;
    public int playingTime;
    /// <summary>
    /// This list is shared by copies of the record and is null until it is set.
    /// </summary>
    public List<PlayLogPlayerData> playerDatas;
    /// <summary>
    /// This list is null on a default PlayLogData, so check for null before counting or looping
    /// over replays.
    /// </summary>
    public List<string> replayIds;
}

/// <summary>
/// 游戏日志玩家数据
/// </summary>
public struct PlayLogPlayerData
{
    public int playerId;
    public string playerNickName;
    public int point;
}

public struct PlayLogNodeData
{
    public int roomId;
    /// <summary>
    /// This list is null in a default PlayLogNodeData, and copies of the struct share it.
    /// </summary>
    public List<PlayLogNodePlayerData> datas;
}

/// <summary>
/// The fields mirror PlayLogPlayerData under shorter names. Filling one from the other means
/// copying each field by hand.
/// </summary>
public struct PlayLogNodePlayerInfo
{
    public int id;
    public string nickName;
    public int point;
}

/// <summary>
/// iTween按钮缩放参数
/// </summary> 
public struct iTweenBtnScaleConfig
{
    /// <summary>
    /// 按下时间
    /// </summary>
    public float time;
    /// <summary>
    /// 弹出时间
    /// </summary>
    public float clickTime;
    /// <summary>
    /// 缩放大小
    /// </summary>
    public Vector2 scale;
    /// <summary>
    /// 缓动类型
    /// </summary>
    public iTween.EaseType easeType;
    /// <summary>
    /// 弹出缓动类型
    /// </summary>
    public iTween.EaseType clickEaseType;
}

namespace MJProtocol { }
namespace MJCommon { }
