using System;
using UnityEngine;

namespace TorriVik
{
    /// <summary>
    /// Log profiles: UnityDebug prints everything, Verbose messages included, to the Unity log.
    /// </summary>
    public enum LogProfile
    {
        UnityDebug
    }

    /// <summary>
    /// The project's logger. Messages go to UnityEngine.Debug. Until a profile is set only Normal
    /// messages print; LogProfile.UnityDebug lets Verbose ones through as well. Errors always
    /// print; the on-device switch silences the rest.
    /// </summary>
    public static class LoggerUtils
    {
        private static LogLevel maxLevel = LogLevel.Normal;
        private static bool logOnDevice = true;

        public static void SetLogProfile(LogProfile profile)
        {
            switch (profile)
            {
                case LogProfile.UnityDebug:
                    maxLevel = LogLevel.Verbose;
                    break;
            }
        }

        public static void ToogleLogOnDevice(bool enable)
        {
            logOnDevice = enable;
        }

        public static void Log(string message, LogLevel level = LogLevel.Normal)
        {
            if (CanPrint(level))
                Debug.Log(message);
        }

        public static void LogWarning(string message, LogLevel level = LogLevel.Normal)
        {
            if (CanPrint(level))
                Debug.LogWarning(message);
        }

        public static void LogError(string message)
        {
            Debug.LogError(message);
        }

        private static bool CanPrint(LogLevel level)
        {
            return logOnDevice && level != LogLevel.None && level <= maxLevel;
        }
    }
}
