/*
 * Serializable world record; JsonUtility fills these public fields from a JSON row whose keys
 * match their names.
 */
using System;
using UnityEngine;

[System.Serializable]
public class WorldConfig
{
    public int ID;
    public float CanUseVersion;
    public string Name;
    public string Des;
    public string Image;
    public string BackGround;
    public string MapBackGround;
    public string EventBackGround;
    public string mainColor;
}
