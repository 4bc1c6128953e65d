using UnityEngine;

/// <summary>
/// Efficiency helpers for common uses of TextColor enum, plus color-based extensions.
/// </summary>
public static class TextColorExt
{
    public static Color GetColor(this TextColor textColor)
    {
        // White is the fallback while no GlobalFontSettings resource is loaded, so text stays
        // visible.
        return (GlobalFontSettingsManager.Settings != null)
            ? GlobalFontSettingsManager.Settings.GetTextColor(textColor)
            : Color.white;
    }
}
