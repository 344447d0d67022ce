/*
 * Sends a bare request made of only its opcode and reads back a single status byte into receive.
 */
using UnityEngine;

/// <summary>
/// 再来一局
/// </summary>
public class Package_AskRestartGame : Package_Base {

	private const short opcode = 0x15;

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
        // The reply carries only this byte, so nothing else is read from buffer.
        receive.state = buffer.ReadByte();
    }

    public override ByteBuffer SendPackage()
    {
        ByteBuffer buffer = ByteBuffer.Allocate(2);
        buffer.WriteShort(opcode);

        return buffer;
    }
    #endregion
    #region struct

    public struct Receive
    {
        public byte state;
    }
	#endregion
}
