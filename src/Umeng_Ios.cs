/*
 * Reports the same analytics on iOS by sending each call through MetaUnity.invokeMeta on its own
 * channel, with the data packed into a JSON string or, for events, plain text.
 */
using UnityEngine;

public class Umeng_iOS : IAnalysis
{

    const string UMENGKEY = "YOUR_UMENG_IOS_APP_KEY";//友盟统计key---请在这里填写友盟的KEY

    public Umeng_iOS()
    {

    }
    public void InitIA()
    {
        MetaUnity.invokeMeta((int)MetaCallChannel.MetaChannel_CommonFunc, "{\"umengKey\":\""+UMENGKEY+"\",\"type\":\""+1+"\"}");
    }

    public void BuyItem_Gold(string item, int gold)
    {
        // The item must not contain a double quote, since values are concatenated without
        // escaping; a gold value of 100 becomes "price":"100".
        MetaUnity.invokeMeta((int)MetaCallChannel.MetaChannel_UmengBuy, "{\"item\":\""+item+"\",\"amount\":\""+1+"\",\"price\":\""+gold+"\"}");

    }


    public void BuyItem_Money(string item, float money)
    {

        MetaUnity.invokeMeta((int)MetaCallChannel.MetaChannel_UmengPay, "{\"cash\":\""+money+"\",\"source\":\""+1+"\",\"item\":\""+item+"\",\"amount\":\""+1+"\",\"price\":\""+money+"\"}");

    }

    public void Event(string eventId)
    {
        MetaUnity.invokeMeta((int)MetaCallChannel.MetaChannel_UmengEvent, eventId);
    }

    public void Event(string eventId, string label)
    {
        MetaUnity.invokeMeta((int)MetaCallChannel.MetaChannel_UmengEventLabel, eventId+","+label);
    }
}
