/*
 * Shared RGBA colour values for text, buttons and damage numbers, plus an instance wrapper around
 * Unity's HTML colour parser.
 */
using UnityEngine;

public class Utils_Color
{ 
    /// <summary>
    /// These are static but not readonly, so assigning one changes the colour for every user of it.
    /// </summary>
    public static Color32 White = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Alpha 0, so this colour is fully transparent.
    /// </summary>
    public static Color32 Empty = new Color32(0, 0, 0, 0);

    public static Color32 Yellow_Text = new Color32(238, 238, 204, 255);
    public static Color32 Gold_Text = new Color32(222, 178, 110, 255);
    public static Color32 Black_Text = new Color32(40, 12, 1, 255);
    public static Color32 Grey_Text = new Color32(106, 108, 106, 255);
    public static Color32 Red_Text = new Color32(206, 37, 14, 255);
	public static Color32 Green_Btn = new Color32(8, 45, 49, 255);
    public static Color32 Green_Text = new Color32(118, 217, 12, 255);
	public static Color32 Green_Btn_NoNetwork = new Color32(155, 148, 146, 255);
    public static Color32 Brown_Text = new Color32(211, 165, 129, 255);
    public static Color32 Damage_White = new Color32(255, 255, 255, 255);
	public static Color32 Damage_Orgine = new Color32(250, 196, 112, 255);
    public static Color32 Damage_Green = new Color32(170, 236, 60, 255);
    public static Color32 Damage_Black = new Color32(38, 27, 16, 255);
    public static Color32 Green_Character = new Color32(66, 122, 126, 255);

    /// <summary>
    /// ColorUtility's success flag is dropped, and callers only receive the out colour.
    /// </summary>
    public void TryParseHtmlString(string colorStr, out Color color)
    {
        ColorUtility.TryParseHtmlString(colorStr, out color);
    }
}
