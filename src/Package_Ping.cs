/*
 * Builds a heartbeat request that is only the opcode with no body. The class reads no reply fields
 * of its own.
 */
using UnityEngine;

/// <summary>
/// 心跳包请求
/// </summary>
public class Package_Ping : Package_Base {

    private const short opcode = 0x6665;

    public override int Opcode()
	{
		return opcode;
	}

    public override ByteBuffer SendPackage()
    {
        ByteBuffer buffer = ByteBuffer.Allocate(2);
        buffer.WriteShort(opcode);
        return buffer;
    }
}
