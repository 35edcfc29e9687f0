/*
 * Plain data holders: a captured log entry, and a one-time reward with a close callback.
 */
using UnityEngine;
using UnityEngine.Events;

public struct LogInfo
{
    public string log;
    public string stackTrace;
    public LogType type;
    public bool isPost;
}

public struct OnceReward
{
    public string[] value;
    public UnityAction CloseEvent;
}
