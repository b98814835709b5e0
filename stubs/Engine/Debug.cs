// Stand-in for the game engine's console log (UnityEngine.Debug), writing to EngineHost.Log.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.WriteLog(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            // Unity logs warnings and errors as their own log types, but this stub writes plain
            // text marked only by a prefix.
            EngineHost.WriteLog("Warning: " + (message == null ? "Null" : message.ToString()));
        }

        public static void LogError(object message)
        {
            EngineHost.WriteLog("Error: " + (message == null ? "Null" : message.ToString()));
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                LogError("Assertion failed");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                LogError("Assertion failed: " + message);
            }
        }
    }
}
