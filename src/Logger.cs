/*
 * Logging facade in which only LogError reaches Unity's console; Log and LogWarning discard their
 * message.
 */
using UnityEngine;

public class Logger
{
    public static void Log(string msg)
    {
    }

    public static void LogWarning(string msg)
    {
    }

    public static void LogError(string msg)
    {
        Debug.LogError(msg);
    }
}
