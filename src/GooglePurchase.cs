/*
 * Implements InAppPurchase on Android by sending named commands and product IDs to native code
 * through UnityCallAndroid. Replies come back as text in CallBack. Each reply is split into a
 * numeric type before the first colon and a payload after it. CallBack only appends the outcome of
 * each step to an in-memory log string.
 */
using UnityEngine;

public class GooglePurchase : InAppPurchase
{
    public GooglePurchase()
    {
        return;
    }


    public void InitIAP(string ProductIDs, string ConsumeProductIDs)
    {
        Debug.Log("GooglePurchase InitIAP");
        // Both ID lists are handed over here, while GetAllProduct later sends only the command
        // name and ignores its arguments.
        UnityCallAndroid.Instance().CallAndroid("InitBilling", ProductIDs, ConsumeProductIDs);
    }

    public void GetAllProduct(string ProductIDs, string ConsumeProductIDs)
    {
        UnityCallAndroid.Instance().CallAndroid("QueryAllProduct");
    }

    public void GetAllPurchase()
    {
        UnityCallAndroid.Instance().CallAndroid("QueryAllPurchase");
    }

    public void BuyProduct(string ProductID)
    {
        UnityCallAndroid.Instance().CallAndroid("BuyProduct", ProductID);
    }

    public void ConsumePurchase(string ProductID)
    {
        UnityCallAndroid.Instance().CallAndroid("ConsumePurchase", ProductID);
    }

    public void UnFinishPurchase()
    {
        UnityCallAndroid.Instance().CallAndroid("QueryUnFinish");
    }

    string logMsg = string.Empty;
    public void AddLog(string log)
    {
        // Each entry is prefixed with a newline, so the text starts with an empty line, and the
        // string grows with every call without being trimmed.
        logMsg = logMsg + "\n" + log;
    }

    public void CallBack(string msg)
    {
        //表态类型 ： 信息
        AddLog("Msg:"+ msg);

        // A message without a colon gives index -1 and makes Substring throw, and a non-numeric
        // prefix makes int.Parse throw, so the native side must send type:payload.
        int index = msg.IndexOf(':');
        int type = int.Parse(msg.Substring(0,index));
        string data = msg.Substring(index + 1);
        // For "2:0,abc", type is 2, data is "0,abc" and arrayMsg[0] is "0", which selects the
        // success branch below.
        string[] arrayMsg = data.Split(',');

        switch (type)
        {
            case 1://返回初始化情况
                if (data=="0")
                {
                    AddLog("InitSuccess");
                }
                else
                {
                    AddLog("InitFail");
                }
                break;
            case 2://获取全部商品
                switch (arrayMsg[0])
                {
                    case "0":
                        AddLog("GetAllProductInfosSuccess");
                        break;
                    case "1":
                        AddLog("GetAllProductInfosFail:" + data);
                        break;
                    case "2":
                        AddLog("GetAllProductInfosError");
                        break;
                    default:
                        break;
                }
                break;
            case 3://获取所有已购买的
                switch (arrayMsg[0])
                {
                    case "0":
                        AddLog("GetAllProductInfosSuccess");
                        break;
                    case "1":
                        AddLog("GetAllProductInfosFail:" + data);
                        break;
                    case "2":
                        AddLog("GetAllProductInfosError");
                        break;
                    default:
                        break;
                }
                break;
            case 4://购买的状态
                // Unlike types 2 and 3, this compares the whole payload, so "4:0" logs success
                // while "4:0,x" matches no case and logs nothing.
                switch (data)
                {
                    case "0":
                        AddLog("购买成功");
                        break;
                    case "1":
                        AddLog("购买失败，:" + data);
                        break;
                    case "2":
                        AddLog("购买出错，:" + data);
                        break;
                    default:
                        break;
                }
                break;
            case 5://购买完成后，是否发货，服务器端确认扣费后进行发货，返回发货情况，
                switch (data)
                {
                    case "0":
                        AddLog("发货");
                        break;
                    case "1":
                        AddLog("消耗失败，:" + data);//返回json数据
                        break;
                    default:
                        break;
                }
                break;
            case 6:
                break;
            case 10:
                break;
            default:
                break;
        }

    }
}
