using UnityEngine;

/// <summary>
/// Do not change any of these values without also updating GlobalFontSettings.prefab in Unity!
/// </summary>
public enum SotAFont
{
    /// <summary>
    /// Values are stored by number, so inserting or reordering members changes what saved data
    /// refers to.
    /// </summary>
    Invalid,
    CloisterBlack,
    RoboRegular,
}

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
