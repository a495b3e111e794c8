// Stand-in for the rest of the Unity engine the game calls: Vector3, Debug, Application, Screen,
// PlayerPrefs (kept in a file), the assets (blank placeholders), audio and the web camera, a device
// that plays nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using StbImageWriteSharp;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        /// <summary>
        /// A settable field, so the harness can change it, whereas Unity's is a read-only property
        /// that reports the device's actual network.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>PERSISTENT_DATA_PATH, else the folder Unity uses on Linux.</summary>
        public static string persistentDataPath => Directory.CreateDirectory(
            Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config/unity3d/Game")).FullName;

        public static void Quit()
        {
            Console.WriteLine("(the application quits)");
            Environment.Exit(0);
        }

        /// <summary>Stands in for the browser: prints the address it would receive.</summary>
        public static void OpenURL(string url) => Console.WriteLine("(browser opens " + url + ")");

        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes, whereas Unity reports the real screen or window resolution.
        /// </summary>
        public static int width => 800;
        public static int height => 480;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Prefs => prefs ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue = "") =>
            Prefs.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            // Each set rewrites the whole file at once, while Unity keeps changes in memory until
            // PlayerPrefs.Save or quitting.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        /// <summary>
        /// Ints are stored as strings under the same keys, so a number saved with SetString reads
        /// back here, while Unity keeps the types apart and gives the default.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) =>
            int.TryParse(GetString(key, null), out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => SetString(key, value.ToString());
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object { }

    public class Material : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public override string ToString() => isPlaying ? "(playing " + clip?.name + ")" : null;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>A blank picture: there is no renderer to draw into it.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public byte[] EncodeToPNG()
        {
            using MemoryStream png = new MemoryStream();
            new ImageWriter().WritePng(new byte[width * height * 4], width, height, ColorComponents.RedGreenBlueAlpha, png);
            return png.ToArray();
        }

        public override string ToString() => "(picture " + width + "x" + height + ")";
    }

    /// <summary>A camera that plays nothing.</summary>
    public class WebCamTexture : Texture
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public override string ToString() => isPlaying ? "(camera playing)" : "(camera stopped)";
    }
}
