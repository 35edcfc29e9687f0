// Stand-in for the app's iOS native bridge (MetaUnity, MetaCallChannel) that Umeng_iOS, Adjust_iOS and
// ApplePurchase call. There is no iOS side here, so each call is accepted and nothing answers.
public static class MetaUnity
{
    public static void invokeMeta(int channel, string json) { }

    public static void GetProductsInfo(string productIds) { }

    public static void BuyItem(string productId) { }

    public static void Restore() { }

    public static void UnFinished() { }
}

/// <summary>The native channel ids Umeng_iOS sends on.</summary>
public enum MetaCallChannel
{
    MetaChannel_CommonFunc = 1,
    MetaChannel_UmengBuy,
    MetaChannel_UmengPay,
    MetaChannel_UmengEvent,
    MetaChannel_UmengEventLabel,
}
