using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UnitySendLog
{
    /// <summary>
    /// Collects the messages the game logs in this session, and writes each one as a line to the
    /// current log file; the previous session's log is read from its file on request.
    /// </summary>
    public class UnitySendLogLogger
    {
        /// <summary>
        /// One entry of the log with the height and position of its label in the log view. A
        /// value type: the view writes the changed copy back into its list.
        /// </summary>
        public struct LogMessage
        {
            private readonly string text;

            public float labelHeight;
            public float labelPos;

            public LogMessage(string text)
            {
                this.text = text;
                labelHeight = 0f;
                labelPos = 0f;
            }

            public void SetHeight(float height)
            {
                labelHeight = height;
            }

            public void SetLabelPos(float pos)
            {
                labelPos = pos;
            }

            public override string ToString()
            {
                return text;
            }
        }

        public List<LogMessage> logMessages = new List<LogMessage>();
        public List<LogMessage> previousLogMessages = new List<LogMessage>();

        private readonly string currentLogPath;
        private readonly string previousLogPath;

        public UnitySendLogLogger(string logDirectory)
        {
            currentLogPath = Path.Combine(logDirectory, UnitySendLogSaver.currentLogFileName);
            previousLogPath = Path.Combine(logDirectory, UnitySendLogSaver.previousLogFileName);
            Application.logMessageReceived += OnLogMessageReceived;
        }

        /// <summary>
        /// A plain message is kept as it is; the others start with their type, e.g.
        /// "Warning: ...".
        /// </summary>
        private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            var text = type == LogType.Log ? condition : type + ": " + condition;
            logMessages.Add(new LogMessage(text));
            File.AppendAllText(currentLogPath, text + "\n");
        }

        /// <summary>
        /// Reads the previous session's log, one entry a line; nothing when there is none.
        /// </summary>
        public void PreparePreviousLog()
        {
            if (!File.Exists(previousLogPath))
            {
                return;
            }
            previousLogMessages.Clear();
            foreach (var line in File.ReadAllLines(previousLogPath))
            {
                previousLogMessages.Add(new LogMessage(line));
            }
        }

        public void UnregisterLogger()
        {
            Application.logMessageReceived -= OnLogMessageReceived;
        }
    }
}
