/*
 * A plain serializable data row whose public fields JsonUtility can fill from a JSON object with
 * matching key names.
 */
using UnityEngine;

[System.Serializable]
public class RewardConfig  {
			
public int ID;
public float CanUseVersion;
public int MapID;
public int commonCard;
public int rareCard;
public int legendaryCard;
public int commonRelics;
public int rareRelics;
public int legendaryRelics;
public int cure;
public int upgrade;
public int remove;
public int minCoin;
public int maxCoin;
public int selectNum;
public int canGetNum;
public int upgradeChance;

}
