/// <summary>
/// Values start at 1, so default(AnchorDir), which is zero, matches no member.
/// </summary>
public enum AnchorDir
{
    LeftTop = 1,
    LeftBottom = 2,
    RightTop = 3,
    RightBottom = 4,
    TopCenter = 5,
    BottomCenter = 6,
}
