using System;
using UnityEngine;
using System.Collections.Generic;

//<protocol>
[Serializable]
public class EnemyTeam
{
	public int ID;
	public float CanUseVersion;
	public string EnemyTeamName;
	public string[] EnemyTeamIcons;
	public int[] EnemyIDs;
	public List<int> Modes;
	public List<int> Worlds;
	public string BackGround;
	public int Difficulty;
	public int IsBoss;
	public int PlayState;
}
