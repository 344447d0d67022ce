/*
 * Parses a reply holding one int into receive.version. The class defines no request body of its
 * own, so SendPackage falls back to the base class and returns its byteBuffer field.
 */
using UnityEngine;

/// <summary>
/// 检查版本监听
/// </summary>
public class Package_CheckVersion : Package_Base
{

	private const short opcode = 2;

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
		receive.version = buffer.ReadInt();
	}
	#endregion
	#region struct

	public struct Receive
	{
		public int version;
	}
	#endregion
}
