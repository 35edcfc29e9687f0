/*
 * Keeps a stack of GameObjects listening for the Escape key and, on each press, sends a Doback
 * message to the most recently added one.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 返回按钮监听事件的管理类
/// </summary>
public class BackListenerManager : SingletonComponent<BackListenerManager>
{
    public List<GameObject> backlistenerList = new List<GameObject>();    //返回按钮监听队列
    private bool isInit;
    public BackListenerManager()
    {
    }
    /// <summary>
    /// 添加监听
    /// </summary>
    /// <param name="listener"></param>
    /// <returns></returns>
    public bool AddListener(GameObject listener)
    {
        // The first AddListener call replaces the list with an empty one, so entries present
        // before it are dropped.
        if (!isInit)
        {
            backlistenerList = new List<GameObject>();
            isInit = true;
        }

        if (!backlistenerList.Contains(listener))
        {
            backlistenerList.Add(listener);
        }
        // The result is false whether or not the listener was added.
        return false;
    }
    /// <summary>
    /// 移除监听
    /// </summary>
    /// <param name="listener"></param>
    /// <returns></returns>
    public bool RemoveListener(GameObject listener)
    {
        bool result = false;
        if (backlistenerList.Contains(listener))
        {
            result = backlistenerList.Remove(listener);
        }
        return result;
    }
    /// <summary>
    /// 每帧检测是否有监听事件
    /// </summary>
    public void Update()
    {
        //监听返回按钮事件
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            DoBack();
        }
    }
    /// <summary>
    /// 事件分发
    /// </summary>
    private void DoBack()
    {
        int count = backlistenerList.Count - 1;
        if (count < 0)
        {
            return;
        }
        // Only the top listener is handled per press; an inactive or destroyed one is popped
        // without a message, so the next press reaches the one below it.
        GameObject listener = backlistenerList[count];
        if (listener != null)
        {
            if (listener.activeSelf)
            {
                listener.SendMessage("Doback");
            }
            else
            {
                backlistenerList.Remove(listener);
            }
        }
        else
        {
            backlistenerList.Remove(listener);
        }
    }
}
