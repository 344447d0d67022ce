/*
 * Starts three concurrent downloads of text files from the asset server, each run as a coroutine
 * on the MonoBehaviour passed in. Two results are kept for read-only properties, and the third is
 * handed to the notice manager.
 */
using UnityEngine;
using System.Collections;

public class DownloadConfigData
{
    private string daiLiDesc;
    private string helpDesc;

    public DownloadConfigData()
    {
    }

    /// <summary>
    /// Returns null until DownloadDaili has finished successfully, and stays null if that request
    /// failed.
    /// </summary>
    public string DaiLiDesc
    {
        get { return daiLiDesc; }
    }

    public string HelpDesc
    {
        get { return helpDesc; }
    }

    public void Download(MonoBehaviour mono)
    {
        mono.StartCoroutine(DownloadDaili(SettingManager.GetHttpUnityAsset() + "daili.txt"));
        mono.StartCoroutine(DownloadHelp(SettingManager.GetHttpUnityAsset() + "help.txt"));
        mono.StartCoroutine(DownloadNotice(SettingManager.GetHttpUnityAsset() + "notice.txt"));
    }

    IEnumerator DownloadDaili(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // When the request has an error, nothing is assigned, so the value from an earlier
        // successful Download is kept. The three coroutines can finish in any order.
        if (string.IsNullOrEmpty(www.error))
        {
            daiLiDesc = www.text;
        }
    }

    IEnumerator DownloadHelp(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            helpDesc = www.text;
        }
    }

    IEnumerator DownloadNotice(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            NoticeManager.Instance.reloadConstMsg(www.text);
        }
    }
}
