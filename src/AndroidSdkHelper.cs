using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// 安卓平台接口：每个方法调用 Java 端 activity 的同名方法（参数都转成字符串），
/// 结果由平台经 SDKHelper.SDKCallback("TAG:内容") 异步返回；只有 GetSignSHA1 直接返回值
/// </summary>
public static class AndroidSdkHelper
{
    public static void Init()
    {
        UnityCallAndroid.Instance().CallAndroid("Init");
    }

    /// <summary>
    /// 打开商店评分页
    /// </summary>
    public static void Rate()
    {
        UnityCallAndroid.Instance().CallAndroid("Rate");
    }

    /// <summary>
    /// 回调 PL_GetBuild
    /// </summary>
    public static void GetBuild()
    {
        UnityCallAndroid.Instance().CallAndroid("GetBuild");
    }

    /// <summary>
    /// 回调 PL_GetOnlineBuild
    /// </summary>
    public static void GetOnlineBuild()
    {
        UnityCallAndroid.Instance().CallAndroid("GetOnlineBuild");
    }

    /// <summary>
    /// 安装包签名证书的 SHA1，没有签名时为空字符串
    /// </summary>
    public static string GetSignSHA1()
    {
        return UnityCallAndroid.Instance().CallAndroid<string>("GetSignSHA1");
    }

    public static void SetCrackVersion()
    {
        UnityCallAndroid.Instance().CallAndroid("SetCrackVersion");
    }

    /// <summary>
    /// 回调 PL_DeviceInfo / PL_UserInfo
    /// </summary>
    public static void GetDeviceInfo()
    {
        UnityCallAndroid.Instance().CallAndroid("GetDeviceInfo");
    }

    /// <summary>
    /// 与 Adjust_Android.InitIA 调用同一个 Java 方法
    /// </summary>
    public static void SetAdjust()
    {
        UnityCallAndroid.Instance().CallAndroid("SetAdjust", string.Empty, string.Empty);
    }

    public static void SETUMENG()
    {
        UnityCallAndroid.Instance().CallAndroid("SETUMENG");
    }

    public static void Event(string eventID)
    {
        UnityCallAndroid.Instance().CallAndroid("Event", eventID);
    }

    /// <summary>
    /// attributes 以 JSON 对象传给 Java 端
    /// </summary>
    public static void Event(string eventID, Dictionary<string, string> attributes)
    {
        UnityCallAndroid.Instance().CallAndroid("Event", eventID, JsonSerializer.Serialize(attributes));
    }

    public static void Pay(double cash, int source, double coin)
    {
        UnityCallAndroid.Instance().CallAndroid("Pay", cash.ToString(), source.ToString(), coin.ToString());
    }

    public static void StartLevel(string level)
    {
        UnityCallAndroid.Instance().CallAndroid("StartLevel", level);
    }

    public static void FinishLevel(string level)
    {
        UnityCallAndroid.Instance().CallAndroid("FinishLevel", level);
    }

    public static void FailLevel(string level)
    {
        UnityCallAndroid.Instance().CallAndroid("FailLevel", level);
    }

    #region 云存档
    /// <summary>
    /// 回调 PL_CloudInit
    /// </summary>
    public static void CloudLogin(string fileName)
    {
        UnityCallAndroid.Instance().CallAndroid("CloudLogin", fileName);
    }

    /// <summary>
    /// 回调 PL_CloudFetch
    /// </summary>
    public static void CloudDownload()
    {
        UnityCallAndroid.Instance().CallAndroid("CloudDownload");
    }

    /// <summary>
    /// 回调 PL_CloudFetchAll
    /// </summary>
    public static void AllCloudDownload()
    {
        UnityCallAndroid.Instance().CallAndroid("AllCloudDownload");
    }

    /// <summary>
    /// 回调 PL_CloudUpload
    /// </summary>
    public static void CloudUpload(string name, string data)
    {
        UnityCallAndroid.Instance().CallAndroid("CloudUpload", name, data);
    }
    #endregion
}
