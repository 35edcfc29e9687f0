using System;
using System.Threading;
public class Utils_Thread
{
    /// <summary>
    /// 开启线程操作
    /// </summary>
    /// <param name="DoAction">委托方法</param>
    /// <param name="CallBack">回调方法</param>
    public static void DoSomeThingInThread(Action DoAction, Action CallBack)
    {
        // The thread starts in the constructor, so the object needs no further use.
        RunInThread NewThread = new RunInThread(DoAction, CallBack);
    }
}

/// <summary>
/// 线程关键类
/// </summary>
class RunInThread
{
    private Action DoAction;
    private Action CallBack;
    //实例化一个线程
    private Thread thread;

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="DoAction"></param>
    /// <param name="CallBack"></param>
    public RunInThread(Action DoAction, Action CallBack)
    {
        this.DoAction = DoAction;
        this.CallBack = CallBack;

        // DoAction and CallBack both run on this worker thread, so CallBack must not touch Unity
        // objects.
        thread = new Thread(ThreadWork);
        thread.Start();
    }

    /// <summary>
    /// 线程运转方法
    /// </summary>
    private void ThreadWork()
    {
        // If DoAction throws, CallBack is skipped and the exception text goes to
        // Utils_Time.AddTimeSpan.
        try
        {
            if (DoAction != null)
                DoAction();   //传入方法
            if (CallBack != null)
                CallBack();
        }
        catch (Exception e)
        {
            Utils_Time.AddTimeSpan(e.ToString());
        }
    }
}
