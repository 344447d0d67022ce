/*
 * Builds a create-room request from the rule settings held in send.game, and reads back a status
 * byte plus, in some cases, a room id. A GameId_2 is built from a Hashtable of option values and
 * stored in send.game. SendPackage then writes it in a fixed order: the opcode, the gameId int,
 * then nine option bytes.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 创建房间请求
/// </summary>
public class Package_CreateRoom : Package_Base
{

	private const short opcode = 0x6;

    public class GameIdBase
    {
        public int gameId;
    }

    public class GameId_2 : GameIdBase
    {
        public byte type;

        public byte gameCountType;

        public byte maxFan;

        public byte kaiGangFan;

        public byte liangPai;

        public byte huangZhuang;

        public byte addKan;

        public byte addPiao;

        public byte luckyZimo;

        /// <summary>
        /// Each Hashtable entry must exist and hold a boxed int. Unboxing a missing key (null) or a
        /// value of another type throws. The (byte) cast keeps only the low 8 bits, so 300 becomes
        /// 44.
        /// </summary>
        public GameId_2(Hashtable datas)
        {
            this.gameId = (int)datas["gameId"];
            this.type = (byte)(int)datas["type"];
            this.gameCountType = (byte)(int)datas["gameCountType"];
            this.maxFan = (byte)(int)datas["maxFan"];
            this.kaiGangFan = (byte)(int)datas["kaiGangFan"];
            this.liangPai = (byte)(int)datas["liangPai"];
            this.huangZhuang = (byte)(int)datas["huangZhuang"];
            this.addKan = (byte)(int)datas["addKan"];
            this.addPiao = (byte)(int)datas["addPiao"];
            this.luckyZimo = (byte)(int)datas["luckyZimo"];
        }
    }

    /// <summary>
    /// 发送的数据结构体
    /// </summary>
    public Send send;

    /// <summary>
    /// 接收到的数据结构体
    /// </summary>
    public Receive receive;

    #region Override

    public override int Opcode()

	{
		return opcode;
	}

    public override ByteBuffer SendPackage()
    {
        // The cast throws InvalidCastException if send.game holds a plain GameIdBase. A null game
        // passes the cast but throws NullReferenceException at the first field read below.
        GameId_2 game_2 = (GameId_2)send.game;

        ByteBuffer buffer = ByteBuffer.Allocate(4);
        buffer.WriteShort(opcode);

        // The write order here is the byte layout, so swapping two writes changes which value
        // lands in which position.
        buffer.WriteInt(game_2.gameId);
        buffer.WriteByte(game_2.type);
        buffer.WriteByte(game_2.gameCountType);
        buffer.WriteByte(game_2.maxFan);
        buffer.WriteByte(game_2.kaiGangFan);
        buffer.WriteByte(game_2.liangPai);
        buffer.WriteByte(game_2.huangZhuang);
        buffer.WriteByte(game_2.addKan);
        buffer.WriteByte(game_2.addPiao);
        buffer.WriteByte(game_2.luckyZimo);

        return buffer;
    }

	public override void ReceivePackage(ByteBuffer buffer)
	{
		receive.state = buffer.ReadByte();

        // The room id follows only when state is not 1. Otherwise roomId keeps whatever value it
        // held before.
        if (receive.state != 1)
        {
            receive.roomId = buffer.ReadInt();
        }
    }
	#endregion
	#region struct
	public struct Send
	{
        public GameIdBase game;
    }

	public struct Receive
	{
		public byte state;

        public int roomId;
    }
	#endregion
}
