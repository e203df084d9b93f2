// Part of the Unity engine stand-in: Application, platform enums and SystemInfo.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16,
        WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, WP8Player = 21, tvOS = 31, Switch = 32
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
        English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Hugarian = 18, Hungarian = 18,
        Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27,
        Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42, Hindi = 43
    }

    public enum NetworkReachability { NotReachable = 0 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        internal static string s_DataPath;
        internal static SystemLanguage s_Language = SystemLanguage.English;

        public static string persistentDataPath
        {
            get
            {
                // Unlike Unity's fixed per-platform folder, the path comes from s_DataPath, then
                // the PROGRAM_DATA_PATH variable, then PlayerData under the working directory, and
                // the folder is created on every read.
                string p = s_DataPath ?? Environment.GetEnvironmentVariable("PROGRAM_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = "PlayerData";
                p = Path.GetFullPath(p);
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get { return s_Language; } }
        public static string productName { get { return "Program"; } }
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void Quit() { Quit(0); }
        /// <summary>
        /// Unity closes the player here; this stub only sends OnApplicationQuit to awoken live
        /// scripts and saves PlayerPrefs, and later calls do nothing.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (Host.IsQuitting) return;
            Host.IsQuitting = true;
            foreach (MonoBehaviour mb in World.behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken) Messages.Send(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
        public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }

        internal static void Reset(string path)
        {
            s_DataPath = path; s_Language = SystemLanguage.English; targetFrameRate = -1;
            logMessageReceived = null;
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Program"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }
}
