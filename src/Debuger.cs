/*
 * Project log helper over the engine's Debug, so every script logs through one place.
 */
using UnityEngine;

public class Debuger
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }

    public static void LogFormat(string format, params object[] args)
    {
        Debug.Log(args == null || args.Length == 0 ? format : string.Format(format, args));
    }

    public static void Assert(bool condition)
    {
        Debug.Assert(condition);
    }
}
