/*
 * Reads a game-over notice carrying the gameId, roomId and a markId string, in that order. The
 * class builds no request of its own.
 */
using UnityEngine;

/// <summary>
/// 游戏结束
/// </summary>
public class Package_GameOver : Package_Base {

	private const short opcode = 0xf;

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
        // The two ints must be read in this order; swapping them would swap gameId and roomId.
        receive.gameId = buffer.ReadInt();
        receive.roomId = buffer.ReadInt();
        receive.markId = buffer.ReadString();
    }
    #endregion

    #region struct
    

    public struct Receive
	{
        public int gameId;
        public int roomId;
        public string markId;
    }
	#endregion
}
