/*
 * Builds a login request from an account, a password and a platform value, and reads back a single
 * status byte.
 */
using UnityEngine;

/// <summary>
/// 登陆请求
/// </summary>
public class Package_Login : Package_Base {

	private const short opcode = 0x2;

	public Send send;

	public Receive receive;

	#region Override
	public override int Opcode()
	{
		return opcode;
	}

	public override ByteBuffer SendPackage()
	{
		// The account and password must be non-null, because reading Length on a null string
		// throws NullReferenceException.
		ByteBuffer buffer = ByteBuffer.Allocate(send.account.Length + send.password.Length + 10);
		buffer.WriteShort(opcode);
		buffer.WriteString(send.account);
		buffer.WriteString(send.password);
        buffer.WriteShort(send.platform_value);


        // Only platform value 1 appends head image url, sex and nickname. For any other value
        // those fields are not written, so the two layouts differ only by platform_value.
        if (send.platform_value == 1)
        {
            buffer.WriteString(send.headimgurl);
            buffer.WriteByte(send.sex);
            buffer.WriteString(send.nickname);
        }
        return buffer;
	}

	public override void ReceivePackage(ByteBuffer buffer)
	{
		receive.state = buffer.ReadByte();
	}
	#endregion
	#region struct
	public struct Send
	{
		public string account;

		public string password;

		public short platform_value;

        public string headimgurl;

        public byte sex;

        public string nickname;
    }

	public struct Receive
	{
		public byte state;				
	}
	#endregion
}
