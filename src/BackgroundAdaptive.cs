/*
 * Scales an Image so it covers the screen, using the larger of the width and height ratios after
 * native sizing.
 */
using UnityEngine;

public class BackgroundAdaptive : MonoBehaviour
{
	public BackgroundAdaptive()
	{
	}

	public void Start()
	{
		UnityEngine.UI.Image image = this.GetComponent<UnityEngine.UI.Image>();
		if (image != null)
		{
			image.SetNativeSize();
			Vector2 rect = image.rectTransform.sizeDelta;
			if ((Global.ScreenRealSize.x / Global.ScreenRealSize.y) > (rect.x / rect.y))
			{
				this.transform.localScale = Vector3.one * (Global.ScreenRealSize.x / rect.x);
			}
			else
			{
				this.transform.localScale = Vector3.one * (Global.ScreenRealSize.y / rect.y);
			}
		}
	}
}
