/*
 * Wraps Unity networking helpers: a reachability check mapped to an integer code, opening a URL in
 * the platform handler, and two coroutines that issue a WWW GET or form POST and wait for it to
 * finish before handling the response.
 */
using UnityEngine.Events;

public class Utils_NetWork
{
    /// <summary>
    /// 检测网络
    /// </summary>
    /// <returns></returns>
    public static int CheckNetwork()
    {
        // Stays 0 if the reachability value matches none of the three cases below.
        int result = 0;
        switch (UnityEngine.Application.internetReachability)
        {
            case UnityEngine.NetworkReachability.NotReachable:
                result = 0;
                //不可用
                break;
            case UnityEngine.NetworkReachability.ReachableViaCarrierDataNetwork:
                result = 1;
                //运营商数据网络
                break;
            case UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork:
                result = 2;
                //WiFi数据
                break;
        }
        return result;
    }

    /// <summary>
    /// 跳转到链接
    /// </summary>
    /// <param name="url"></param>
    public static void JunpToURL(string url)
    {
        UnityEngine.Application.OpenURL(url);
    }

    /// <summary>
    /// 从url获取数据
    /// </summary>
    public static System.Collections.IEnumerator IGetData(string url, UnityAction<string> back)
    {
        string info = null;
        UnityEngine.WWW www = new UnityEngine.WWW(url);
        // Yielding the WWW suspends the coroutine until the request finishes, so callers must run
        // this through StartCoroutine.
        yield return www;

        // On failure the error text is kept only in a local and back is not invoked; only a
        // successful body reaches the callback.
        if (www.error != null)
        {
            info = www.error;
            yield return null;
        }
        else
        {
            info = www.text;
            if (back != null)
                back(info);
        }
    }

    /// <summary>
    /// 请求链接并将数据放入表单
    /// </summary>
    public static System.Collections.IEnumerator IPostData(string url, UnityEngine.WWWForm form, UnityAction back = null)
    {
        UnityEngine.WWW getData = new UnityEngine.WWW(url, form);
        yield return getData;

        // The response, or the error, is only written to the Unity log.
        if (getData.error != null)
        {
            UnityEngine.Debug.Log(getData.error);
        }
        else
        {
            UnityEngine.Debug.Log(getData.text);
        }
    }
}
