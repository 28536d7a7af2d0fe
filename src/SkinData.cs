/*
 * Gives skins their background color. GetBgrColor returns a light gray in day mode or a dark gray
 * otherwise, but only when isHaveBgrColor is set; otherwise it returns white.
 */
using UnityEngine;

public class SkinData
{
    Sprite blockSprite;
    Sprite bgrSprite;

    public bool isHaveBgrColor = false;

    public SkinData(string blockNameVal)
    {

    }

    public SkinData(string blockNameVal, string blockDayNameVal, string bgrNameVal, string bgrDayNameVal)
    {

    }

    static Sprite tileSpritePrefab;

    static Sprite tileSpriteBgrPrefab;

    public Color GetBgrColor()
    {
        // The day/night choice is read from ThemeModeController on each call, so the result
        // follows theme changes without rebuilding the skin.
        if (isHaveBgrColor)
        {
            if (ThemeModeController.IsDayMode())
            {
                return Utilities.hexToColor("#DADADA");
            } else {
                return Utilities.hexToColor("#444444");
            }
        } else {
            return Color.white;
        }
    }
}
