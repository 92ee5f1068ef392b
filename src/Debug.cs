/*
 * Forwards logging, line drawing and an assert to UnityEngine.Debug. Every member except
 * isDebugBuild carries [Conditional("ENABLE_LOG")]. The compiler therefore drops calls to those
 * members, along with their argument expressions, from any caller compiled without the ENABLE_LOG
 * symbol. isDebugBuild always reports Unity's value.
 */
using UnityEngine;
using System;
using System.Diagnostics;

public static class Debug
{
    public static bool isDebugBuild
    {
        get
        {
            return UnityEngine.Debug.isDebugBuild;
        }
    }

    /// <summary>
    /// The same rule holds for each overload below: without ENABLE_LOG, a call such as
    /// Debug.Log(Build()) never runs Build().
    /// </summary>
    [Conditional("ENABLE_LOG")]
    public static void Log(object message)
    {
        UnityEngine.Debug.Log(message);
    }

    [Conditional("ENABLE_LOG")]
    public static void Log(object message, UnityEngine.Object context)
    {
        UnityEngine.Debug.Log(message, context);
    }

    [Conditional("ENABLE_LOG")]
    public static void LogError(object message)
    {
        UnityEngine.Debug.LogError(message);
    }

    [Conditional("ENABLE_LOG")]
    public static void LogError(object message, UnityEngine.Object context)
    {
        UnityEngine.Debug.LogError(message, context);
    }
    [Conditional("ENABLE_LOG")]
    public static void LogException(Exception exception)
    {
        UnityEngine.Debug.LogException(exception);
    }

    [Conditional("ENABLE_LOG")]
    public static void LogWarning(object message)
    {
        // ToString is called before forwarding, so message must not be null here or in the
        // overload that takes a context.
        UnityEngine.Debug.LogWarning(message.ToString());
    }

    [Conditional("ENABLE_LOG")]
    public static void LogWarning(object message, UnityEngine.Object context)
    {
        UnityEngine.Debug.LogWarning(message.ToString(), context);
    }
    [Conditional("ENABLE_LOG")]
    public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0.0f, bool depthTest = true)
    {
        UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
    }

    [Conditional("ENABLE_LOG")]
    public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0.0f, bool depthTest = true)
    {
        UnityEngine.Debug.DrawRay(start, dir, color, duration, depthTest);
    }

    [Conditional("ENABLE_LOG")]
    public static void Assert(bool condition)
    {
        // Throws a plain System.Exception with no message; when ENABLE_LOG is undefined the call
        // is removed, so the condition is never evaluated.
        if (condition == false)
            throw new System.Exception();
    }
}
