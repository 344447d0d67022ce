using UnityEngine;
using System.Collections.Generic;

public class LogSystem
{
    private const string OTHER_NAME = "other";

    public bool isWriteLog;
    protected List<string> writeArray; //写的日志 


    protected string fileName;

    public LogSystem()
    {
        isWriteLog = false;
        writeArray = new List<string>();
    }

    #region path

    protected string FileDirectory
    {
        get
        {
#if UNITY_EDITOR
            return Application.dataPath + "/../PlayerActionLog";
#elif UNITY_ANDROID
			return Application.persistentDataPath + "/PlayerActionLog";
#elif UNITY_IOS
			return Application.persistentDataPath + "/PlayerActionLog";
#else
			return Application.persistentDataPath + "/PlayerActionLog";
#endif
        }
    }

    protected string FilePath
    {
        get
        {
            return StringHelper.CheckFilePath(FileDirectory, fileName);
        }
    }
    #endregion

    public void Update()
    {
        for (int i = 0; i < writeArray.Count; i++)
        {
            WriteLineFile(writeArray[i]);
        }
        writeArray.Clear();
    }
    #region io

    protected string ReadFile(string filePath)
    {
        return StringHelper.loadText(filePath);
    }
    protected void WriteFile(string text)
    {
        StringHelper.writeText(text, FilePath);
    }
    protected void WriteLineFile(string text)
    {
        StringHelper.writeAppendLineText(text, FilePath);
    }
    //注册写日志
    protected void AddWriteLineText(string text)
    {
        writeArray.Add(text);
    }
    #endregion

    protected string GetDataTimeToStr(string fromat)
    {
        return System.DateTime.Now.ToString(fromat);
    }
}
