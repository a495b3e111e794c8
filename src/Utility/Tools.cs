/*
 * Helpers that find a descendant object by name and store booleans in PlayerPrefs as 1 or 0.
 */
using UnityEngine;

namespace Ft.SelfCreated.Utils
{
    /// <summary>
    /// 工具方法
    /// </summary>
    public class Tools
    {
        /// <summary>
        /// 按名称深度优先查找子物体，包括未激活的
        /// </summary>
        public static GameObject Child(GameObject parent, string childName)
        {
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                GameObject child = parent.transform.GetChild(i).gameObject;
                // Each child's whole subtree is searched before the next child. So if the first
                // child has a deep descendant X and the second child is itself X, the deep one is
                // returned.
                GameObject found = child.name == childName ? child : Child(child, childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static void WriteBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        public static bool ReadBool(string key)
        {
            // A key that was never written reads as 0 and so gives false, as does any stored int
            // other than 1.
            return PlayerPrefs.GetInt(key) == 1;
        }
    }
}
