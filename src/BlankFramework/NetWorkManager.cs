/*
 * Fetches URLs as strings and delivers the result through callbacks run from a coroutine, which
 * puts them on Unity's main thread. The reachability properties only read Unity's reported
 * connection type and send no request.
 */
using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace BlankFramework
{
    /// <summary>
    /// 网络请求，回调在主线程执行
    /// </summary>
    public class NetWorkManager : MonoSingleton<NetWorkManager>
    {
        private static readonly HttpClient _client = new HttpClient();

        public static bool IsNetAvailable => Application.internetReachability != NetworkReachability.NotReachable;

        /// <summary>
        /// Local-area reachability means Wi-Fi or cable, as opposed to a carrier data connection.
        /// </summary>
        public static bool IsWifi => Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// GET请求字符串，任何失败都回调error
        /// </summary>
        public void SendGetTypeForString(string url, BlankActionForString success, Action error)
        {
            StartCoroutine(GetString(url, success, error));
        }

        private IEnumerator GetString(string url, BlankActionForString success, Action error)
        {
            Task<string> task = _client.GetStringAsync(url);
            // Polls once per frame instead of blocking the frame while the request runs.
            while (!task.IsCompleted)
            {
                yield return null;
            }
            // Any failure, such as a network error, a non-success status or cancellation, leads to
            // error after the inner exception's message is logged.
            if (task.IsCompletedSuccessfully)
            {
                success(task.Result);
            }
            else
            {
                Log.I(url + " " + task.Exception?.InnerException?.Message);
                error();
            }
        }
    }
}
