using System.IO;

namespace UnitySendLog
{
    /// <summary>
    /// Keeps the log of one session for the next: the logger writes the current session's log to
    /// CurrentLog.txt in the log directory, and at the next start that file becomes
    /// PreviousLog.txt.
    /// </summary>
    public static class UnitySendLogSaver
    {
        internal const string currentLogFileName = "CurrentLog.txt";
        internal const string previousLogFileName = "PreviousLog.txt";

        private static string currentLogPath;
        private static string previousLogPath;

        public static void SetPaths(string dir)
        {
            currentLogPath = Path.Combine(dir, currentLogFileName);
            previousLogPath = Path.Combine(dir, previousLogFileName);
        }

        /// <summary>
        /// Replaces the previous log with the current one, which is then gone; without a current
        /// log the previous one stays.
        /// </summary>
        public static void CopyCurrentLogToPreviousLog()
        {
            if (!File.Exists(currentLogPath))
            {
                return;
            }
            File.Copy(currentLogPath, previousLogPath, true);
            File.Delete(currentLogPath);
        }
    }
}
