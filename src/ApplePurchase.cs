/*
 * Implements InAppPurchase on iOS by passing requests to MetaUnity. Product queries send only
 * ProductIDs, purchase, restore and unfinished checks go straight through, and CallBack and
 * ConsumePurchase take no action.
 */
using UnityEngine;

public class ApplePurchase : InAppPurchase
{

    public ApplePurchase()
    {
        return;
    }
    public void InitIAP(string ProductIDs, string ConsumeProductIDs)
    {
        MetaUnity.GetProductsInfo(ProductIDs);
    }

    public void BuyProduct(string id)
    {
        MetaUnity.BuyItem(id);
    }

    public void CallBack(string msg)
    {

    }

    public void ConsumePurchase(string id)
    {

    }

    public void GetAllProduct(string ProductIDs, string ConsumeProductIDs)
    {
        MetaUnity.GetProductsInfo(ProductIDs);
    }


    public void GetAllPurchase()
    {
        MetaUnity.Restore();
    }

    public void UnFinishPurchase()
    {
        MetaUnity.UnFinished();
    }


}
