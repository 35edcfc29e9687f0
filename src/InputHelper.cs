/*
 * Static wrappers over Unity input: the position and UI hit-test read the first touch, while press
 * and release read mouse button 0.
 */
using UnityEngine.EventSystems;

public class InputHelper
{
    public static UnityEngine.Vector3 GetMouseOrTouchPoint()
    {
        return UnityEngine.Input.GetTouch(0).position;
    }
    public static bool MouseDownOrTouchPoint()
    {
        return UnityEngine.Input.GetMouseButtonDown(0);
    }
    public static bool MouseUpOrTouchPoint()
    {
        return UnityEngine.Input.GetMouseButtonUp(0);
    }

    public static bool isMouseDownOrTouchPointOnGameObject()
    {
        return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(UnityEngine.Input.GetTouch(0).fingerId);
    }
}
