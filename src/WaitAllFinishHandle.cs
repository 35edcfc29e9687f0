using UnityEngine.Events;

/// <summary>
/// Countdown latch: callBack runs once, when UpdateNum has been called total times in all.
/// </summary>
public class WaitAllFinishHandle
{
    private UnityAction callBack;
    private int total;
    private int finished;

    public WaitAllFinishHandle(UnityAction callBack, int total, int finished = 0)
    {
        this.callBack = callBack;
        this.total = total;
        this.finished = finished;
    }

    public void UpdateNum()
    {
        finished++;
        if (finished == total && callBack != null)
        {
            callBack();
        }
    }
}
