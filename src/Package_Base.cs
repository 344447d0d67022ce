using UnityEngine;

public class Opcode
{

}

/// <summary>
/// 封包基类
/// </summary>
public class Package_Base
{
    /// <summary>
    /// 二进制数组（默认保存来自服务器的返回信息）
    /// </summary>
    public ByteBuffer byteBuffer;



    /// <summary>
    /// 返回参数的操作码
    /// </summary>
    public virtual int Opcode()
    {
        // Subclasses override this with their own code, and their SendPackage writes that code as
        // the leading short.
        return 0;
    }

    /// <summary>
    /// 将参数信息转成ByteBuffer再给NetWork
    /// </summary>
    public ByteBuffer SendMsg()
    {
        return SendPackage();
    }

    /// <summary>
    /// 将来自服务器返回的数据，以字节的形式返回到该类的byteBuffer中（供给合适的保存方式）
    /// </summary>
    /// <param name="buffer"></param>
    public void RecvMsg(ByteBuffer buffer)
    {
        ReceivePackage(buffer);
    }

    /// <summary>
    /// 序列化数据并发送给服务器
    /// </summary>
    public virtual ByteBuffer SendPackage()
    {
        // Without an override this hands back whatever byteBuffer holds, which is null until the
        // base ReceivePackage has stored a buffer.
        return byteBuffer;
    }

    /// <summary>
    /// 序列化来自服务器的数据并保存起来
    /// </summary>
    public virtual void ReceivePackage(ByteBuffer buffer)
    {
        // The overrides shown parse fields and do not call base, so byteBuffer is set only here.
        byteBuffer = buffer;
    }
}
