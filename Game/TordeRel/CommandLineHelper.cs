using System;
using System.Globalization;
using UnityEngine;

namespace TordeRel
{
    /// <summary>
    /// Reads switches of the form -name, /name, -name=value or -name:value. Names match without
    /// regard to case. Arguments without a prefix count as positional arguments.
    /// </summary>
    public static class CommandLineHelper
    {
        static string[] _commandLineArgs;
        public static string[] commandLineArgs
        {
            get
            {
                _Validate();
                return _commandLineArgs;
            }

            // Assigning replaces the process arguments, for example in tests. Setting null makes
            // the next read load the real ones again.
            set => _commandLineArgs = value;
        }

        static void _Validate()
        {
            if (_commandLineArgs != null)
                return;

            // Filled lazily on first use and cached from then on.
            _commandLineArgs = Environment.GetCommandLineArgs();
        }

        // Search for the command line argument. Return an integer array index of the command line param's "key".
        static int _FindParam(string paramName)
        {
            var args = commandLineArgs;
            string normalizedName = paramName.ToLowerInvariant();

            // i = 1 skips the program executable in commandLineArgs[0].
            for (int i = 1; i < args.Length; ++i)
            {
                var arg = args[i];
                if (!arg.StartsWith("/") && !arg.StartsWith("-"))
                    continue;

                // Is the command line argument the one we're looking for?
                if (_GetParamName(arg) == normalizedName)
                    return i;
            }

            // string not found.
            return -1;
        }

        static string _GetParamName(string paramStr)
        {
            string rawParamName = paramStr.Substring(1);
            int idx = rawParamName.IndexOfAny(new char[2] { ':', '=' });
            if (idx < 0)
                return rawParamName.ToLowerInvariant();
            // Only the text before the first ':' or '=' is the name, so "-Port=80" matches "port".
            return rawParamName.Substring(0, idx).ToLowerInvariant();
        }

        static bool _GetParamValue(int idx, ref string paramOut)
        {
            var arg = commandLineArgs[idx];
            // Searches the whole argument, prefix included, from the first separator. A bare
            // switch has no separator and reports no value.
            int separatorIdx = arg.IndexOfAny(new char[2] { ':', '=' });
            if (separatorIdx < 0)
                return false;

            string valStr = arg.Substring(separatorIdx + 1);
            // Every quote is stripped, including ones inside the value.
            paramOut = valStr.Replace("\"", "");
            return true;
        }

        // Return true if the command line argument exists.
        public static bool Exists(string paramName)
        {
            return _FindParam(paramName) >= 0;
        }

        // Return true if the command line argument exists and, if so, return its value without the key.
        public static bool GetParam(string paramName, ref string paramValue)
        {
            int idx = _FindParam(paramName);
            if (idx < 0)
                return false;
            // A switch that is present but has no value returns false here, even though Exists
            // would return true.
            return _GetParamValue(idx, ref paramValue);
        }

        public static bool GetParam(string paramName, ref int paramValue)
        {
            string paramStr = null;
            if (!GetParam(paramName, ref paramStr))
                return false;
            // Parsed into a local, so a failed parse keeps the caller's default.
            int value;
            if (!Int32.TryParse(paramStr, out value))
                return false;
            paramValue = value;
            return true;
        }

        public static bool GetParam(string paramName, ref float paramValue)
        {
            string paramStr = null;
            if (!GetParam(paramName, ref paramStr))
                return false;
            // Parsed with the invariant culture, so "1.5" reads the same on devices that use a
            // comma decimal separator, and into a local, so a failed parse keeps the default.
            float value;
            if (!float.TryParse(paramStr, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
                return false;
            paramValue = value;
            return true;
        }

        public static int GetArgumentCount()
        {
            var args = CommandLineHelper.commandLineArgs;
            int argCount = 0;

            for (int i = 1; i < args.Length; ++i)
            {
                var arg = args[i];
                if (!arg.StartsWith("/") && !arg.StartsWith("-"))
                    ++argCount;
            }

            return argCount;
        }

        // Get a non-labeled command line argument.
        public static bool GetArgument(int index, ref string argOut)
        {
            var args = CommandLineHelper.commandLineArgs;
            int argIdx = 0;
            for (int i = 1; i < args.Length; ++i)
            {
                var arg = args[i];
                if (!arg.StartsWith("/") && !arg.StartsWith("-"))
                {
                    if (index == argIdx)
                    {
                        argOut = arg;
                        return true;
                    }
                    ++argIdx;
                }
            }

            return false;
        }
    }
}
