/*
 * Receives a room's settings: a game ID int followed by nine single-byte options, from room type
 * to lucky tile. They arrive in the same order as the nine room setting bytes in
 * Package_GameReplayInfo's reply.
 */
using UnityEngine;
using ProtoBuf;

public class Package_UpdateGameRoomInfo : Package_Base
{
    private const short opcode = 25;

    public struct Receive
    {
        public int gameId;
        public byte type;
        public byte gameCountType;
        public byte maxFan;
        public byte gangKai;
        public byte liangPai;
        public byte huangZhuang;
        public byte addKan;
        public byte addPiao;
        public byte luckyMahjong;
    }

    public Receive receive;

    public override int Opcode()
    {
        return opcode;
    }

    public override void ReceivePackage(ByteBuffer buffer)
    {
        receive.gameId = buffer.ReadInt();
        receive.type = buffer.ReadByte();
        receive.gameCountType = buffer.ReadByte();
        receive.maxFan = buffer.ReadByte();
        receive.gangKai = buffer.ReadByte();
        receive.liangPai = buffer.ReadByte();
        receive.huangZhuang = buffer.ReadByte();
        receive.addKan = buffer.ReadByte();
        receive.addPiao = buffer.ReadByte();
        receive.luckyMahjong = buffer.ReadByte();
    }
}
