// Stand-in for the Unity engine's services that the game's scripts call: application paths,
// logging, random numbers, input, JSON, file requests, resources and audio.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer = 13, WebGLPlayer = 17 }

    public static class Application
    {
        // The program's folder, which holds StreamingAssets/ and Resources/.
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/');
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string persistentDataPath =>
            Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".config", "unity3d", "StoryGame")).FullName;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static void Quit() => PlayerLoop.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);

        // The int form leaves out the top value; the float form may return either end.
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Mathf
    {
        public static int Min(int a, int b) => Math.Min(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    public enum KeyCode { None = 0, Tab = 9, LeftControl = 306 }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    // A request for a file:// address, done at once.
    public class WWW : IDisposable
    {
        public readonly string text;
        public readonly bool isDone = true;

        public WWW(string url)
        {
            text = File.ReadAllText(url.StartsWith("file://") ? url.Substring("file://".Length) : url);
        }

        public void Dispose() { }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Resources
    {
        // A prefab file Resources/<path>.txt, read into a template outside the scene.
        public static Object Load(string path)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path + ".txt");
            return File.Exists(file) ? PlayerLoop.Parse(File.ReadAllLines(file)) : null;
        }

        // The .wav files of a folder, as clips.
        public static T[] LoadAll<T>(string path) where T : Object =>
            Directory.GetFiles(Path.Combine(Application.dataPath, "Resources", path), "*.wav").OrderBy(f => f)
                .Select(file => (T)(Object)AudioClip.Read(file)).ToArray();
    }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length;

        // The length comes from a plain WAV header: the data's size over the bytes per second.
        internal static AudioClip Read(string file)
        {
            byte[] header = new byte[44];
            using (FileStream stream = File.OpenRead(file)) stream.ReadExactly(header);
            return new AudioClip { name = Path.GetFileNameWithoutExtension(file), length = BitConverter.ToInt32(header, 40) / (float)BitConverter.ToInt32(header, 28) };
        }
    }

    public class AudioSource : MonoBehaviour
    {
        public AudioClip clip;

        public void Play() => Debug.Log("Playing " + clip.name);
    }
}
