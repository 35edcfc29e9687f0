/*
 * Lazily created singleton that holds the current Unity Android activity and calls its Java
 * methods by name, with up to three string arguments or with a typed return value. The first
 * Instance() call creates a GameObject named "UnityCallAndroid" and fetches currentActivity from
 * com.unity3d.player.UnityPlayer, so every CallAndroid needs Instance() first and works only on
 * Android. CallBack passes an incoming message on to AndroidCallUnityEvent when a listener is set.
 */
using UnityEngine;
using UnityEngine.Events;

public class UnityCallAndroid : MonoBehaviour
{
    #region Set

    /// <summary>
    /// jar或apk中的activity实例
    /// </summary>
    static AndroidJavaClass jc;
    /// <summary>
    /// Static, so every call goes to the activity fetched on first creation.
    /// </summary>
    static AndroidJavaObject jo;

    public static UnityAction<string> AndroidCallUnityEvent;

    #endregion

    #region Instance
    private static UnityCallAndroid _instance;

    public static UnityCallAndroid Instance()
    {
        // Unity's null check also matches a destroyed component, in which case the object and
        // activity are created and fetched again.
        if (_instance == null)
        {
            GameObject go = new GameObject();
            go.name = "UnityCallAndroid";
            _instance = go.AddComponent<UnityCallAndroid>();
            jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        return _instance;
    }
    #endregion

    #region Public Function

    /// <summary>
    /// 调用Android没有返回值的方法
    /// </summary>
    public void CallAndroid(string methodName)
    {
        jo.Call(methodName);
    }

    public void CallAndroid(string methodName, string value1)
    {
        jo.Call(methodName, value1);
    }

	
    public void CallAndroid(string methodName, string value1,string value2)
    {
        jo.Call(methodName, value1,value2);
    }

	
	public void CallAndroid(string methodName, string value1, string value2,string value3)
	{
		jo.Call(methodName, value1, value2,value3);
	}
	
    
    /// <summary>
    /// 调用定义了返回值的方法
    /// </summary>
    public ReturnType CallAndroid<ReturnType>(string methodName)
    {
        // ReturnType must be a type AndroidJavaObject.Call<T> can convert from Java.
        ReturnType ReturnValue = jo.Call<ReturnType>(methodName);
        return ReturnValue;
    }

    /// <summary>
    /// Android调用Unity方法的桥梁
    /// </summary>
    /// <param name="msg"></param>
    private void CallBack(string msg)
    {
        // With no listener the message is dropped.
        if (AndroidCallUnityEvent != null)
        {
            AndroidCallUnityEvent(msg);
        }
    }

    #endregion
}
