using System.Collections.Generic;
using System;

public class MahjongData  {

	public enum MahjongItmeState {
		NONE,
		LIANG,
		KOU
	}

	private int dataVal;
	private int type;
	private int value;
	private string resourceName;
	public int playerIdx;
	private MahjongItmeState state;

	/// <summary>
	/// The tile code splits into decimal digits: 25 gives Type 2 and Value 5.
	/// </summary>
	public MahjongData(int _dataVal, string _resourceName) {
		this.dataVal = _dataVal;
		this.resourceName = _resourceName;
		this.type = dataVal / 10;
		this.value = dataVal % 10;

		this.state = MahjongItmeState.NONE;
	}

	/// <summary>
	/// Gets the data v.
	/// </summary>
	/// <value>The data v.</value>
	public int DataVal {
		get {
			return dataVal;
		}
	}

	/// <summary>
	/// Gets the type.
	/// </summary>
	/// <value>The type.</value>
	public int Type {
		get {
			return type;
		}
	}

	/// <summary>
	/// Gets the value.
	/// </summary>
	/// <value>The value.</value>
	public int Value {
		get {
			return value;
		}
	}

	/// <summary>
	/// Gets the name of the resource.
	/// </summary>
	/// <value>The name of the resource.</value>
	public string ResourceName {
		get {
			return resourceName;
		}
	}

	public MahjongItmeState State {
		get {
			return state;
		}
	}

	/// <summary>
	/// A clone keeps only the code and resource name; state and playerIdx go back to defaults.
	/// </summary>
	public MahjongData clone() {
		return new MahjongData(dataVal, resourceName);
	}

	public void SetState(MahjongItmeState val) {
		this.state = val;
	}

	/// <summary>
	/// Sort the specified l and r.
	/// </summary>
	/// <param name="l">The left value.</param>
	/// <param name="r">The right value.</param>
	public static int Sort(MahjongData l, MahjongData r) {
		int val = 0;
		// check null
		// 如果两个同时为null
		if(l == null && r == null) {
			val = 0;
		} 
		// 如果l为null，r不为null
		else if(l == null && r != null) {
			val = 1;
		} 
		// 如果l不为null，r为null
		else if(l != null && r == null) {
			val = -1;
		}

		// check data null
		// 如果l为null，r为data 0
		else if(l == null && r.DataVal == 0) {
			val = 0;
		} 
		// 如果l为data 0，r为null
		else if(l.DataVal == 0 && r == null) {
			val = 0;
		} 
		// 如果l为data 0，r不为0
		else if(l.DataVal == 0 && r.DataVal > 0) {
			val = 1;
		} 
		// 如果l不为0，r为data 0
		else if(l.DataVal > 0 && r.DataVal == 0) {
			val = -1;
		}

		// sort
		// l > r
		else if(l.DataVal > r.DataVal) {
			val = 1;
		}
		// l < r
		else if(l.DataVal < r.DataVal) {
			val = -1;
		}

		return val;
	}

	/// <summary>
	/// Space-separated tile codes, e.g. "11 12 13"; an empty list gives an empty string.
	/// </summary>
	public static string LogStr(List<MahjongData> data) {
		string str = string.Empty;
		for(int i = 0; i < data.Count; i++) {
			if(i > 0) {
				str += " ";
			}
			str += data[i].DataVal.ToString();
		}
		return str;
	}
}
