using UnityEngine;

/// <summary>
/// Efficiency helpers for getting at font attributes.
/// </summary>
public static class SotAFontExt
{
    public static Font GetFont(this SotAFont font)
    {
        // Returns null while no GlobalFontSettings resource is loaded.
        return (GlobalFontSettingsManager.Settings != null)
            ? GlobalFontSettingsManager.Settings.Font_GetFont(font)
            : null;
    }
}
