/*
 * Hooks Unity's log event to keep the 20 most recent distinct messages, and sends unsent errors
 * and exceptions to a log server as a form. The list is created in Awake and the hook is attached
 * in OnEnable and detached in OnDisable. The static flags only gate the Log, LogWarning and
 * LogError wrappers, not what is captured.
 */
using UnityEngine;
using System.Collections.Generic;

public class Utils_Log : SingletonComponent<Utils_Log>
{
    public static bool OpenDebug;
    public static bool OpenLog;
    public static bool OpenWarning;
    public static bool OpenError = true;

    public static bool PostAll;

    public static bool OpenStackTrace;

    public GUISkin gsk;

    int LogMax = 20;

    public bool ShowGUI = true;

    List<LogInfo> logList;
    Vector2 m_scroll;

    void Awake()
    {
        logList = new List<LogInfo>();
    }

    internal void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }
    internal void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        LogInfo info;
        info = new LogInfo();
        info.log = logString;
        info.stackTrace = stackTrace;
        info.type = type;
        info.isPost = false;

        // An entry is added only when none with the same message and stack trace is stored; on no
        // match, Find returns the default value, whose log is null.
        if (logList.Find(x => x.log == logString && x.stackTrace == stackTrace).log == null)
        {
            logList.Add(info);

            // With LogMax 20, the 21st distinct message pushes out the oldest.
            if (logList.Count > LogMax)
            {
                logList.RemoveAt(0);
            }
            // Any error or exception, or any message when PostAll is set, posts every unsent Error
            // and Exception entry. Logs and warnings are never posted, because PostLog is only
            // called with those two types.
            if (type == LogType.Error || type == LogType.Exception || PostAll)
            {
                PostLog(LogType.Error);
                PostLog(LogType.Exception);
            }
        }

    }

    public static void Log(string str)
    {
        // OpenDebug enables all three wrappers, and OpenError starts as true, so errors pass
        // unless it is turned off.
        if (OpenDebug || OpenLog)
        {
            Debug.Log(str);
        }
    }
    public static void LogWarning(string str)
    {
        if (OpenDebug || OpenWarning)
        {
            Debug.LogWarning(str);
        }
    }
    public static void LogError(string str)
    {
        if (OpenDebug || OpenError)
        {
            Debug.LogError(str);
        }
    }

    public void PostLog(LogType type)
    {
        try
        {
            string str = string.Empty;
            List<LogInfo> logs = logList.FindAll(x => x.type == type);

            for (int i = 0; i < logs.Count; i++)
            {
                LogInfo info = logs[i];
                // Each unsent entry is marked and written back by index so it is not sent again.
                if (!info.isPost)
                {
                    info.isPost = true;
                    int idx = logList.FindIndex(x => x.log == info.log && x.stackTrace == info.stackTrace);
                    if (idx >= 0) logList[idx] = info;
                    // Messages containing AndroidJavaException are marked as sent but left out.
                    // The others are joined as JSON objects, each followed by a comma, such as
                    // "{...},{...},".
                    if (!info.log.Contains("AndroidJavaException"))
                    {
                        str += JsonUtility.ToJson(info) + ",";

                    }
                    // This Debug.Log re-enters HandleLog as a plain log entry and can push older
                    // entries out of the list.
                    Debug.Log("PostLog:" + info.log);
                }
            }
            if (str.Length > 0)
            {

                WWWForm form = new WWWForm();
                form.AddField("Platform", Application.identifier);
                form.AddField("Version", Global.version);
                form.AddField("CrackInfo", PlayerPrefs.GetString("CrackSign"));
                form.AddField("UserInfo", Global.UserInfo);
                form.AddField("Msg", type.ToString());
                form.AddField("MsgDetail", str);

                // Posted through Utils_NetWork to Global.LogIP. The empty catch below keeps any
                // failure from escaping the log handler.
                StartCoroutine(Utils_NetWork.IPostData(Global.LogIP, form, null));
            }
        }
        catch
        {

        }
    }
}
