// Part of the Unity engine stand-in: Debug logging to the console, Host.Log and Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        [ThreadStatic] static bool t_InHandler;

        internal static void Write(LogType type, string condition, string stackTrace)
        {
            string prefix = type == LogType.Warning ? "Warning: " : type == LogType.Log ? "" : "Error: ";
            string line = prefix + condition;
            lock (Host.Log) Host.Log.Add(line);
            Console.Out.WriteLine(type == LogType.Exception ? line + "\n" + stackTrace : line);
            if (t_InHandler) return;
            t_InHandler = true;
            try { Application.RaiseLog(condition, stackTrace ?? "", type); }
            catch (Exception e) { Console.Out.WriteLine("Error: log handler threw " + e); }
            finally { t_InHandler = false; }
        }
        static string Str(object message) { return message == null ? "Null" : message.ToString(); }
        static string Fmt(string format, object[] args) { return args == null || args.Length == 0 ? format : string.Format(format, args); }

        public static void Log(object message) { Write(LogType.Log, Str(message), null); }
        /// <summary>
        /// The context object is dropped here; Unity uses it to select that object in the Editor
        /// when the message is clicked.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(Fmt(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Log(Fmt(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, Str(message), null); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(Fmt(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, Str(message), null); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(Fmt(format, args)); }
        public static void LogException(Exception exception) { LogException(exception, null); }
        public static void LogException(Exception exception, Object context)
        {
            if (exception == null) { LogError("Null exception logged"); return; }
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
        }

        /// <summary>
        /// Both overloads do nothing here, while Unity draws the line in the Editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
    }
}
