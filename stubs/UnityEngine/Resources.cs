// Stand-in for Unity's Resources folder: Resources/<path> beside the program. A prefab is a
// .prefab layout (one object a line, two spaces of indent a level: [!]name Component... [: text]),
// a TextAsset a .json or .txt file, and a Sprite, Material or AudioClip a blank placeholder file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, Type> componentTypes;

        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('\\', '/'));
            if (typeof(T) == typeof(GameObject) || typeof(T).IsSubclassOf(typeof(Component)))
            {
                if (!File.Exists(file + ".prefab"))
                {
                    return null;
                }
                // Each call builds a new object tree from the layout, whereas Unity returns the
                // same loaded prefab asset on repeated loads.
                GameObject prefab = Build(File.ReadAllLines(file + ".prefab"));
                return prefab as T ?? prefab.GetComponent<T>();
            }
            string found = Directory.Exists(Path.GetDirectoryName(file))
                ? Directory.GetFiles(Path.GetDirectoryName(file), Path.GetFileName(file) + ".*").FirstOrDefault()
                : null;
            if (found == null)
            {
                return null;
            }
            // Other assets come back as blank instances that carry only the file's name, unlike
            // Unity, which loads the sprite, material or clip data itself.
            T asset = (T)Activator.CreateInstance(typeof(T));
            asset.name = Path.GetFileName(file);
            if (asset is TextAsset text)
            {
                text.text = File.ReadAllText(found);
            }
            return asset;
        }

        /// <summary>Builds a prefab, outside the scene, from its layout.</summary>
        internal static GameObject Build(string[] layout)
        {
            componentTypes ??= AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .SelectMany(a => a.GetExportedTypes()).Where(t => t.IsSubclassOf(typeof(Component)))
                .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
            List<GameObject> path = new List<GameObject>();
            foreach (string line in layout.Where(l => l.Trim() != ""))
            {
                int depth = (line.Length - line.TrimStart().Length) / 2;
                string[] parts = line.Trim().Split(" : ", 2);
                string[] words = parts[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
                GameObject go = new GameObject(words[0].TrimStart('!'), false);
                path.RemoveRange(depth, path.Count - depth);
                go.transform.SetParent(depth > 0 ? path[depth - 1].transform : null);
                path.Add(go);
                foreach (string component in words.Skip(1))
                {
                    go.AddComponent(componentTypes[component]);
                }
                if (parts.Length > 1)
                {
                    go.GetComponent<UI.Text>().text = parts[1];
                }
                go.activeSelf = !words[0].StartsWith("!");
            }
            path[0].layout = layout;
            return path[0];
        }
    }
}
