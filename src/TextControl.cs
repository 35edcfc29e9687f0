/*
 * Shows a label that may carry an inline icon. SetText splits a "[name]" marker out of the string,
 * loads that name as a sprite from the "element" bundle, and narrows and right-aligns the text
 * beside it; without a marker it hides the icon and centers the text. The remaining string goes to
 * the LocalizationListener as a key if one is attached, otherwise straight into the Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextControl : MonoBehaviour
{
    private LocalizationListener locallisnter;
    private Text text;
    private Image icon;

    private void Awake()
    {
        text = transform.Find("Text").GetComponent<Text>();
        icon = transform.Find("Image").GetComponent<Image>();
        // This may be null when the Text child has no LocalizationListener; SetText then writes
        // the string directly.
        locallisnter= transform.Find("Text").GetComponent<LocalizationListener>();
    }

    public void SetText(string str)
    {
        // Only the first '[' and the first ']' count: text before '[' stays and text after ']' is
        // dropped, so "Attack[fire]" gives icon fire and text Attack. A ']' before '[' gives a
        // negative length, and Substring throws.
        int head = str.IndexOf('[');
        int tail= str.IndexOf(']');
        string icon=null;
        if(head!=-1&&tail!=-1)
        {
            icon = str.Substring(head + 1, tail - head - 1);
            str=str.Substring(0, head);
        }
        if (icon != null)
        {
            this.icon.enabled = true;
            this.icon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", icon);
            // Shrinking by 110 and shifting left 55 keeps the left edge in place and pulls the
            // right edge in by 110, freeing that strip.
            this.text.rectTransform.anchoredPosition = new Vector2(-55, 0);
            this.text.rectTransform.sizeDelta = new Vector2(-110, 0);
            this.text.alignment = TextAnchor.MiddleRight;
            
        }
        else
        {
            this.icon.enabled = false;
            this.text.rectTransform.anchoredPosition = new Vector2(0, 0);
            this.text.rectTransform.sizeDelta = new Vector2(0, 0);
            this.text.alignment = TextAnchor.MiddleCenter;
        }
        if (this.locallisnter != null)
        {          
            this.locallisnter.Key = str;
        }
        else
        {
            this.text.text = str; ;
        }
    }

    public void SetText(string str,Color color)
    {
        int head = str.IndexOf('[');
        int tail = str.IndexOf(']');
        string icon = null;
        if (head != -1 && tail != -1)
        {
            icon = str.Substring(head + 1, tail - head - 1);
            str = str.Substring(0, head);
        }
        if (icon != null)
        {
            this.icon.enabled = true;
            this.icon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("element", icon);
            this.text.rectTransform.anchoredPosition = new Vector2(-55, 0);
            this.text.rectTransform.sizeDelta = new Vector2(-110, 0);
            this.text.alignment = TextAnchor.MiddleRight;

        }
        else
        {
            this.icon.enabled = false;
            this.text.rectTransform.anchoredPosition = new Vector2(0, 0);
            this.text.rectTransform.sizeDelta = new Vector2(0, 0);
            this.text.alignment = TextAnchor.MiddleCenter;
        }

        // Parsing and layout match SetText(string); the color is applied before the key or text is
        // set.
        this.text.color = color;

        if (this.locallisnter != null)
        {
            this.locallisnter.Key = str;
        }
        else
        {
            this.text.text = str; ;
        }
    }
}
