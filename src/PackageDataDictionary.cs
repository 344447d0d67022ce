/*
 * Process-wide string-keyed object store, created on first access, for passing data between parts
 * of the app. EnterRoomAgain is one key name offered to callers.
 */
using UnityEngine;
using System.Collections.Generic;

public class PackageDataDictionary
{
		public const string EnterRoomAgain = "EnterRoomAgain";

		private static PackageDataDictionary self = null;
		private Dictionary<string, object> dictionaryDatas;
		public PackageDataDictionary(){
				dictionaryDatas = new Dictionary<string, object> ();
		}
		public static PackageDataDictionary Instance{
				get{
						if(self == null)
								self = new PackageDataDictionary();
						return self;
				}
		}
		
		/// <summary>
		/// Overwrites an existing key instead of throwing.
		/// </summary>
		public void SetDic(string key,object val){
				if(dictionaryDatas.ContainsKey(key)){
						dictionaryDatas[key] = val;
				}else{
						dictionaryDatas.Add(key,val);
				}
		}
		
		public object GetDic(string key){
				object val = null;
				// TryGetValue leaves val null on a miss, so an absent key and a stored null look
				// the same.
				dictionaryDatas.TryGetValue (key,out val);
				return val;
		}
		
		public void DelDic(string key){		
				dictionaryDatas.Remove(key);
		}
		
		public object GetAndDelDic(string key){		
				// Taking a missing key returns null, and the removal does nothing.
				object val = GetDic(key);
				DelDic(key);
				return val;
		}

}
