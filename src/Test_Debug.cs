/// <summary>
/// Debug switches for testing runs; all off in play.
/// </summary>
public class Test_Debug : SingletonComponent<Test_Debug>
{
    public bool IsControlEvent;
    public int FixedEventID;
    public bool HasMael;
    public bool IsControlCheckPoint;
    public int FixedCheckPointType;
    public bool MultBuff;
    public bool RewardOnlyCard;
    public bool RewardOnlyRelics;
}
