using UnityEngine;
using System;

/// <summary>
/// 选项
/// optionID/对应option
/// option中随机带有的一个event
/// </summary>
[Serializable]
public class RandomEventOptions
{
    public int chance;

    public int[] EventOptionsID;
}
