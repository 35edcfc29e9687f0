/// <summary>
/// Hall card access: locked cannot be entered, unlock can be entered.
/// </summary>
public enum HallCardState
{
    locked = 0,//无法进入
    unlock = 1,//可进入
}
