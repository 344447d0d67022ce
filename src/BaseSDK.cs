using UnityEngine;
using System.Collections;
using cn.sharesdk.unity3d;
using UnityEngine.Events;
using UnityEngine.UI;

public class BaseSDK
{
    public const int PLATFORM_TYPE = 1;
    ShareSDK ssdk;
    private static BaseSDK self;
    private UnityAction<Hashtable> loginCallback;
    public BaseSDK()
    {
    }

    public static BaseSDK Instance
    {
        get
        {

            if (self == null)
            {
                self = new BaseSDK();
            }
            return self;

        }
    }

    public void InitSDK()
    {
        TestLog.Log("InitSDK");
    }

    public void RegisterSDK()
    {
        TestLog.Log("RegisterSDK");
        InitShareSDK();
    }

    public void Login(string account, string password, UnityAction<Hashtable> act)
    {

        loginCallback = act;
        ssdk.GetUserInfo(PlatformType.WeChat);

        GameManager.Instance.ShowPopupWaitReceive(null);
    }
    public static bool IsNonePlatform()
    {
        bool result = true;
#if (UNITY_IOS || UNITY_ANDROID) && (!UNITY_WINRT) && (!UNITY_IPHONE) && (!UNITY_WEBPLAYER) && (!UNITY_STANDALONE_WIN) && (!UNITY_EDITOR_WIN) && (!UNITY_EDITOR_OSX) && (!UNITY_IPHONE_API) && (!UNITY_ANDROID_API) && (!UNITY_WP_API) && (!UNITY_WP8_API)
        result = false;
#endif
        return result;
    }

    /// <summary>
    /// 分享微信 并开弹窗
    /// </summary>
    /// <param name="title">Title.</param>
    /// <param name="text">Text.</param>
    public void ShareContentTextImageWXFriend(string title, string text)
    {
        ShareContentWeChat(title, text);
    }
    /// <summary>
    /// 分享朋友圈, 并开弹窗
    /// </summary>
    /// <param name="title">Title.</param>
    /// <param name="text">Text.</param>
    public void ShareContentTextImageWXMoments(string title, string text)
    {
        ShareContentWeChatMoments(title, text);
    }
    /// <summary>
    /// 分享微信 并开弹窗
    /// </summary>
    public void ShareContentImageWXFriend()
    {
        ShareContentImageWeChat();
    }
    /// <summary>
    /// 分享朋友圈, 并开弹窗
    /// </summary>
    public void ShareContentImageWXMoments()
    {
        ShareContentImageChatMoments();
    }



    #region ShareSDK


    void InitShareSDK()
    {
        ssdk = GameManager.Instance.gameObject.GetComponent<ShareSDK>();
        ssdk.shareHandler = OnShareResultHandler;
        ssdk.authHandler = OnAuthResultHandler;
        ssdk.showUserHandler = OnGetUserInfoResultHandler;
    }

    ShareContent ShareContentTextImage(string title, string text)
    {
        ShareContent content = new ShareContent();
        content.SetTitle(title);

        content.SetUrl("http://share.example:85/index.htm");//分享内容跳转URL，仅部分平台有效(例如QQ,QQ空间,微信,微博等)
        content.SetImageUrl(SettingManager.GetHttpUnityAsset() + "app_ldkwx_icon.png");
        content.SetText(text);
        content.SetShareType(ContentType.Webpage);
        return content;
    }


    void ShareContentWeChat(string title, string text)
    {
        ssdk.ShareContent(PlatformType.WeChat, ShareContentTextImage(title, text));
    }

    void ShareContentWeChatMoments(string title, string text)
    {
        ssdk.ShareContent(PlatformType.WeChatMoments, ShareContentTextImage(title, text));
    }


    ShareContent ShareContentImage()
    {

        string imagePath = Application.persistentDataPath + "/Share.png";
        ShareContent content = new ShareContent();
        content.SetImagePath(imagePath);
        content.SetShareType(ContentType.Image); //分享图片
        return content;
    }

    void ShareContentImageWeChat()
    {
        ssdk.ShareContent(PlatformType.WeChat, ShareContentImage());
    }

    void ShareContentImageChatMoments()
    {
        ssdk.ShareContent(PlatformType.WeChatMoments, ShareContentImage());
    }


    void OnShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        var text = string.Empty;
        switch (state)
        {
            case ResponseState.Success:
                {
                    text += "share successfully - share result :";
                    text += MiniJSON.jsonEncode(result);
                }
                break;

            case ResponseState.Fail:
                {
                    text = "fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"];
                    break;
                }
            case ResponseState.Cancel:
                {
                    text = "cancel !";
                    break;
                }
            default:
                break;

        }
        GameManager.Instance.HidePopupWaitReceive();
        TestLog.Log(text);
        TestLog.Log(string.Format("OnShareResultHandler: reqID[{0}] state[{1}] type[{2}] result[{3}]", reqID, state, type, result));
    }


    void OnAuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {


        string text = string.Empty;
        if (state == ResponseState.Success)
        {
            text += "authorize success !" + "Platform :" + type;

            text += MiniJSON.jsonEncode(result);
        }
        else if (state == ResponseState.Fail)
        {
            text = "fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"];
        }
        else if (state == ResponseState.Cancel)
        {
            text = "cancel !";
        }
        TestLog.Log(text);
    }

    public void OnGetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {

        GameManager.Instance.HidePopupWaitReceive();
        string text = string.Empty;
        switch (state)
        {
            case ResponseState.Success:
                {
                    text += "get user info result :";
                    text += MiniJSON.jsonEncode(result);
                    text += "Get userInfo success !" + "Platform :" + type;
                    string jsonStr = MiniJSON.jsonEncode(result);
                    WX_Info info = JsonUtility.FromJson<WX_Info>(jsonStr);
                    info.sex = info.sex == 1 ? 1 : 0;
                    Hashtable resultInfo = new Hashtable();
                    resultInfo.Add("headimgurl", info.headimgurl);
                    resultInfo.Add("nickname", info.nickname);
                    resultInfo.Add("sex", info.sex);
                    resultInfo.Add("account", info.unionid);
                    resultInfo.Add("password", info.unionid);
                    loginCallback(resultInfo);
                    break;
                }
            case ResponseState.Fail:
                text = "fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"];
                PopupManager.PopupMessagePanel("登录", "登录失败");
                break;
            case ResponseState.Cancel:
                text = "cancel !";
                break;
        }
        TestLog.Log(text);
    }

    private class WX_Info
    {
        public string headimgurl;
        public string unionid;
        public string nickname;
        public int sex;
    }

    #endregion

    void GetToken()
    {
        //返回结果
        Hashtable info = ssdk.GetAuthInfo(PlatformType.WeChat);

        string jsonStr = MiniJSON.jsonEncode(info);
        TestLog.Log("GetToken :" + jsonStr);
    }
}
