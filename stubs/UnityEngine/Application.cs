// Stands in for Unity's Application, Screen, Resources, Debug, PlayerPrefs and the settings that
// the host reads from the environment.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The host's settings, from environment variables (named in the README).</summary>
    public static class Settings
    {
        static string Env(string name, string fallback) => string.IsNullOrEmpty(Environment.GetEnvironmentVariable(name)) ? fallback : Environment.GetEnvironmentVariable(name);
        public static string SaveFolder => Env("GAME_SAVE_DIR", "save");
        public static string WebFolder => Env("GAME_WEB_DIR", Path.Combine("stubs", "web"));
        /// <summary>The opponents of a tournament, a word each: bot or remote.</summary>
        public static string[] Opponents => Env("GAME_OPPONENTS", "bot").Split(',').Select(s => s.Trim()).Where(s => s != "").ToArray();
        public static int? Seed => int.TryParse(Environment.GetEnvironmentVariable("GAME_SEED"), out int s) ? s : (int?)null;
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; } = -1;
        public static string version = "1.0.0";
        public static int targetFrameRate;

        public static void LoadLevel(int level) => Engine.pendingLevel = level;
        /// <summary>
        /// Only writes the address to the log, unlike Unity, which opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        /// <summary>
        /// Only logs the call and keeps running, unlike a Unity player, which exits.
        /// </summary>
        public static void Quit() => Debug.Log("Application.Quit");
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        /// <summary>
        /// Fixed, writable sizes that nothing updates, unlike Unity, where width and height are
        /// read-only and report the real resolution.
        /// </summary>
        public static int width = 1280, height = 720;
        public static int sleepTimeout;
    }

    public class AsyncOperation { public bool isDone => true; }

    public static class Resources
    {
        /// <summary>
        /// Unloads nothing and returns an operation that is already done, unlike Unity, which frees
        /// unused assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public static class Debug
    {
        public static Action<string> output = Console.WriteLine;
        static void Write(string kind, object message) =>
            output(string.Format(CultureInfo.InvariantCulture, "[{0,8:0.00}] {1}{2}", Time.time, kind, message));
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("WARNING ", message);
        public static void LogError(object message) => Write("ERROR ", message);
    }

    /// <summary>Kept in a file in the save folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Settings.SaveFolder, "playerprefs.txt");

        static Dictionary<string, string> Values => values ?? (values = KeyValueFile.Read(FilePath));

        public static int GetInt(string key, int fallback = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : fallback;
        public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static string GetString(string key, string fallback = "") => Values.TryGetValue(key, out string v) ? v : fallback;
        public static void SetString(string key, string value) => Values[key] = value;
        public static void Save() => KeyValueFile.Write(FilePath, Values);
    }

    /// <summary>A key=value file, one entry a line.</summary>
    public static class KeyValueFile
    {
        public static Dictionary<string, string> Read(string path)
        {
            var d = new Dictionary<string, string>();
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) d[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
            return d;
        }

        public static void Write(string path, Dictionary<string, string> d)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, d.Select(p => p.Key + "=" + p.Value));
        }
    }
}
