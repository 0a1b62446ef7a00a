// Stand-in for Unity's small services: Time, Random, Input, Debug, PlayerPrefs (in memory),
// Resources (audio files under the build's Resources folder), Application's level loading and
// the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time
        {
            get { return (float)Runtime.now; }
        }

        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // Both ends included.
            return min + (float)random.Next(0, 1 << 24) / ((1 << 24) - 1) * (max - min);
        }
    }

    public enum KeyCode
    {
        Space = 32
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        public static void Save()
        {
        }

        public static void DeleteAll()
        {
            ints.Clear();
        }
    }

    public static class Resources
    {
        /// <summary>
        /// An AudioClip for a WAV file at that path under the build's Resources folder, or null.
        /// </summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".wav");
            if (!File.Exists(file))
                return null;
            byte[] wav = File.ReadAllBytes(file);
            int channels = BitConverter.ToInt16(wav, 22);
            int frequency = BitConverter.ToInt32(wav, 24);
            int bytesPerSample = BitConverter.ToInt16(wav, 34) / 8;
            int samples = BitConverter.ToInt32(wav, 40) / (channels * bytesPerSample);
            return AudioClip.Create(Path.GetFileName(path), samples, channels, frequency, false);
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; private set; } = "";

        /// <summary>
        /// Unloads the scene and makes the named level the active one; the host builds its objects.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Runtime.Clear();
            loadedLevelName = name;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// What the host does that Unity itself would: run a frame, make a prefab outside the scene,
    /// say which keys went down.
    /// </summary>
    public static class Host
    {
        public static void RunFrame(float deltaTime)
        {
            Runtime.RunFrame(deltaTime);
        }

        public static GameObject Prefab(string name)
        {
            return new GameObject(name, false);
        }

        public static void PressKeys(params KeyCode[] keys)
        {
            Input.keysDown.UnionWith(keys);
        }
    }
}
