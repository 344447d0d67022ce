using System.Collections.Generic;
using Xunit;

public class WireFormatTests
{
    [Fact]
    public void LoginMessageCarriesItsFieldsInOrder()
    {
        Package_Login package = new Package_Login();
        package.send.account = "wx001";
        package.send.password = "pw";
        package.send.platform_value = 1;
        package.send.headimgurl = "http://img/1.png";
        package.send.sex = 1;
        package.send.nickname = "张三";

        ByteBuffer buffer = package.SendPackage();

        Assert.Equal(2, buffer.ReadShort());
        Assert.Equal("wx001", buffer.ReadString());
        Assert.Equal("pw", buffer.ReadString());
        Assert.Equal(1, buffer.ReadShort());
        Assert.Equal("http://img/1.png", buffer.ReadString());
        Assert.Equal(1, buffer.ReadByte());
        Assert.Equal("张三", buffer.ReadString());
        Assert.Equal(0, buffer.ReadableBytes());
    }

    [Fact]
    public void RoomPlayerInfoIsParsedFromItsBody()
    {
        ByteBuffer body = ByteBuffer.Allocate(8);
        body.WriteShort(2);
        foreach (int id in new[] { 1001, 1002 })
        {
            body.WriteInt(id);
            body.WriteString("name" + id);
            body.WriteString("玩家" + id);
            body.WriteString("");
            body.WriteByte(1);
            body.WriteInt(3);
            body.WriteInt(4);
            body.WriteString("10.0.0." + (id - 1000));
            body.WriteBool(id == 1002);
            body.WriteInt(-20);
        }

        Package_UpdateRoomPlayerInfo package = new Package_UpdateRoomPlayerInfo();
        package.ReceivePackage(body);

        List<PlayerRoomInfo> players = package.receive.playerInfos;
        Assert.Equal(2, players.Count);
        Assert.Equal(1002, players[1].PlayID);
        Assert.Equal("玩家1002", players[1].NickName);
        Assert.Equal(-20, players[1].point);
        Assert.Equal("10.0.0.2", players[1].PlayerIP);
        Assert.True(players[1].IsReady);
        Assert.Equal(0, body.ReadableBytes());
    }
}
