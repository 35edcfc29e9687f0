/*
 * Serializable data pairing an action name with its string arguments.
 */
using System;
using UnityEngine;

/// <summary>
/// 基础动作 
/// </summary>
[Serializable]
public class BaseAction
{
    public string name;
    public string[] values;
}
