/*
 * Sends analytics to several back ends through one list of IAnalysis objects. Init rebuilds that
 * list from the two inspector switches and starts each entry. Every later purchase or event call
 * loops over the list and passes its arguments on unchanged, so each back end gets the same data
 * in the order it was added.
 */
using System.Collections.Generic;
using UnityEngine;


public class AnalysisManager : Singleton<AnalysisManager>
{
    /// <summary>
    /// 统计接口列表
    /// </summary>
    private List<IAnalysis> listIA = new List<IAnalysis>();

    /// <summary>
    /// Both switches are read only inside Init, so changing them afterwards has no effect until
    /// Init runs again.
    /// </summary>
    [Header("统计开关--需要在配置界面进行配置相关key")]
    public bool umengAnalysis = true; //开关--友盟统计
    public bool adjustAnalysis = true; //开关--adjust统计

    /// <summary>
    /// 统计初始化
    /// </summary>
    public void Init()
    {
        // Clearing first keeps a repeated Init from adding a second Umeng or Adjust entry, which
        // would double every report.
        listIA.Clear();

        if (umengAnalysis)
            listIA.Add(new Umeng_Android());
 
        if (adjustAnalysis)
            listIA.Add(new Adjust_Android());

        InitListIA();
    }

    /// <summary>
    /// 初始化列表中的统计接口
    /// </summary>
    public void InitListIA()
    {
        if (listIA == null) return;

        for (int i = 0; i < this.listIA.Count; i++)
        {
            this.listIA[i].InitIA();
        }
    }

    /// <summary>
    /// 购买的GOLD
    /// </summary>
    public void BuyItem_Gold(string name, int gold)
    {
        // Before Init the list is empty, so this and the other forwarding calls do nothing.
        for (int i = 0; i < this.listIA.Count; i++)
        {
            this.listIA[i].BuyItem_Gold(name, gold);
        }
    }

    /// <summary>
    /// 购买的RMB,第二个参数为金额
    /// </summary>
    public void BuyItem_Money(string name, float money)
    {
        for (int i = 0; i < this.listIA.Count; i++)
        {
            this.listIA[i].BuyItem_Money(name, money);
        }
    }

    /// <summary>
    /// 设置事件
    /// </summary>
    public void Event(string name)
    {
        for (int i = 0; i < this.listIA.Count; i++)
        {
            this.listIA[i].Event(name);
        }
    }

    /// <summary>
    /// 设置事件
    /// </summary>
    public void Event(string name, string parameter)
    {
        for (int i = 0; i < this.listIA.Count; i++)
        {
            this.listIA[i].Event(name, parameter);
        }
    }


}
