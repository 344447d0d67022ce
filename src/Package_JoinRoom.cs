/*
 * Sends a room id to join and reads back a status byte and a room id.
 */
using UnityEngine;

/// <summary>
/// 加入房间请求
/// </summary>
public class Package_JoinRoom : Package_Base {

	private const short opcode = 0x7;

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
        ByteBuffer buffer = ByteBuffer.Allocate(4);
        buffer.WriteShort(opcode);
        // The request body is only the room id, written after the opcode.
        buffer.WriteInt(send.roomId);

        return buffer;
    }

    public override void ReceivePackage(ByteBuffer buffer)
    {
        receive.state = buffer.ReadByte();
        // roomId is read whatever the state is. This differs from Package_CreateRoom, where roomId
        // follows only when state is not 1.
        receive.roomId = buffer.ReadInt();
    }
    #endregion

    #region struct
    public struct Send
    {
        public int roomId;
    }

    public struct Receive
	{
		public byte state;
        public int roomId;
    }
	#endregion
}
