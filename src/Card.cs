/*
 * Holds the card definition record and a lazily built singleton cache of all cards from the card
 * table. The first call to any static getter triggers InitDictionary. It decodes the file, parses
 * each non-empty line as a JSON card and passes it to AddParam for the duplicate and version
 * checks. Accepted cards are kept both as objects and as their source JSON text. Callers can take
 * either the shared cached object or a fresh copy rebuilt from that text.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//<protocol>
[Serializable]
public class Card
{
	public int ID;
	public float CanUseVersion;
	public int UpgradeCardID;
	public string CardNameRemarks;
	public string CardShotDescriptionRemarks;
	public string CardDescriptionRemarks;
	public string CardName;
	public string CardShotDescription;
	public string CardDescription;
	public string CardSpritePackage;
	public string CardSprite;
	public CardTypeEnum CardType;
	public CardTargetEnum CardTargetType;
	public int CardTarget;
	public string CardAmmo;
	public Determine Determine;
	public List<string> KeyWords;
	public EventActionTree GetEvent;
	public EventActionTree RemoveEvent;
	public HighActionTree DrawEvent;
	public HighActionTree UseEvent;
	public HighActionTree DropEvent;
	public HighActionTree ConsumeEvent;
	public HighActionTree TurnOffEvent;
	public HighActionTree AddInHandEvent;
	public HighActionTree OutHandEvent;
	public int[] BuffHighActionIDs;
	public int[] FusionTag;
	public string CloneInfo;
}

public class CardDictionary : Singleton<CardDictionary>
{
	private List<Card> ParamList = new List<Card>();
	private Dictionary<int, Card> Table = new Dictionary<int, Card>();
	private Dictionary<int, string> TableStr = new Dictionary<int, string>();
	public CardDictionary()
	{
	}
	public static Card GetNewParam(int key) {if(!isInit){Instance.InitDictionary();} return Instance._GetNewParam(key);}
	public static Card GetParam(int key) {if(!isInit){Instance.InitDictionary();} return Instance._GetParam(key);}
	/// <summary>
	/// A later call does not reread the file: it discards the cached objects and rebuilds Table and
	/// ParamList from the stored JSON text. Edits made to previously returned cards are therefore
	/// dropped, and those references are no longer in the cache.
	/// </summary>
	public void InitDictionary()
	{
		if (!isInit){
			TableStr.Clear();
			Table.Clear();
			ParamList.Clear();
			string[] strs = ReadTable.ReadAllLinesAndDecode("Table/Card.txt");
			for (int i = 0; i < strs.Length; ++i) {
				if (!string.IsNullOrEmpty(strs[i])) {
					try{
						Card p = JsonUtility.FromJson<Card>(strs[i]);
						AddParam(strs[i], p.ID, p);
					}
					catch{
						Debug.LogError(strs[i]);
					}
				}
			}
		}
		else {
			Table.Clear();
			ParamList.Clear();
			foreach(KeyValuePair<int, string> kvp in TableStr){
				Card p = JsonUtility.FromJson<Card>(kvp.Value);
				if (Table.ContainsKey(p.ID)) Debug.LogError(string.Format("出现了重复key:Card,请及时检查", p.ID));
				else { Table.Add(p.ID, p); ParamList.Add(p); }
			}
		}
		isInit = true;
	}
	private void  AddParam(string str, int key, Card value)
	{
		if (Table.ContainsKey(key)) Debug.LogError(string.Format("出现了重复key:{0},请及时检查", key));
		else if (value.CanUseVersion <= Global.version_f) {
			Table.Add(key, value); TableStr.Add(key, str); ParamList.Add(value);
		}
	}
	private Card _GetNewParam(int key) {
		if (TableStr.ContainsKey(key)) return JsonUtility.FromJson<Card>(TableStr[key]);
		Debug.LogError(string.Format("不存在的key:{0}", key));return null;
	}

	private Card _GetParam(int key) 
	{ 
		if (Table.ContainsKey(key)) return Table[key];
		Debug.LogError(string.Format("不存在的key:{0}", key));return null;
	}
	private Card[] _GetParamAll() {
		Card[] list = new Card[Table.Count];
		int index = 0;
		foreach(KeyValuePair<int, Card> kvp in Table) {
			list[index] = kvp.Value; index++;
		} return list;
	}
	public static Card[] GetParamAll() {
		if (!isInit){Instance.InitDictionary();} return Instance._GetParamAll();
	}
	/// <summary>
	/// Hands out the internal list itself, not a copy, so adding or removing entries changes what
	/// every later caller sees.
	/// </summary>
	public static List<Card> GetParamList() {
		if (!isInit){Instance.InitDictionary();} return Instance.ParamList;
	}
	public string[] GetAllTableStr() {
		if (!isInit){Instance.InitDictionary();}
		List<string> AllTableStr = new List<string>();
		foreach (KeyValuePair<int, string> kvp in TableStr) {
			AllTableStr.Add(kvp.Value);
		}
		return AllTableStr.ToArray();
	}

	private static bool isInit = false;
}
//</protocol>
