/*
 * Stores a room's rule settings as integer codes and turns them into display text. Each Get
 * property maps the known codes of its field to a fixed string, or to a number for the two Val
 * properties, and returns string.Empty or 0 for any other code. GetAllDesc joins a subset of those
 * strings with commas, and type decides which subset.
 */
using UnityEngine;

public class RoomSettingData
{
	/// <summary>
	/// 麻雀の種類
	/// </summary>
	public int type;

	/// <summary>
	/// ゲームのカウント数.
	/// <para>1:8局</para>
	/// <para>2:16局</para>
	/// </summary>
	public int gameCountType;

	/// <summary>
	/// 最大番数.
	/// </summary>
	public int maxFan;

	/// <summary>
	/// 杠开.
	/// <para>1:杠开小胡</para>
	/// <para>2:杠开大胡</para>
	/// </summary>
	public int gangKai;

	/// <summary>
	/// 亮牌機能.
	/// </summary>
	public int liangPai;

	/// <summary>
	/// 黄庄
	/// </summary>
	public int huangZhuang;

	/// <summary>
	/// 砍.
	/// <para>2:硬砍</para>
	/// <para>3:软砍</para>
	/// </summary>
	public int addKan;

	/// <summary>
	/// The add piao.
	/// </summary>
	public int addPiao;

	/// <summary>
	/// The lucky mahjong.
	/// </summary>
	public int luckyMahjong;

	/// <summary>
	/// 数坎玩法.
	/// </summary>
	public const int SHU_KAN = 1;

	/// <summary>
	/// 大众玩法.
	/// </summary>
	public const int DA_ZHONG = 2;

	/// <summary>
	/// 买马玩法(新标准麻将)
	/// </summary>
	public const int MAI_MA = 3;


	#region [ Convert ]

	//  ゲーム種類.
	public string GetTypeStr
	{
		// Only the three type constants have names; any other type gives string.Empty.
		get{
			if( this.type == DA_ZHONG ){
				return "大众玩法";
			}else if( this.type == SHU_KAN ){
				return "数坎玩法";
			}else if( this.type == MAI_MA ){
				return "买马玩法";
			}
			return string.Empty;
		}
	}

	// ゲームカウント数.
	public string GetGameCountTypeStr
	{
		get{
			// Only codes 1 and 2 are known here; any other code shows nothing.
			if( this.gameCountType == 1 ){
				return "8局";
			}else if( this.gameCountType == 2 ){
				return "16局";
			}
			return string.Empty;
		}
	}

	// ゲームカウント数.
	public int GetGameCountTypeVal
	{
		// Numeric form of GetGameCountTypeStr: code 1 gives 8 rounds, code 2 gives 16, and
		// anything else gives 0.
		get{
			if( this.gameCountType == 1 ){
				return 8;
			}else if( this.gameCountType == 2 ){
				return 16;
			}
			return 0;
		}
	}
	
	// 最大番数.
	public string GetMaxFanStr
	{
		get{
			if ( this.maxFan == 1 ) {
				return "8番封顶";
			} else if ( this.maxFan == 2 ) {
				return "16番封顶";
			} else if ( this.maxFan == 3 ) {
				return "不封顶";
			}
			return string.Empty;
		}
	}

	// 最大番数(数字).
	public int GetMaxFanVal
	{
		// Code 3, the uncapped setting in GetMaxFanStr, falls through along with every unknown
		// code and returns 0.
		get{
			if ( this.maxFan == 1 ) {
				return 8;
			} else if ( this.maxFan == 2 ) {
				return 16;
			}
			return 0;
		}
	}
	
	// 杠开.
	public string GetGangKaiStr
	{
		get{
			if ( this.gangKai == 1 ) {
				return "杠开小胡";
			} else if ( this.gangKai == 2 ) {
				return "杠开大胡";
			}
			return string.Empty;
		}
	}
	
	// 亮牌機能.
	public string GetLiangPaiStr
	{
		get{
			if ( this.liangPai == 1 ) {
				return "对亮不对翻";
			} else if ( this.liangPai == 2 ) {
				return "对亮对翻";
			}
			return string.Empty;
		}
	}
	
	// 黄庄
	public string GetHuangZhuangStr
	{
		get{
			if ( this.huangZhuang == 1 ) {
				return "黄庄赔小";
			} else if ( this.huangZhuang == 2 ) {
				return "黄庄赔大";
			}
			return string.Empty;
		}
	}

	// 砍.
	public string GetAddKanStr
	{
		// Codes start at 2 here, so 1 and any other value give string.Empty.
		get{
			if ( this.addKan == 2 ) {
				return "硬砍";
			} else if ( this.addKan == 3 ) {
				return "软砍";
			}
			return string.Empty;
		}
	}

	// 加漂.
	public string GetAddPiaoStr
	{
		get{
			if ( this.addPiao == 1 ) {
				return "不加漂";
			} else if ( this.addPiao == 2 ) {
				return "加漂";
			}
			return string.Empty;
		}
	}
	// 买马.
	public string GetLuckyMahjong
	{
		// Only codes 2 and 3 have text.
		get{
			if ( this.luckyMahjong == 2 ) {
				return "自摸买马";
			} else if ( this.luckyMahjong == 3 ) {
				return "亮倒自摸买马";
			}
			return string.Empty;
		}
	}

	// 说明文字を生成する
	public string GetAllDesc()
	{
		// An unknown code gives empty text but keeps its comma, so gangKai 0 in a DA_ZHONG room
		// leaves two adjacent commas in that slot.
		string allDesc = string.Empty;

		// DA_ZHONG lists type, rounds, fan cap, piao, gang kai, liang pai and huang zhuang; type 2
		// with gameCountType 1 starts "大众玩法,8局,".
		if ( this.type == DA_ZHONG ) {
			allDesc = string.Format ("{0},{1},{2},{3},{4},{5},{6}", 
				GetTypeStr,  
				GetGameCountTypeStr,
				GetMaxFanStr,
				GetAddPiaoStr,
				GetGangKaiStr,
				GetLiangPaiStr,
				GetHuangZhuangStr);
		} else if( this.type == SHU_KAN ) {
			// SHU_KAN uses the DA_ZHONG list with the kan text inserted after piao, giving eight
			// items.
			allDesc = string.Format ("{0},{1},{2},{3},{4},{5},{6},{7}", 
				GetTypeStr, 
				GetGameCountTypeStr,
				GetMaxFanStr,
				GetAddPiaoStr,
				GetAddKanStr,
				GetGangKaiStr,
				GetLiangPaiStr,
				GetHuangZhuangStr);
		} else if( this.type == MAI_MA ) {
			// MAI_MA drops gang kai and liang pai and ends with the lucky mahjong text, giving six
			// items.
			allDesc = string.Format ("{0},{1},{2},{3},{4},{5}", 
				GetTypeStr, 
				GetGameCountTypeStr,
				GetMaxFanStr,
				GetAddPiaoStr,
				GetHuangZhuangStr,
				GetLuckyMahjong);
		}
		// Any other type returns string.Empty.
		return allDesc;
	}


	#endregion
}
