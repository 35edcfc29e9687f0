/*
 * Works out the unlock and purchase state of main-shop items as numeric codes and opens the
 * matching feedback UI. Codes from 400 up block the action, codes in the 200s allow it, and 500
 * marks an item already unlocked. CaculateItemBuyStateDetermine builds on CaculateLockDetermine,
 * which builds on the stored unlock flag.
 */
using UnityEngine;

public static class MainShopHelper 
{
    /// <summary>
    /// An item counts as unlocked only when its entry, keyed by Shop_ plus its ID, equals 1.
    /// </summary>
    public static bool CheckMainShopItemUnlock(MainShopItemInfo itemInfo)
    {
        // 已知所有解锁物品，直接查询刷新
        return Global.UnlockDatas.GetValue("Shop_" + itemInfo.ID) == 1;
    }

    /// <summary>
    /// Checks unlock conditions in order. A reputation requirement above 0 wins over a determine
    /// condition, and the determine condition is used only when it has a non-empty name. A
    /// shortfall gives 401 or 402, a met condition gives 201 or 202, and 200 means there is no
    /// condition.
    /// </summary>
    public static int CaculateLockDetermine(MainShopItemInfo itemInfo)
    {
        int state = -1;
        if (CheckMainShopItemUnlock(itemInfo))
        {
            state = 500;
        }
        else
        {
            if (itemInfo.UnlockRepute > 0)
            {
                if (Global.Repute < itemInfo.UnlockRepute)
                {
                    state = 401;
                }
                else
                {
                    state = 201;
                }
            }
            else if (itemInfo.UnlockDetermine != null && itemInfo.UnlockDetermine.name != null && itemInfo.UnlockDetermine.name != string.Empty)
            {
                if (! DetermineInterPreter.InterPreter(itemInfo.UnlockDetermine, null, null, null, null, null))
                {
                    state = 402;
                }
                else
                {
                    state = 202;
                }
            }
            else
            {
                state = 200;
            }
        }

        return state;
    }
    /// <summary>
    /// 已知 解锁状态的 商店物品 的 购买购买状态
    /// </summary>
    /// <param name="itemInfo"></param>
    /// <returns></returns>
    public static int CaculateItemBuyStateDetermine(MainShopItemInfo itemInfo)
    {
        // Only lock states below 400 are refined, so a blocked item and an already unlocked one
        // (500) are returned unchanged. The gold price is checked before the real-money price.
        // When neither is above 0, the lock state passes through. A network check result of 0
        // gives 404.
        int state = CaculateLockDetermine(itemInfo);
        if (state < 400)
        {
            if (itemInfo.Gold > 0)
            {
                if (Global.Gold < itemInfo.Gold)
                {
                    state = 403;
                }
                else
                {
                    state = 203;
                }
            } else if (itemInfo.Money > 0)
            {
                if (Utils_NetWork.CheckNetwork() == 0)
                {
                    state = 404;
                }
                else
                {
                    state = 204;
                }
            }
        }
        return state;
    }
    /// <summary>
    ///  食物 声望不足
    /// </summary>
    public static void NotEnoughRepute()
    {
        ViewBase<PlayerStateView>.Instance.NotEnoughRepute();
    }
    /// <summary>
    /// 食物 金币不足
    /// </summary>
    /// <param name="itemInfo">款式</param>
    /// <param name="OnClose">回调 表示关闭当前界面 例如主页，唯一用处 restartChoiceButton</param>
    public static void NotEnoughGold(MainShopItemInfo itemInfo, UnityEngine.Events.UnityAction OnClose)
    {
        ViewBase<CoinShopView>.Instance.Open(itemInfo, OnClose);
        ViewBase<PlayerStateView>.Instance.NotEnoughGold();
    }
    /// <summary>
    ///  食物 解锁条件未满足
    /// </summary>
    /// <param name="lockView">需显示 Tip 的 UI </param>
    /// <param name="itemInfo"></param>
    public static void DetermineFalseTip(Transform lockView, MainShopItemInfo itemInfo)
    {
        // Places the unlock-description tip relative to the lock view's point on the canvas.
        Vector2 pos = Utils_Transform.ConvertUILocalPointToCanvasPoint(Utils_Transform.GetCanvas(), lockView);

        ViewBase<TipView>.Instance.ShowTip(Vector2.zero, 3, pos + new Vector2(120, 125), new Vector2(-120, -60), LocalizationManager.GetParam(itemInfo.UnlockDes), true);
    }
}
