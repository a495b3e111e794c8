/*
 * Lazy singleton for components. The first access to Instance creates a GameObject named after T,
 * keeps it across scene loads, and adds T to it.
 */
using UnityEngine;

namespace BlankFramework
{
    /// <summary>
    /// 单例组件基类：第一次使用时创建，切换场景时保留
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                // Unity's overloaded == treats a destroyed component as null, so a fresh object is
                // created if the previous one was destroyed.
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
                return _instance;
            }
        }
    }
}
