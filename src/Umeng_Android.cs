/*
 * Reports analytics to the Umeng Unity plugin on Android. InitIA starts the session with the key
 * and a fixed channel string, purchases are sent with a quantity of one, and events pass through
 * unchanged.
 */
using UnityEngine;

//安卓版本的友盟统计
public class Umeng_Android : IAnalysis
{
    const string UMENGKEY = "YOUR_UMENG_ANDROID_APP_KEY"; //友盟统计key---请在这里填写友盟的KEY
    public Umeng_Android()
    {

    }
    public void InitIA()
    {
        Umeng.Analytics.Start(UMENGKEY,"Google");
    }

    public void BuyItem_Gold(string item, int gold)
    {
        Umeng.GA.Buy(item, 1, gold);
    }

  
    public void BuyItem_Money(string item,float money)
    {
        Umeng.GA.Pay(money, Umeng.GA.PaySource.BILLING, item, 1, money);
    }

    public void Event(string name)
    {
        Umeng.Analytics.Event(name);
    }
    public void Event(string eventId, string label)
    {
        Umeng.Analytics.Event(eventId, label);
    }
}
