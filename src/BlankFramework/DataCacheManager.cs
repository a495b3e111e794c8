/*
 * Holds global runtime state that UI panels and list items share, and stores generic lists as JSON
 * files named by key under the persistent data folder. SaveList overwrites the file for a key.
 * ReadList reads it back with the same serializer options, so field-based models round-trip
 * intact.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace BlankFramework
{
    /// <summary>
    /// 数据缓存：运行时的全局数据，以及保存在persistentDataPath下的列表
    /// </summary>
    public class DataCacheManager
    {
        public static readonly DataCacheManager Instance = new DataCacheManager();
        /// <summary>
        /// IncludeFields is needed because models such as DownloadItemModel use public fields
        /// rather than properties, and System.Text.Json skips fields by default, which would save
        /// them as empty objects.
        /// </summary>
        private static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true };

        public static bool _isLoginIn;
        public static bool _isVersion;
        /// <summary>
        /// 应用版本，也是CDN路径中的版本
        /// </summary>
        public static string bundleVersion = "1.03";

        public static Dictionary<string, string> UserInfo = new Dictionary<string, string>();
        public static int sex;
        public static string userHeadUrl;
        public static string userInfoname;

        /// <summary>
        /// CardsItem, CardManagerItem and MangeZip call through these references, so they stay
        /// null, and those calls fail, until they are assigned.
        /// </summary>
        public static UIGamePanel _uIGamePanel;
        public static UICardManagerPanel _uICardManagerPanel;
        public static UISharePanel _uISharePanel;

        public void SaveList<T>(List<T> list, string key)
        {
            File.WriteAllText(GetPath(key), JsonSerializer.Serialize(list, _options));
        }

        /// <summary>
        /// 读取保存的列表，没有时为空列表
        /// </summary>
        public List<T> ReadList<T>(string key)
        {
            // A key with no file yet gives a new empty list, so callers can add to the result
            // right away.
            return File.Exists(GetPath(key)) ? JsonSerializer.Deserialize<List<T>>(File.ReadAllText(GetPath(key)), _options) : new List<T>();
        }

        private static string GetPath(string key)
        {
            // For example, the key "downloads" maps to <persistentDataPath>/downloads.json.
            return Path.Combine(Application.persistentDataPath, key + ".json");
        }
    }
}
