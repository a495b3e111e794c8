/*
 * Looks up localized strings from a JSON file under Resources/Languages. The language comes from
 * the one stored in PlayerPrefs, with "zh" as the fallback when none is stored. The parsed package
 * is cached until ResetLanguage replaces it.
 */
using TinyJson;
using UnityEngine;

namespace BlankFramework
{
    /// <summary>
    /// 语言包：选择的语言保存在PlayerPrefs中
    /// </summary>
    public class LanguagePackageManager
    {
        public static readonly LanguagePackageManager Instance = new LanguagePackageManager();
        private Node _package;

        /// <summary>
        /// 选择的语言（zh或en），未选择时为空
        /// </summary>
        public string GetLanguage()
        {
            return PlayerPrefs.GetString("Language", string.Empty);
        }

        public void ResetLanguage(string language)
        {
            PlayerPrefs.SetString("Language", language);
            // Reloads right away, so later lookups use the new language.
            _package = LoadPackage(language);
        }

        public string GetValue(string key)
        {
            // Loads lazily on the first lookup. For example, with nothing stored it loads
            // Languages/zh.
            _package ??= LoadPackage(GetLanguage() == string.Empty ? "zh" : GetLanguage());
            return _package[key];
        }

        private static Node LoadPackage(string language)
        {
            return Parser.Instance.Load(Resources.Load<TextAsset>("Languages/" + language).text);
        }
    }
}
