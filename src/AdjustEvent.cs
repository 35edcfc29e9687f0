using System;
using UnityEngine;
[Serializable]
public class AdjustEvent
{
	public int ID;
	public float CanUseVersion;
	public string Platform;
	public string Name;
	public string Key;
	public string Token;
}
