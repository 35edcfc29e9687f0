/*
 * Builds the set of loot actions offered for a layer from three per-layer config tables read
 * through reflection. Field i of the weight, action and coin configs together describe one action.
 * Only actions whose event option passes its EnableDetermine check for the hero are kept. The
 * first result is drawn by weight from the first three kept actions, and the rest are drawn
 * without repeats from the kept actions after those.
 */
using System.Collections.Generic;

public class LootActionCreater
{
    public static LootAction[] GetLootAction(int Layer, int actionCount)
    {
        List<LootAction> lootActionList = new List<LootAction>();
        LootWeightConfig lootWeightconfig = LootWeightConfigDictionary.GetParam(Layer);
        LootActionConfig lootActionconfig = LootActionConfigDictionary.GetParam(Layer);
        LootCoinConfig lootCoinconfig = LootCoinConfigDictionary.GetParam(Layer);
        // Relies on the three config types listing their fields in the same order, so index i
        // names the same slot in each of them.
        System.Reflection.FieldInfo[] fi_Weight = lootWeightconfig.GetType().GetFields();
        System.Reflection.FieldInfo[] fi_Id = lootActionconfig.GetType().GetFields();
        System.Reflection.FieldInfo[] reward_fi = lootCoinconfig.GetType().GetFields();
        //对于每个属性值
        for (int i = 0; i < fi_Id.Length; i++)
        {
            // These named fields are not action slots and are skipped.
            if (fi_Id[i].Name != "ID" && fi_Id[i].Name != "Layer" && fi_Id[i].Name != "CoinMin" && fi_Id[i].Name != "CoinMax" && fi_Id[i].Name != "CanUseVersion")
            {
                LootAction lootAction = new LootAction();
                lootAction.Type = 0;
                lootAction.Weight = (int)fi_Weight[i].GetValue(lootWeightconfig);
                lootAction.PayData = (int)reward_fi[i].GetValue(lootCoinconfig);
                lootAction.OptionID = (int)fi_Id[i].GetValue(lootActionconfig);
                if (DetermineInterPreter.InterPreter(EventOptionConfigDictionary.GetParam(lootAction.OptionID).EnableDetermine, AdventureData.heroData, AdventureData.heroData, null, null, null))
                {
                    lootActionList.Add(lootAction);
                }
            }
        }
        LootAction[] backaction = new LootAction[actionCount];
        int[] weightArr = new int[3];
        // Needs at least three kept actions. Utils_Mathf.MathfOne returns the index of a weighted
        // pick.
        for (int i = 0; i < 3; i++)
        {
            weightArr[i] = lootActionList[i].Weight;
        }
        int index = Utils_Mathf.MathfOne(weightArr);
        backaction[0] = lootActionList[index];
        for (int i = 1; i < actionCount; i++)
        {
            // Later slots draw only from index 3 onward, and each pick is removed from the list.
            // This needs actionCount - 1 such entries and gives no repeats.
            int[] weightArr_c = new int[lootActionList.Count - 3];
            for (int j = 3; j < lootActionList.Count; j++)
            {
                weightArr_c[j - 3] = lootActionList[j].Weight;
            }
            int index_c = Utils_Mathf.MathfOne(weightArr_c) + 3;
            backaction[i] = lootActionList[index_c];
            lootActionList.RemoveAt(index_c);
        }

        return backaction;
    }

}
