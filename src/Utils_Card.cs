/*
 * True only when the card's UpgradeCardID exceeds 10000; exactly 10000 gives false.
 */
using UnityEngine;

public class Utils_Card
{
    public static bool CheckCardHasUpgrad(Card card)
    {
        return card.UpgradeCardID > 10000 ? true : false;
    }
}
