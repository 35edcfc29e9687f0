/*
 * Serializable condition data: an id, a name and string arguments.
 */
using System;
using UnityEngine;

/// <summary>
/// 判断条件
/// </summary>
[Serializable]
public class Determine
{
    public int id;
    public string name;
    public string[] values;
}
