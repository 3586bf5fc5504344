/*
 * The game's logging front: every call goes straight to UnityEngine.Debug, with the same
 * arguments, so messages, warnings, errors (optionally tied to an object) and debug lines reach
 * the engine's log.
 */
using UnityEngine;

public static class Logger
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void LogWarning(object message)
    {
        Debug.LogWarning(message);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }

    /// <summary>
    /// Logs an error about the given object (for example the item whose bones failed to map).
    /// </summary>
    public static void LogError(object message, Object context)
    {
        Debug.LogError(message, context);
    }

    /// <summary>
    /// A debug line from start to end in the given colour (scene view only in the engine).
    /// </summary>
    public static void DrawLine(Vector3 start, Vector3 end, Color color)
    {
        Debug.DrawLine(start, end, color);
    }
}
