/*
 * Maps Unity's RuntimePlatform to the game's coarser Platform kinds; GetPlatform() reads the
 * running platform from Application.platform.
 */
using UnityEngine;

namespace TordeRel
{
    public static class PlatformHelper
    {
        /// <summary>
        /// The kinds of platform the game tells apart.
        /// </summary>
        public enum Platform
        {
            Android,
            IOS,
            Windows,
            Mac,
            Linux,
            Switch,
            Other
        }

        public static Platform GetPlatform()
        {
            return GetPlatform(Application.platform);
        }

        public static Platform GetPlatform(RuntimePlatform platform)
        {
            switch (platform)
            {
                case RuntimePlatform.Android: return Platform.Android;
                case RuntimePlatform.IPhonePlayer:
                // tvOS counts as IOS, so Apple TV builds take the iPhone path.
                case RuntimePlatform.tvOS: return Platform.IOS;
                case RuntimePlatform.WindowsPlayer:
                // Editors map to their host OS, so play mode in the Windows editor reports
                // Windows, not Other.
                case RuntimePlatform.WindowsEditor:
                // Universal Windows (WSA) players on any of these CPUs count as Windows too.
                case RuntimePlatform.WSAPlayerX86:
                case RuntimePlatform.WSAPlayerX64:
                case RuntimePlatform.WSAPlayerARM: return Platform.Windows;
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor: return Platform.Mac;
                case RuntimePlatform.LinuxPlayer:
                case RuntimePlatform.LinuxEditor: return Platform.Linux;
                case RuntimePlatform.Switch: return Platform.Switch;
                // Any platform not listed, such as WebGLPlayer, falls to Other.
                default: return Platform.Other;
            }
        }
    }
}
