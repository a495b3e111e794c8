// Stand-in for UnityEngine.SceneManagement. Scenes hold nothing here: loading one destroys what
// DontDestroyOnLoad did not keep (unless additive) and raises sceneLoaded, on the next frame, or
// half a second later when asynchronous.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public struct Scene
    {
        public string name { get; internal set; }

        /// <summary>
        /// Returns every root object whichever scene is asked, unlike Unity, which gives only that
        /// scene's roots.
        /// </summary>
        public GameObject[] GetRootGameObjects() => GameObject.all.Where(g => g.transform.parent == null).ToArray();
    }

    public static class SceneManager
    {
        static readonly List<string> loaded = new List<string>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation operation)> pending =
            new List<(string, LoadSceneMode, AsyncOperation)>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount => loaded.Count;

        public static Scene GetSceneAt(int index) => new Scene { name = loaded[index] };

        public static void LoadScene(string name)
        {
            if (!pending.Any(p => p.name == name && p.mode == LoadSceneMode.Single))
            {
                pending.Add((name, LoadSceneMode.Single, new AsyncOperation { at = Time.time }));
            }
        }

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // An asynchronous load always finishes a fixed half second later, while Unity's time
            // depends on the actual loading.
            AsyncOperation operation = new AsyncOperation { at = Time.time + 0.5f };
            pending.Add((name, mode, operation));
            return operation;
        }

        internal static void Apply()
        {
            foreach (var load in pending.Where(p => Time.time >= p.operation.at).ToList())
            {
                pending.Remove(load);
                if (load.mode == LoadSceneMode.Single)
                {
                    foreach (GameObject root in new Scene().GetRootGameObjects().Where(g => !g.kept))
                    {
                        Object.Destroy(root);
                    }
                    loaded.Clear();
                }
                loaded.Add(load.name);
                load.operation.isDone = true;
                sceneLoaded?.Invoke(new Scene { name = load.name }, load.mode);
            }
        }
    }
}
