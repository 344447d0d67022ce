/*
 * Reads a notice holding a single player id into receive.playerId. The class defines no request
 * body, so SendPackage falls back to the base class.
 */
using UnityEngine;

/// <summary>
/// 再来一局
/// </summary>
public class Package_GameRestart : Package_Base {

	private const short opcode = 0x16;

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
        receive.playerId = buffer.ReadInt();
    }
    #endregion
    #region struct
    

    public struct Receive
    {
        public int playerId;
    }
	#endregion
}
