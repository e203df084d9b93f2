using UnityEngine;

namespace TordeRel
{
    /// <summary>
    /// Passes every engine log message on to its subscribers.
    /// </summary>
    public static class LogHook
    {
        private static event Application.LogCallback onUnityLog;

        public static event Application.LogCallback OnUnityLog
        {
            add
            {
                // Subscribed again on each add, so the hook survives a cleared engine event.
                Application.logMessageReceived -= Forward;
                Application.logMessageReceived += Forward;
                onUnityLog += value;
            }
            remove
            {
                onUnityLog -= value;
            }
        }

        private static void Forward(string logString, string stackTrace, LogType type)
        {
            if (onUnityLog != null)
            {
                onUnityLog(logString, stackTrace, type);
            }
        }
    }
}
