/*
 * Loads the GlobalFontSettings asset from Resources in the static constructor, on first use of the
 * class; LoadSettings loads it again.
 */
using UnityEngine;

public static class GlobalFontSettingsManager
{
    const string SettingsFileName = "GlobalFontSettings";

    static GlobalFontSettings m_settings = null;

    static GlobalFontSettingsManager()
    {
        LoadSettings();
    }

    public static void LoadSettings()
    {
        m_settings = Resources.Load<GlobalFontSettings>(SettingsFileName);
    }

    /// <summary>
    /// Null when Resources.Load finds no matching asset.
    /// </summary>
    public static GlobalFontSettings Settings
    {
        get { return m_settings; }
    }
}
