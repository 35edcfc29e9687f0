using UnityEngine;

/// <summary>
/// On the Canvas: records the screen size and the canvas size the UI lays out against.
/// </summary>
public class CanvasScale : MonoBehaviour
{
    public void UpdateScreenInfo()
    {
        Global.ScreenSize = new Vector2(Screen.width, Screen.height);
        Global.ScreenRealSize = GetComponent<RectTransform>().sizeDelta;
    }
}
