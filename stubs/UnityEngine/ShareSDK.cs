// Stand-in for the ShareSDK sign-in and share service (WeChat), namespace cn.sharesdk.unity3d, with its MiniJSON:
// it answers on the next frame, with the signed-in WeChat user that the player's command line gives (Host.WeChatUser).
using System.Collections;
using System.Text.Json;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        WeChat,
        WeChatMoments
    }

    public enum ResponseState
    {
        Success,
        Fail,
        Cancel
    }

    public enum ContentType
    {
        Image,
        Webpage
    }

    public class ShareContent
    {
        public readonly Hashtable fields = new Hashtable();

        public void SetTitle(string title)
        {
            fields["title"] = title;
        }

        public void SetText(string text)
        {
            fields["text"] = text;
        }

        public void SetUrl(string url)
        {
            fields["url"] = url;
        }

        public void SetImageUrl(string imageUrl)
        {
            fields["imageUrl"] = imageUrl;
        }

        public void SetImagePath(string imagePath)
        {
            fields["imagePath"] = imagePath;
        }

        public void SetShareType(ContentType type)
        {
            fields["type"] = (int)type;
        }
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler authHandler;
        public EventHandler shareHandler;
        public EventHandler showUserHandler;
        int reqID;

        public int GetUserInfo(PlatformType platform)
        {
            int id = ++reqID;
            Hashtable user = (Hashtable)Host.WeChatUser.Clone();
            if (user.Count == 0)
            {
                Answer(showUserHandler, id, ResponseState.Fail, platform, new Hashtable { { "msg", "no WeChat user signed in" }, { "stack", "" } });
            }
            else
            {
                Answer(showUserHandler, id, ResponseState.Success, platform, user);
            }
            return id;
        }

        /// <summary>
        /// Nothing is sent to WeChat: the content is only logged, and shareHandler gets Success
        /// with a copy of the fields once the main-thread queue runs.
        /// </summary>
        public int ShareContent(PlatformType platform, ShareContent content)
        {
            int id = ++reqID;
            Debug.Log("ShareSDK share to " + platform + ": " + MiniJSON.jsonEncode(content.fields));
            Answer(shareHandler, id, ResponseState.Success, platform, (Hashtable)content.fields.Clone());
            return id;
        }

        public Hashtable GetAuthInfo(PlatformType platform)
        {
            return (Hashtable)Host.WeChatUser.Clone();
        }

        static void Answer(EventHandler handler, int id, ResponseState state, PlatformType platform, Hashtable data)
        {
            Host.mainThreadQueue.Enqueue(() =>
            {
                if (handler != null)
                {
                    handler(id, state, platform, data);
                }
            });
        }
    }
}

public static class MiniJSON
{
    public static string jsonEncode(object json)
    {
        return JsonSerializer.Serialize(json);
    }
}
