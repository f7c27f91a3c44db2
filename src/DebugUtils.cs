using UnityEngine;

/// <summary>
/// Logging and assertion helpers that report through the engine log.
/// </summary>
public static class DebugUtils
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    /// <summary>
    /// Logs an error when the condition is false; execution goes on.
    /// </summary>
    public static void assert(bool condition, string message = "")
    {
        if (!condition)
        {
            Debug.LogError("Assertion failed: " + message);
        }
    }
}
