/*
 * Parses a list of play-log records. A short count comes first. Each record then holds a string
 * id, four ints, a short-prefixed list of player entries (id, nickname, point) and a string array
 * of replay ids. Records and their players are appended in the order received.
 */
using UnityEngine;
using System.Collections.Generic;

public class Package_GamePlayLog : Package_Base {

	private const short opcode = 0x18;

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
        // The count is a short widened to int, so zero or a negative value gives an empty list.
        int dataCount = buffer.ReadShort();
        // datas is rebuilt on every call, so an earlier parse is replaced rather than extended.
        receive.datas = new List<PlayLogData>();
        for (int i = 0; i < dataCount; i++)
        {
            PlayLogData playLog;
            playLog = new PlayLogData();
            playLog.logId = buffer.ReadString();
            playLog.roomId = buffer.ReadInt();
            playLog.curGameCount = buffer.ReadInt();
            playLog.maxGameCount = buffer.ReadInt();
            playLog.playingTime = buffer.ReadInt();

            int playerCount = buffer.ReadShort();
            playLog.playerDatas = new List<PlayLogPlayerData>();
            for (int j = 0; j < playerCount; j++)
            {
                PlayLogPlayerData playerData;
                playerData = new PlayLogPlayerData();
                playerData.playerId = buffer.ReadInt();
                playerData.playerNickName = buffer.ReadString();
                playerData.point = buffer.ReadInt();

                playLog.playerDatas.Add(playerData);
            }

            // The replay id array is read after all player entries, so it must stay last in the
            // record.
            playLog.replayIds = new List<string>(buffer.ReadStringArray());

            receive.datas.Add(playLog);
        }
    }
    #endregion

    #region struct

    public struct Receive
	{
        public List<PlayLogData> datas;
    }
	#endregion
}
