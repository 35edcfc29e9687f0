using System;
using UnityEngine;

/// <summary>
/// 全局Buff（负类型Debuff）
/// WorkTriggerName-work类中的方法
/// determine-什么时任务状态程
/// baseActions-执行什么作判断
/// </summary>
[Serializable]
public class GlobalBuff
{
    public string WorkTriggerName;
    public Determine determine;
    public BaseAction[] baseActions;
}
