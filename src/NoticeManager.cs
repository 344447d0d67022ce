/*
 * Holds a list of notice messages, reloaded from a ';'-separated string, and returns one at
 * random. Instance stays null until the constructor has been called once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NoticeManager
{
		private static NoticeManager self = null;
		private List<string> constMsgs;
		public NoticeManager(){
				self = this;
				constMsgs = new List<string>();
		}
		public static NoticeManager Instance{
				get{return self;}
		}

		public void reloadConstMsg(string val){
				constMsgs.Clear();
				string[] datas = val.Split(';');
				// Empty segments are kept, so "a;;b" stores three entries, one of them empty.
				if(datas != null)
						constMsgs.AddRange(datas);
		}
		// 返回一个常规的公告信息
		public string GetConstMsg(){
				string str = string.Empty;
				if(constMsgs.Count>0){
						// Picks uniformly from all stored messages. With no messages it returns an
						// empty string.
						str = constMsgs[UnityEngine.Random.Range(0,constMsgs.Count)];	
				}
				return str;
		}
			
}
