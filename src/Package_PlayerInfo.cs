/*
 * Reads a player's profile from one message into receive. The fields are a first-game flag, the
 * player id, three strings (name, nickname, head image url), a sex byte and two ints. The read
 * order is the byte layout, so each field must stay in this sequence.
 */
using UnityEngine;

/// <summary>
/// 更新玩家信息
/// </summary>
public class Package_PlayerInfo : Package_Base {

	private const short opcode = 0x4;

	/// <summary>
	/// 接收到的数据结构体
	/// </summary>
	public Receive receive;

	#region Override
	public override int Opcode()
	{
		return opcode;
	}

	public override void ReceivePackage(ByteBuffer buffer)
	{					
		receive.firstGame = buffer.ReadBool();
		receive.playerId = buffer.ReadInt();
        receive.name = buffer.ReadString();
        receive.nickname = buffer.ReadString();
        receive.headimgurl = buffer.ReadString();
		// sex is read as a single byte and widened into the int field.
		receive.sex = buffer.ReadByte();
        receive.root_power = buffer.ReadInt();
        receive.roomId = buffer.ReadInt();
	}
	#endregion
	#region struct

	public struct Receive
	{
        public bool firstGame;

        public int playerId;

        public string name;

        public string nickname;

        public string headimgurl;

        public int sex;

        public int root_power;

        public int roomId;
    }
	#endregion
}
