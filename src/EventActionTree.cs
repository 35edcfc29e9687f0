using System;
using UnityEngine;

/// <summary>
/// 事件发生的动作 
/// chance-几率
/// BaseActions-干的什么
/// </summary>
[Serializable]
public class EventActionTree
{
    public int chance;

    public BaseAction[] baseActions;
}
