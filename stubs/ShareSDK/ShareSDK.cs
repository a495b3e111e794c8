// Stand-in for the ShareSDK sign-in service (not rebuilt): the WeChat account is the JSON object
// in the file that SHARESDK_WECHAT_USER names; with no such file there is no WeChat to answer, and
// nothing answers. Answers come on a later frame, as the real SDK's do.
using System;
using System.Collections;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        WeChat = 22,
    }

    public enum ResponseState
    {
        Begin,
        Success,
        Fail,
        Cancel,
    }

    public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

    public class ShareSDK : MonoBehaviour
    {
        public EventHandler authHandler;
        public EventHandler showUserHandler;
        int reqID;

        static Hashtable Account()
        {
            string file = Environment.GetEnvironmentVariable("SHARESDK_WECHAT_USER");
            if (file == null || !File.Exists(file))
            {
                return null;
            }
            Hashtable account = new Hashtable();
            foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
            {
                account[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
            }
            return account;
        }

        public int Authorize(PlatformType type)
        {
            if (Account() != null)
            {
                StartCoroutine(Answer(++reqID, true, type, null));
            }
            return reqID;
        }

        public int GetUserInfo(PlatformType type)
        {
            Hashtable account = Account();
            if (account != null)
            {
                StartCoroutine(Answer(++reqID, false, type, account));
            }
            return reqID;
        }

        /// <summary>Nothing is kept here between runs, so there is no authorization to forget.</summary>
        public void CancelAuthorize(PlatformType type) { }

        IEnumerator Answer(int id, bool auth, PlatformType type, Hashtable data)
        {
            yield return null;
            (auth ? authHandler : showUserHandler)?.Invoke(id, ResponseState.Success, type, data);
        }
    }

    public static class MiniJSON
    {
        public static string jsonEncode(object json) => JsonSerializer.Serialize(json);
    }
}
