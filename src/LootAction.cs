using System;
using UnityEngine;

/// <summary>
/// Has no Serializable attribute, unlike the other models, so Unity will not serialize it in
/// inspector fields.
/// </summary>
public class LootAction
{
    public int Type;
    public int Weight;
    public int OptionID;
    public int PayData;
    public string PayDes;
}
