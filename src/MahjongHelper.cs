/*
 * Shared helper for a mahjong client. A lazily created instance holds lookup tables built once in
 * the constructor: tile sprite names, action-word sprite names, quick-chat lines, win-type names
 * and end-screen labels. It also holds a general key/value store that any caller can set, read or
 * take. Its static methods convert between MahjongData objects, their integer DataVal codes and
 * bytes, count or remove tiles in hand lists, and build display strings and fan multipliers from
 * settlement codes. Sprite lookups depend on the numeric values of the StateType and BearingType
 * enums, so reordering those enums changes which sprite is returned.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Combines a lazily created instance, which holds the lookup tables and key/value store, with
/// static tile-list utilities.
/// </summary>
public class MahjongHelper
{
		//------------------------------------ 寄存器回调全局定义 start --------------------------------
		public const string ASK_RAND_ID = "ask_rand_id";
		public const string PLAYER_MAHJONG_AN_GANGS = "player_mahjong_an_gangs";
		public const string PLAYER_MAHJONG_GANG = "player_mahjong_gang";
		public const string PLAYER_MAHJONG_LIANG = "player_mahjong_liang";
		public const string PLAYER_SELECT_PIAO = "player_select_piao";
		public const string GAME_END_RESULT = "game_end_result";
		public const string GAME_OVER_MARK_ID = "game_over_mark_id";
		public const string GAME_BEGIN_BREAK_ROOM = "game_begin_break_room";
		public const string GAME_WAIT_PLAYER_ACTION = "game_wait_player_action";
		public const string PLAYER_SELECT_MAHJONG_GANG = "player_select_mahjong_gang";
		public const string REPLAY_GAME_COUNT_IDX = "replay_game_count_idx";
		//------------------------------------ 寄存器回调全局定义 end --------------------------------



		//------------------------------------ 自定义数据类型 start --------------------------------
		// 麻将方向类型
		public enum BearingType
		{
				/// <summary>
				/// The numeric values matter: SpriteName adds the bearing to ten times the state.
				/// NONE is 0, FRONT 1, LEFT 2, RIGHT 3 and OPPOSITE 4.
				/// </summary>
				NONE,
				FRONT, //前 -->自家
				LEFT, // 左 -->右边
				RIGHT,// 右 -->左边
				OPPOSITE,// 对面
		}
			
		// 麻将牌显示的状态
		public enum StateType
		{
				/// <summary>
				/// SpriteName multiplies this value by ten, so DOWN_UNKNOW gives 0, STAND_UNKNOW
				/// 10, DONW 20 and STAND 30.
				/// </summary>
				DOWN_UNKNOW,// 未知 - 倒扣
				STAND_UNKNOW, // 未知 - 站立
				DONW, // 打下 
				STAND, // 站立
		}

		// 麻将牌打出操作类型
		public enum MahjongActionType
		{
				PASS,
				CHI,
				PENG,
				GANG,
				HU,
				/// <summary>
				/// LIANG has no mapping in MahjongActionTypeToPlayerActionType, so converting it
				/// yields -1.
				/// </summary>
				LIANG,
		}
		// 玩家自己需要做的操作
		public enum PlayerActionType
		{
				PASS,
				OUT,
				CHI,
				PENG,
				/// <summary>
				/// Both MING_GAMG and AN_GANG map to the same "gang" action sprite, but each has
				/// its own audio name.
				/// </summary>
				MING_GAMG,
				AN_GANG,
				HU,
				LIANG, // 晾牌
				/// <summary>
				/// GET is given its own value so that it does not follow on from the earlier
				/// members.
				/// </summary>
				GET = 99, // 嗯，代码里面用的
		}

		// 吃，碰，杠
		public enum PutType
		{
				/// <summary>
				/// NONE is -1, so CHI starts at 0.
				/// </summary>
				NONE = -1,
				CHI,
				PENG,
				MING_GANG,
				AN_GANG,
				BA_GANG,
		}
		//------------------------------------ 自定义数据类型 end --------------------------------

		//------------------------------------ 全局数据 Start --------------------------------
		public const int MAHJONG_COUNT = 13; // 默认牌数量
		/// <summary>
		/// MAHJONG_COUNT also sets the length of MahjongNoneVals, which is filled with one zero per
		/// tile.
		/// </summary>
		public const int MAHJONG_AMOUNT = 84; // 全部牌数量
		//------------------------------------ 全局数据 End --------------------------------



		//------------------------------------本类单例和数据 start --------------------------------
		private static MahjongHelper self = null;
		/// <summary>
		/// Keyed by state*10+bearing, for example 22 for DONW with LEFT.
		/// </summary>
		private Dictionary<int ,string> spriteKeys; // 自定义麻将精灵图片的key
		private Dictionary<int ,string> spriteLanguageKeys; // 自定义语言精灵图片的key
		private Dictionary<int ,string> huTypeLanguages; // 胡牌类型语言
		private Dictionary<int ,string> gameEndResultLanguages; // 游戏结束界面语言
		private List<string> quickChats;
		/// <summary>
		/// Untyped store behind the *GameDict methods. Keys may be any object, but a null key
		/// throws.
		/// </summary>
		private Hashtable gameDictionary;
		/// <summary>
		/// A list of MAHJONG_COUNT zeros. The property returns this same list instance, so a change
		/// made by any caller is seen by every other caller.
		/// </summary>
		private List<int> mahjongNoneVals;
		private List<string> piaoLanguages;
		/// <summary>
		/// All tables are built here, so every lookup method can assume its dictionary or list is
		/// non-null.
		/// </summary>
		public MahjongHelper(){
				InitSpriteKeys();
				InitSpriteLanguageKeys();
				InitQuickChats();
				InitHuTypeLanguages();
				InitGameEndResultLanguages();
	 
				gameDictionary = new Hashtable();
				mahjongNoneVals = new List<int>();
				piaoLanguages = new List<string>{"一","二","三"};
				for(int i=0;i<MAHJONG_COUNT;i++){
						mahjongNoneVals.Add(0);
				}
		}
		public static MahjongHelper Instance{
				get{
						// The instance is built on first access and reused after that.
						if(self == null)
								self = new MahjongHelper();
						return self;
				}
		}
		public List<int> MahjongNoneVals{
				get {return mahjongNoneVals;}
		}
		public List<string> QuickChats{
				get {return quickChats;}
		}
		public List<string> PiaoLanguages{
				get {return piaoLanguages;}
		}
		/*
		 * 通过方位和状态返回图片精灵名
		 * 
		 */
		public Sprite SpriteName(StateType stateType,BearingType bearingType,string resourceName = ""){
				Sprite s = null;
				// Example: STAND(3) with FRONT(1) gives 31, which maps to "front_". STAND with
				// LEFT gives 32, which is not a key, so the method returns null.
				int val = ((int)stateType) * 10 + ((int)bearingType);
				if(spriteKeys.ContainsKey(val)){
						// resourceName is appended to the base key, so "down_" plus a tile suffix
						// names a face-up tile. The default empty value leaves the base key alone,
						// as for back sprites.
						string spName =  spriteKeys[val]+resourceName;
						string refName = "RefMahjong";
						// Every spriteKeys entry has a bearing from 1 to 4, so whenever this
						// switch is reached it adds one suffix, for example "RefMahjongLeft".
						switch(bearingType){
								case BearingType.FRONT:
										refName += "Front";
										break;
								case BearingType.LEFT:
										refName += "Left";
										break;
								case BearingType.OPPOSITE:
										refName += "Opposite";
										break;
								case BearingType.RIGHT:
										refName += "Right";
										break;
						}

						// The method returns null if the sprite set is missing, is not a
						// RefMahjongSprite, or has no sprite with this name.
						RefMahjongSprite refMahjongSprite = RefManager.Instance.GetRefSprite(refName) as RefMahjongSprite;
						if(refMahjongSprite != null){
								s = refMahjongSprite.GetSprite(spName);	
						}
				}
		
				return s;
		}
		/*
		 * 语言精灵名字
		 */
		public Sprite LanguageSpriteName(int type){
				Sprite s = null;
				
				// type is a PlayerActionType value. LIANG, OUT and GET have no entry, so they
				// return null.
				if(spriteLanguageKeys.ContainsKey(type)){
						// Example: PENG gives "game_room_peng_vfx".
						string spName =  "game_room_"+spriteLanguageKeys[type]+"_vfx";
						string refName = "RefMahjongLanguageVFX";

						RefMahjongSprite refMahjongSprite = RefManager.Instance.GetRefSprite(refName) as RefMahjongSprite;
						if(refMahjongSprite != null){
								s = refMahjongSprite.GetSprite(spName);	
						}
				}
				
				return s;
		}
		/*
		 * 语言精灵名字
		 */
		public Sprite LanguageSpriteName(string val){
				Sprite s = null;
				
				// Unlike the int overload, this one skips the table and builds the name straight
				// from val.
				string spName =  "game_room_"+val+"_vfx";
				string refName = "RefMahjongLanguageVFX";
				
				RefMahjongSprite refMahjongSprite = RefManager.Instance.GetRefSprite(refName) as RefMahjongSprite;
				if(refMahjongSprite != null){
						s = refMahjongSprite.GetSprite(spName);	
				}

				return s;
		}


		// 判断key是否可用
		public bool GameDictContainsKey(object key){
				// Use this to tell an absent key from a key stored with a null value, because
				// GetGameDict returns null in both cases.
				return gameDictionary.ContainsKey(key);
		}
		
		public void SetGameDict(object key,object val){
				// Adds the key or overwrites it, so repeated calls never throw for a duplicate
				// key.
				if(gameDictionary.ContainsKey(key))
						gameDictionary[key] = val;
				else
						gameDictionary.Add(key,val);
		}

		public object GetGameDict(object key){
				object val = null;
				if(gameDictionary.ContainsKey(key))
						val = gameDictionary[key];
				return val;
		}
		
		public void DelGameDict(object key){
				// Removing a key that is absent does nothing.
				gameDictionary.Remove(key);
		}
		
		/// <summary>
		/// Reads and removes in one call. A missing key returns null and leaves the store
		/// unchanged.
		/// </summary>
		public object GetAndDelGameDict(object key){
				object val =  null;
				if(gameDictionary.ContainsKey(key)) {
						val = gameDictionary[key];
						DelGameDict(key);
				}
				return val;
		}

		public string GetQuickChat(int idx){
				string chat = string.Empty;
				// Returns an empty string for an out-of-range index, for example 8 or -1 with the
				// eight built-in lines.
				if(idx>=0 && idx<quickChats.Count)
						chat = quickChats[idx];
				return chat;
		}

		public string GetHuTypeLanguage(int val){
				string language = string.Empty;
				if(huTypeLanguages.ContainsKey(val))
						language = huTypeLanguages[val];
				return language;
		}

		// 获取胡牌结算界面的语言
		public string GetGameEndResultLanguage(int val){
				string language = string.Empty;
				if(gameEndResultLanguages.ContainsKey(val))
						language = gameEndResultLanguages[val];
				return language;
		}


		// -----------------------------------
		private void InitSpriteKeys(){
				spriteKeys = new Dictionary<int, string> ();
				// Keys 1 to 4 are face-down backs (state 0). Keys 12 to 14 are standing backs seen
				// from other seats. Keys 21 to 24 and 31 are face prefixes, which SpriteName
				// completes with resourceName.
				spriteKeys.Add (1, "vertical_back");
				spriteKeys.Add (2, "horizontal_back");
				spriteKeys.Add (3, "horizontal_back");
				spriteKeys.Add (4, "vertical_back");
				spriteKeys.Add (12, "left_back");
				spriteKeys.Add (13, "right_back");
				spriteKeys.Add (14, "opposite_back");
				spriteKeys.Add (21, "down_");
				spriteKeys.Add (22, "left_down_");
				spriteKeys.Add (23, "right_down_");
				spriteKeys.Add (24, "opposite_down_");
				spriteKeys.Add (31, "front_");
	
		}
		private void InitSpriteLanguageKeys(){
				spriteLanguageKeys = new Dictionary<int, string> ();
				spriteLanguageKeys.Add ((int)PlayerActionType.PASS,"pass");
				spriteLanguageKeys.Add ((int)PlayerActionType.CHI,"chi");
				spriteLanguageKeys.Add ((int)PlayerActionType.PENG,"peng");
				spriteLanguageKeys.Add ((int)PlayerActionType.MING_GAMG,"gang");
				spriteLanguageKeys.Add ((int)PlayerActionType.AN_GANG,"gang");
				spriteLanguageKeys.Add ((int)PlayerActionType.HU,"hu");
		}
		private void InitQuickChats(){
				quickChats = new List<string> ();
				quickChats.Add ("大家好，很高兴见到各位!");
				quickChats.Add ("快点啊，等到花都谢了!");
				quickChats.Add ("不要走，决战到天亮!");
				quickChats.Add ("你是帅哥，还是美女啊?");
				quickChats.Add ("快放炮啊，我都等得不耐烦了!");
				quickChats.Add ("真不好意思，又胡了!");
				quickChats.Add ("哎呀，打错了!");
				quickChats.Add ("不要吵了，专心玩游戏!");
		}

		// 胡牌类型语言
		private void InitHuTypeLanguages(){
				huTypeLanguages = new Dictionary<int, string>();
				// The codes are not continuous, so a missing code gives an empty string from
				// GetHuTypeLanguage.
				huTypeLanguages.Add(1,"屁胡");
				huTypeLanguages.Add(2,"豪华七对");
				huTypeLanguages.Add(3,"双豪华七对");
				huTypeLanguages.Add(4,"碰碰胡");
				huTypeLanguages.Add(5,"卡五星");
				huTypeLanguages.Add(11,"明四归");
				huTypeLanguages.Add(12,"暗四归");
				huTypeLanguages.Add(16,"卡五星明四归");
				huTypeLanguages.Add(17,"卡五星暗四归");
				huTypeLanguages.Add(21,"全求人");
				huTypeLanguages.Add(31,"七对");
				huTypeLanguages.Add(41,"小三元");
				huTypeLanguages.Add(42,"大三元");
				huTypeLanguages.Add(45,"小三元碰碰胡");
				huTypeLanguages.Add(46,"大三元碰碰胡");
				huTypeLanguages.Add(50,"清一色");
				huTypeLanguages.Add(51,"带归清一色");
				huTypeLanguages.Add(54,"清一色碰碰胡");
				huTypeLanguages.Add(55,"清一色卡五星");
				huTypeLanguages.Add(61,"清一色明四归");
				huTypeLanguages.Add(62,"清一色暗四归");
				huTypeLanguages.Add(66,"清一色卡五星明四归");
				huTypeLanguages.Add(67,"清一色卡五星暗四归");
				huTypeLanguages.Add(71,"清一色全球人");
				huTypeLanguages.Add(81,"清一色七对");
		}
		// 游戏结束界面语言
		private void InitGameEndResultLanguages()
		{
				gameEndResultLanguages = new Dictionary<int, string>();
				gameEndResultLanguages.Add(1,"自摸次数：");
				gameEndResultLanguages.Add(2,"胡牌次数：");
				gameEndResultLanguages.Add(3,"点炮次数：");
				gameEndResultLanguages.Add(4,"暗杠次数：");
				gameEndResultLanguages.Add(5,"明杠次数：");
		}
		// -----------------------------------
		//------------------------------------本类单例和数据 end --------------------------------



		//通用服务器交互麻将数据转换服务
		// mds ---> 麻将原型数据组
		// pds ---> 麻将打出数据组
		//----------------------------------------------麻将服务数据转换---------------------------------- start
		public static List<byte> MahjongDataArrayToByteArray(List<MahjongData> mds){
				// A null list gives an empty byte list instead of throwing.
				List<byte> datas = new List<byte> ();
				if(mds != null){
						for(int i=0;i<mds.Count;i++){
								datas.Add(MahjongDataToByte(mds[i]));
						}
				}
				return datas;
		}
		public static byte MahjongDataToByte(MahjongData md){
				// Narrows the integer DataVal to a byte for the send buffer.
				return (byte)md.DataVal;
		}
		/// <summary>
		/// Keeps the order and any duplicates. Each value is looked up in MahjongDB, and vals must
		/// not be null.
		/// </summary>
		public static List<MahjongData> MahjongDataValArrayToMahjongDataArray(List<int> vals){
				List<MahjongData> datas = new List<MahjongData>();
				for(int  i=0;i<vals.Count;i++){
						datas.Add(MahjongDB.Instance.Get(vals[i]));		
				}
				return datas;
		}
		public static List<int> MahjongDataArrayToMahjongDataValArray(List<MahjongData> vals){
				List<int> datas = new List<int>();
				for(int  i=0;i<vals.Count;i++){
						datas.Add(vals[i].DataVal);		
				}
				return datas;
		}

		// 克隆麻将基础控件
		public static MahjongItemController IntantiateMahjongItem(Transform zone){
				// Loads "prefabs/mahjong/MahjongItem". worldPositionStays is false, so the
				// prefab's local layout is kept under the zone.
				GameObject mahjongItemObject = ResourceManager.Instantiate("prefabs/mahjong","MahjongItem");
				if(zone != null)
						mahjongItemObject.transform.SetParent(zone,false);
				return mahjongItemObject.GetComponent<MahjongItemController>();
		}
		//----------------------------------------------麻将服务数据转换---------------------------------- end




		// --------------------- 麻将核心服务 ------------------
		public static int MahjongActionTypeToPlayerActionType(MahjongActionType type){
				// Any type without a case, such as LIANG, keeps the default of -1.
				int action = -1;
				switch(type){
					case MahjongHelper.MahjongActionType.CHI:
							action = (int)PlayerActionType.CHI;
							break;
					case MahjongHelper.MahjongActionType.PENG:
							action = (int)PlayerActionType.PENG;
							break;
					case MahjongHelper.MahjongActionType.HU:
							action = (int)PlayerActionType.HU;
							break;
					case MahjongHelper.MahjongActionType.PASS:
							action = (int)PlayerActionType.PASS;
							break;
					case MahjongHelper.MahjongActionType.GANG:
							action = (int)PlayerActionType.MING_GAMG;
							break;
				}
				return action;
		}

		// 获取索引
		public static List<int> GetMahjongIdxsByDataVal(List<MahjongData> mds,int dataVal){
				// Returns the positions of all matches in ascending order, or an empty list if
				// there are none.
				List<int> idxs = new List<int>();
				for(int i=0;i<mds.Count;i++){
						if(mds[i].DataVal == dataVal){
								idxs.Add(i);
						}
				}
				return idxs;
		}
		// 通过动作类型获取音乐名称
		public static string GetMahjongActionAudioName(int type){
				string audio = string.Empty;
				// The names for PENG, MING_GAMG and HU end in a random digit from 0 to 2, because
				// the integer Range excludes its upper bound. PASS, OUT and GET return an empty
				// string.
				switch ((PlayerActionType)type) {
				case PlayerActionType.CHI:
						audio = "chi";
						break;
				case PlayerActionType.PENG:
						audio = "peng"+UnityEngine.Random.Range(0,3);
						break;
				case PlayerActionType.MING_GAMG:
						audio = "gang"+UnityEngine.Random.Range(0,3);
						break;
				case PlayerActionType.AN_GANG:
						audio = "an_gang";
						break;
				case PlayerActionType.HU:
						audio = "hu"+UnityEngine.Random.Range(0,3);
						break;
				case PlayerActionType.LIANG:
						audio = "liang";
						break;
				}
				return audio;
		}

		// 将打出组转换为数据组
		public static List<MahjongData> MahjongPutDataToMahjongData(List<MahjongPutData> putDatas){
				// 把吃碰杠打牌数据集转换成麻将数据集
				List<MahjongData> data = new List<MahjongData>();
				// Flattens the groups in order, so three PENG groups of three tiles give nine
				// entries.
				for(int i=0; i<putDatas.Count;i++){
						data.AddRange(putDatas[i].ToMahjongData());
				}
				return data;
		}
		// 将打出组转换为原型组
		public static List<int> MahjongPutDataToMahjongDataVal(List<MahjongPutData> putDatas){
				// 把吃碰杠打牌数据集转换成麻将数据集
				List<int> data = new List<int>();
				for(int i=0; i<putDatas.Count;i++){
						data.AddRange(MahjongHelper.MahjongDataArrayToMahjongDataValArray(putDatas[i].ToMahjongData()));
				}
				return data;
		}
		// 数据转换为胡牌类型语言
		public static string HuDataArrayToHuTypLanguages(Dictionary<int,int> datas,int fan){
				string language = string.Empty;
				// Only the keys are used and the counts are ignored. Names are joined with no
				// separator, and an unknown key adds nothing.
				List<int> types = new List<int>(datas.Keys);
				if(types.Count > 0){
						for(int i=0;i<types.Count;i++){
								language += Instance.GetHuTypeLanguage(types[i]);
						}
						// Example: keys {4, 50} with fan 8 give "碰碰胡清一色x8". An empty dictionary
						// returns "" with no multiplier.
						language += ("x"+fan.ToString());
				}
				return language;
		}
		// 杠开
		public static string GangKaiToLanguage(int resultType,int gangKaiFan){
				string language = string.Empty;
				// Each result code falls into a block of twelve. A code outside the three blocks
				// checked here gives an empty string.
				if(resultType>=SettleConstants.CATCH_GANG_GUN_1 && resultType<=SettleConstants.CATCH_GANG_GUN_12)
						language = "杠上炮x"+gangKaiFan;
				else if(resultType>=SettleConstants.CATCH_BA_GANG_1 && resultType<=SettleConstants.CATCH_BA_GANG_12)
						language = "抢杠x"+gangKaiFan;
				else if(resultType >= SettleConstants.GANG_FLOWER_1 && resultType <= SettleConstants.GANG_FLOWER_12)
						language = "杠上开花x"+gangKaiFan;;
				
				return language;
		}
		// 相同
		public static bool EqualsMahjongColor(MahjongData l,MahjongData r){
				// Compares suits only, and treats any DataVal of zero or below as non-matching, so
				// the zero placeholders in MahjongNoneVals never match.
				return l.DataVal > 0 && r.DataVal >0 && l.Type == r.Type;
		}

		// 去重并统计个数 --->  返回 原型值---数量
		public static Dictionary<int,int> IndependentCountMahjong (List<MahjongData> data){
				// Example: values [11, 11, 12] give {11:2, 12:1}.
				Dictionary<int,int> dict = new Dictionary<int, int> ();
				for (int i=0; i<data.Count; i++) {
						if(!dict.ContainsKey(data [i].DataVal))
								dict.Add (data [i].DataVal, 1);
						else
								dict[data [i].DataVal]++;
				}
	
				return dict;
		}
		// 去重
		public static List<int> IndependentMahjong2DataVals(List<MahjongData> data){
				Dictionary<int,int> dict = IndependentCountMahjong (data);
				return new List<int> (dict.Keys);
		}
		// 去重
		public static List<MahjongData> IndependentMahjong2Datas(List<MahjongData> data){
				return MahjongDataValArrayToMahjongDataArray(IndependentMahjong2DataVals (data));
		}
		// 去重 - 基于引用数量
		public static List<int> IndependentMahjong2DatasValsByCount (List<MahjongData> data,int count){
				// Keeps the codes that appear at least count times. With a count of 1 or less,
				// every distinct code is kept.
				List<int> independent = new List<int> ();
				Dictionary<int,int> dict = IndependentCountMahjong (data);
				List<int> dataVals = new List<int>(dict.Keys);
				for(int i=0;i<dataVals.Count;i++){
						if(dict[dataVals[i]]>=count)
								independent.Add(dataVals[i]);
				}
				return independent;
		}
		// 去重 - 基于引用数量
		public static List<MahjongData> IndependentMahjong2DatasByCount (List<MahjongData> data,int count){
				return MahjongDataValArrayToMahjongDataArray(IndependentMahjong2DatasValsByCount (data,count));
		}
		// 筛选出大于等于2个的麻将
		public static List<int> IndependentMahjongPairs2DataVals (List<MahjongData> data){
				// The same as IndependentMahjong2DatasValsByCount with a count of 2.
				List<int> independent = new List<int> ();
				Dictionary<int,int> dict = IndependentCountMahjong (data);
				List<int> dataVals = new List<int>(dict.Keys);
				for(int i=0;i<dataVals.Count;i++){
						if(dict[dataVals[i]]>=2)
								independent.Add(dataVals[i]);
				}
				return independent;
		}
		// 筛选出大于等于2个的麻将
		public static List<MahjongData> IndependentMahjongPairs2Datas (List<MahjongData> data){
				return MahjongDataValArrayToMahjongDataArray(IndependentMahjongPairs2DataVals (data));
		}
		// 这里更多时候针对数据
		public static void RemoveMahjongs(List<MahjongData> data,List<MahjongData> vals){
				// Removes the first match in data for each entry of vals, one removal per entry.
				// Example: data [5, 5, 7] with vals [5, 9] leaves [5, 7]. Entries with no match
				// are skipped.
				for(int i=0;i<vals.Count;i++){
						for(int j=0; j<data.Count;j++){
	
								if(data[j].DataVal == vals[i].DataVal){
										// The break is needed after RemoveAt, both to remove only
										// one tile and because indices shift after a removal.
										data.RemoveAt(j);
										break;
								}
						}
				}
		}
		// 这里更多时候针对原型
		public static void RemoveMahjongs(List<MahjongData> data,List<int> vals){
				// Same one-removal-per-value rule as the MahjongData overload, matched on raw
				// codes.
				for(int i=0;i<vals.Count;i++){
						for(int j=0; j<data.Count;j++){
								if(data[j].DataVal == vals[i]){
										data.RemoveAt(j);
										break;
								}
						}
				}
		}
		// 这里更多时候针对原型
		public static void RemoveMahjongs(List<MahjongData> data,int val){
				List<int> vals = new List<int> ();
				vals.Add (val);
				RemoveMahjongs (data, vals);		
		}
		public static int GetGangKaiFan(int type,int resultType){
				// Any type other than 2 gets a flat fan of 2.
				int fan = 2;
				if(type == 2){
						float n = 0;
						int k = 4;
						if(resultType >= SettleConstants.GANG_GUN_1 && resultType <= SettleConstants.GANG_GUN_12){
								// n is the offset within the matching block of twelve codes.
								// Example: GANG_FLOWER_1 + 2 gives n = 2, so the fan is 2^2 * 4 =
								// 16.
								n = resultType - SettleConstants.GANG_GUN_1;
						}else if(resultType>=SettleConstants.CATCH_GANG_GUN_1 && resultType<=SettleConstants.CATCH_GANG_GUN_12){
								n = resultType - SettleConstants.CATCH_GANG_GUN_1;
						}else if(resultType >= SettleConstants.GANG_FLOWER_1 && resultType <= SettleConstants.GANG_FLOWER_12){
								n = resultType - SettleConstants.GANG_FLOWER_1;
						}else if(resultType >= SettleConstants.PASSIVE_GANG_FLOWER_1 && resultType <= SettleConstants.PASSIVE_GANG_FLOWER_12){
								n = resultType - SettleConstants.PASSIVE_GANG_FLOWER_1;
						}else if(resultType >= SettleConstants.BA_GANG_GUN_1 && resultType <= SettleConstants.BA_GANG_GUN_12){
								n = resultType - SettleConstants.BA_GANG_GUN_1;
						}else if(resultType >= SettleConstants.CATCH_BA_GANG_1 && resultType <= SettleConstants.CATCH_BA_GANG_12){
								n = resultType - SettleConstants.CATCH_BA_GANG_1;
						}else{
								// A code outside every block sets k to 0, so the fan becomes 0.
								k = 0;
						}	
						fan = (int)Mathf.Pow(2,n) * k;
							
				}
				return fan;
		}
		//------------------- 在现有数据中删除重复数量的牌 ---------------

		// count = 有几张相同
		public static void RemoveAlikeMahjong(List<MahjongData> data,int dataVal,int count){
				// Removes up to count matching tiles, searching from the front. If the list has
				// fewer matches, it stops at the end of the list.
				int i=0;
				while(i<data.Count){
						if(data[i].DataVal == dataVal){
								data.RemoveAt(i);
								count--;
						}else
							i++;
						if(count == 0)
								break;
				}
		}
		/// <summary>
		/// Removes every tile with this code and returns how many were removed. The index advances
		/// the same way as in RemoveAlikeMahjong.
		/// </summary>
		public static int RemoveAllAlikeMahjong(List<MahjongData> data,int dataVal){
				int count = 0; // 有几张相同
				int i=0;
				while(i<data.Count){
						if(data[i].DataVal == dataVal){
								data.RemoveAt(i);
								count++;
						}else
								i++;
				}
				return count;
		}
}
