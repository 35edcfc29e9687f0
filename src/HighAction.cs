using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Plain serializable record filled by JsonUtility; field names must match the JSON keys in each
/// table line.
/// </summary>
[System.Serializable]
public class HighAction 
{
	/// <summary>
	/// ID
	/// </summary>
	public int ID;
	/// <summary>
	/// 可用游戏版本
	/// </summary>
	public float CanUseVersion;
	/// <summary>
	/// 名称
	/// </summary>
	public string Name;
	/// <summary>
	/// 描述
	/// </summary>
	public string Description;
	/// <summary>
	/// IconName
	/// </summary>
	public string IconName;
	/// <summary>
	/// 判定方式
	/// </summary>
	public Determine Determine;
	/// <summary>
	/// 执行动作
	/// </summary>
	public BaseAction[] BaseAction1;
	/// <summary>
	/// 执行动作
	/// </summary>
	public BaseAction[] BaseAction2;
	/// <summary>
	/// 执行动作参数
	/// </summary>
	public string[] BaseActionValues1;
	/// <summary>
	/// 执行动作参数
	/// </summary>
	public string[] BaseActionValues2;
	/// <summary>
	/// 关键词
	/// </summary>
	public List<string> Keywords;
	/// <summary>
	/// 施放基础动作计数
	/// </summary>
	public string WorkTriggerName ;
	/// <summary>
	/// 消耗基础动作计数
	/// </summary>
	public string CostTriggerName ;
	/// <summary>
	/// 施放动作目标
	/// </summary>
	public int ActionTarget;
	/// <summary>
	/// Buff目标
	/// </summary>
	public int BuffTarget;
	/// <summary>
	/// 施放动作准备时间
	/// </summary>
	public string PreActionWorkTime;
	/// <summary>
	/// 施放Buff准备时间
	/// </summary>
	public string PreBuffDuration;	
	/// <summary>
	/// Buff施放特效
	/// </summary>
	public string BuffOnVfx;
	/// <summary>
	/// 准备特效
	/// </summary>
	public string PreheatingVfx;
	/// <summary>
	/// 准备特效位置选择
	/// </summary>
	public int PreheatingVfxPos;
	/// <summary>
	/// 目标准备特效
	/// </summary>
	public string TargetVfx;
	/// <summary>
	/// 动作类型
	/// </summary>
	public int VfxType;
	/// <summary>
	/// 动作起始延时
	/// </summary>
	public float StartDelay;
	/// <summary>
	/// 动作序列间隔
	/// </summary>
	public float ActionInterval;
	/// <summary>
	/// 动作结束延后
	/// </summary>
	public float ActionDelay;
	/// <summary>
	/// 高级动作执行时间
	/// </summary>
	public int actionWorkTime;
	/// <summary>
	/// Buff持续时间
	/// </summary>
	public int BuffDuration;
	/// <summary>
	/// 临时变量
	/// 当前行动值上下文
	/// </summary>
	public int currentWordActionValue;
	/// <summary>
	/// 临时变量
	/// 来源卡片
	/// </summary>
	public string SourceCard;
	
}
