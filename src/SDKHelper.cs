/*
 * Central MonoBehaviour between the game and the native platform layer. Awake stores the static
 * instance and adds an IAPManager to the same GameObject; InitSDK then runs Android init, the
 * online build request, IAP init, analytics init and the device info request. Shop, restore and
 * rating calls forward to IAPManager or AndroidSdkHelper, and analytics events go to either
 * AndroidSdkHelper or AnalysisManager. SDKCallback receives "NAME:payload" strings, from the
 * platform and from the local purchase backends, and routes them to IAPManager, global settings,
 * cloud save callbacks and debug switches. Instance stays null until Awake has run, so callers
 * need the component in the scene first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SDKHelper : MonoBehaviour
{
	private static SDKHelper instance;
	private IAPManager IAPManager;
	

	private void Awake()
	{
		instance = this;
		// IAPManager lives on this GameObject, so its coroutines run and stop with it.
		IAPManager = Instance.gameObject.AddComponent<IAPManager>();
	}

	public static SDKHelper Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// 游戏平台
	/// </summary>
	public void InitSDK()
	{
		// IAP init comes after Android init, and its replies come back through SDKCallback.
		Init();
		GET_OnlineBUILD();
		IAPManager.Init();
		Singleton<AnalysisManager>.Instance.Init();

		GetDevicerInfo();
	}

	/// <summary>
	/// 初始化android接口
	/// </summary>
	public void Init()
	{
        AndroidSdkHelper.Init();
	}

	public void InitProduct()
	{
		this.IAPManager.GetAllProduct();
	}
	
    public void BuyItemByMoney(MainShopItemInfo itemInfo, UnityAction CallBack)
    {
	    // The wait view opened here is closed by IAPManager when a PL_BuyItem reply arrives.
	    ViewBase<WaitView>.Instance.Open();
		IAPManager.BuyProduct(itemInfo.GoogleProductID.ToString(), CallBack);
    }
    

    public string GetItemPrice(MainShopItemInfo mainShopItemInfo)
    {
       return IAPManager.GetItemPrice(mainShopItemInfo);
    }


    public void Restore()
    {
	    // The analytics event is logged even when the restore is refused during an adventure.
	    Singleton<AnalysisManager>.Instance.Event("OpenView", "Restore");
	    if (Global.InAdventure)
        {
            return;
        }
        ViewBase<WaitView>.Instance.Open();
        IAPManager.GetAllPurchase();
    }


    public void CheckUnFinished()
    {
		// Once an unfinished-purchase pass has completed with product info, further checks send
		// nothing.
		if (!IAPManager.checkUnFinish)
        {
			IAPManager.UnFinishPurchase();
        }
    }
    
    public void Rate()
    {
	    Singleton<AnalysisManager>.Instance.Event("OpenView", "Rate");

        AndroidSdkHelper.Rate();
    }

	public void Follow()
	{
	}

    /// <summary>
    /// 从Gralde获取Build
    /// </summary>
    public void GET_BUILD()
    {
        AndroidSdkHelper.GetBuild();
    }

	/// <summary>
	/// 从版本文件
	/// </summary>
	public void GET_OnlineBUILD()
	{
		AndroidSdkHelper.GetOnlineBuild();
	}

    /// <summary>
    /// 从Gralde获取签名
    /// </summary>
    public bool SignCheck()
    {
	    // Compares the signing certificate SHA1 reported by AndroidSdkHelper with two accepted
	    // values; an empty result or an exception counts as a match and returns false.
	    var SignCheck = false;
	    try
	    {
		    var KV1 = "D4:78:0F:1A:D7:8E:0D:D8:5A:41:60:B4:E2:AB:67:8F:19:9C:0A:D5";
		    var KV2 = "69:AD:7C:19:B6:AC:AE:1A:D9:1C:A8:EB:DA:CF:CB:5A:0D:0B:AF:BF";
		    var sign = string.Empty;
		    sign = AndroidSdkHelper.GetSignSHA1();
		    if (sign!=string.Empty&&sign!=KV1&&sign!=KV2)
		    {
			    // The report form is posted only when the stored CrackSign differs from this
			    // signature.
			    if (PlayerPrefs.GetString("CrackSign")!=sign)
			    {
				    var wf = new WWWForm();
				    wf.AddField("Platform", Application.identifier);
				    wf.AddField("Version", Global.version);
				    wf.AddField("UserInfo", Global.UserInfo);
							
				    wf.AddField("Msg", "Crack");
				    wf.AddField("MsgDetail", sign);

				    StartCoroutine(Utils_NetWork.IPostData(Global.LogIP, wf));
			    }
			    
			    PlayerPrefs.SetInt("IsCrack",1);
			    PlayerPrefs.SetString("CrackSign",sign);
			    SignCheck= true;
		    }
		    else
		    {
			    PlayerPrefs.SetInt("IsCrack", 0);
        }
        }
	    catch
	    {
		}
		
		PlayerPrefs.SetString("CrackSign", string.Empty);
		PlayerPrefs.SetInt("IsCrack", 0);
		// The true result leaves the method only through this native call and the return value.
		if (SignCheck)
			AndroidSdkHelper.SetCrackVersion();
		return SignCheck;
    }


    public void GetDevicerInfo()
    {
        AndroidSdkHelper.GetDeviceInfo();
    }

    /// <summary>
    /// 初始化 SDK Adjust
    /// </summary>
    public void SET_Adjust()
    {
     AndroidSdkHelper.SetAdjust();
    }

    /// <summary>
    /// 初始化 SDK UMENG
    /// </summary>
    public void SET_UMENG()
    {
        AndroidSdkHelper.SETUMENG();
    }

    
    /// <summary>
    /// 输入点击事件
    /// </summary>
    /// <param name="eventID"></param>
    public void Event(string eventID)
    {
        AndroidSdkHelper.Event(eventID);
    }
    
    /// <summary>
    /// 输入点击事件
    /// </summary>
    /// <param name="eventID"></param>
    /// <param name="label"></param>
    public void Event(string eventID, string label)
    {
	    Singleton<AnalysisManager>.Instance.Event(eventID,label);

    }
    
		    
    /// <summary>
    /// 输入点击事件
    /// </summary>
    /// <param name="eventID"></param>
    /// <param name="attributes"></param>
    public void Event(string eventID,Dictionary<string,string> attributes)
    {
             AndroidSdkHelper.Event(eventID,attributes);
    }

		    
		    /// <summary>
		    /// 内建支付事件参数。
		    /// </summary>
		    /// <param name="cash">实际支付的金额，必须为正。</param>
		    /// <param name="source">支付渠道，范围 [1, 100]。</param>
		    /// <param name="coin">支付得到的虚拟币数量。仅在billing模式为ByItem（即按虚拟币支付）时填写。</param>
		    public static void Event_Pay(double cash, int source, double coin){
			    // An out-of-range source throws before anything reaches AndroidSdkHelper.
			    if (source < 1 || source > 100)
			    {
				    throw new ArgumentException();
			    }
			    AndroidSdkHelper.Pay(cash, source, coin);
		    }

		    /// <summary>
		    /// 内建支付事件参数。
		    /// </summary>
		    /// <param name="cash">实际支付的金额，必须为正。</param>
		    /// <param name="source">支付渠道，范围 [1, 100]。</param>
		    /// <param name="item">支付得到的虚拟币数量。仅在billing模式为ByItem（即按虚拟币支付）时填写。</param>
		    /// <param name="amount">支付道具数量</param>
		    /// <param name="price">支付的虚拟币</param>
		    public static void Event_Pay(double cash, int source, string item, int amount, float price){
			    Singleton<AnalysisManager>.Instance.BuyItem_Money(item, price);
		    }
		    
		    /// <summary>
		    /// 自定义消费事件。
		    /// </summary>
		    /// <param name="item">所购买物品(道具)的名字</param>
		    /// <param name="amount">物品(道具)数量；若物品只购买一次，可填0</param>
		    /// <param name="price">价格</param>
		    public static void Event_BuyItem(string item, int amount, float price){
				// The cast truncates, e.g. a price of 99.9 is reported as 99.
				Singleton<AnalysisManager>.Instance.BuyItem_Gold(item, (int) price);
		    }

		    /// <summary>
		    /// 自定义关卡事件。
		    /// </summary>
		    /// <param name="level">
		    /// 游戏进入的某个关卡名称（例如：map_01, map_02）
		    /// </param>
		    public static void StartLevel(string level){
		    AndroidSdkHelper.StartLevel(level);
		    }

		    /// <summary>
		    /// 自定义关卡完成事件。
		    /// </summary>
		    /// <param name="level">
		    /// 游戏进入的某个关卡名称（例如：map_01, map_02）
		    /// </param>
		    public static void FinishLevel(string level){
		    AndroidSdkHelper.FinishLevel(level);
		    }
		    /// <summary>
		    /// 自定义未通关事件。
		    /// </summary>
		    /// <param name="level">
		    /// 游戏进入的某个关卡名称（例如：map_01, map_02）
		    /// </param>
		    public static void FailLevel(string level){
		    AndroidSdkHelper.FailLevel(level);
		    }
		    
	#region SDK通信接口

	/// <summary>
	/// Message names SDKCallback matches against the text before the first colon.
	/// </summary>
	public const string PL_INIT = "PL_INIT";
	public const string PL_Rate = "PL_Rate";
	public const string PL_Follow = "PL_Follow";
	public const string PL_CollectionData = "PL_CollectionData";
	public const string PL_GetBuild = "PL_GetBuild";
	public const string PL_GetOnlineBuild = "PL_GetOnlineBuild";
	public const string PL_DeviceInfo = "PL_DeviceInfo";
	public const string PL_UserInfo = "PL_UserInfo";


	public const string PL_IAP = "PL_IAP";
	public const string PL_CloudInit = "PL_CloudInit";
	public const string PL_CloudUpload = "PL_CloudUpload";
	public const string PL_CloudFetch = "PL_CloudFetch";
	public const string PL_CloudFetchAll= "PL_CloudFetchAll";
	
	public const string PL_Msg = "PL_Msg";
    public const string PL_PostLog = "PL_PostLog";
    
    public const string PL_SetCloudState = "PL_SetCloudState";

    public const string PL_SetShowLog = "PL_SetShowLog";
    public const string PL_SetPostAll = "PL_SetPostAll";

    public const string PL_Test = "PL_Test";
    
	/// <summary>
	/// 平台调用的unity回调
	/// </summary>
	/// <param name="msg"></param>
	public void SDKCallback(string msg)
	{
		// Splits at the first colon only: "PL_GetBuild:1.2.3" sets Global.version to "1.2.3"; a
		// message without a colon makes Substring(0, -1) throw.
		var index = msg.IndexOf(':');
		var name = msg.Substring(0, index);
		// Simple handlers read only the first comma-separated field; IAP, cloud fetch-all and log
		// messages get the unsplit remainder.
		var infos = msg.Substring(index + 1).Split(',');
		switch (name)
		{
			case PL_INIT:
				break;
			case PL_IAP:
				// The remainder keeps its colons, which CallBackMsg splits on.
				IAPManager.CallBackMsg(msg.Substring(index + 1));
				break;
			case PL_Rate:
				ViewBase<WaitView>.TryClose();
				break;
			case PL_GetBuild:	
				Global.version = infos[0];
				break;
			case PL_GetOnlineBuild:	
				Global.OnlineVersion = infos[0];
				break;
			case PL_Msg:
				MessageView.ShowConfirmMessage(LocalizationManager.GetParam(infos[0]), 0);
				break;
			case PL_CloudInit:
				Utils_CloudSave.Instance.CloudInitBack(infos[0]);	
				break;
			case PL_CloudFetch:
				Utils_CloudSave.Instance.CloudDownloadBack(infos[0]);
				break;
			case PL_CloudUpload:
				Utils_CloudSave.Instance.CloudUploadBack(infos[0]);
				break;
			case PL_CloudFetchAll:
				Utils_CloudSave.Instance.AllCloudDownloadBack(msg.Substring(index+1));
				break;
			case PL_DeviceInfo:	
				Global.deviceInfo = infos[0];
				break;
			case PL_UserInfo:	
				Global.UserInfo = infos[0];
				break;
			case PL_PostLog:
				Utils_Log.LogError(msg.Substring(index+1));
				break;
			
			case PL_SetCloudState:
				// Only "1" turns the flag on; any other value turns it off, and the next three
				// switches follow the same rule.
				if (infos[0] == "1")//使用云存档
				{
					GameManager.Instance.UseCloudSave = true;
				}
				else
				{
					GameManager.Instance.UseCloudSave = false;
				}
				break;
			
			case PL_SetShowLog:
				if (infos[0] == "1")
				{
					Utils_Log.OpenDebug = true;
				}
				else
				{
					Utils_Log.OpenDebug = false;
				}
				break;
			case PL_SetPostAll:
				if (infos[0] == "1")
				{
					Utils_Log.PostAll = true;
				}
				else
				{
					Utils_Log.PostAll = false;
				}
				break;
			case PL_Test:
				if (infos[0] == "1")
				{
					GameManager.Instance.UseTest = true;
				}
				else
				{
					GameManager.Instance.UseTest = false;
				}
				break;
			
			default:
				// Any unrecognized name closes the wait view so a pending spinner does not stay
				// open.
				ViewBase<WaitView>.TryClose();
				break;
		}

	}
	#endregion
}
