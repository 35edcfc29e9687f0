using UnityEngine;

/// <summary>
/// On the UI camera: at 100 pixels a world unit, the camera shows the whole screen height.
/// </summary>
public class CameraScale : MonoBehaviour
{
    public void ReSetCameraSize()
    {
        GetComponent<Camera>().orthographicSize = Screen.height / 200f;
    }
}
