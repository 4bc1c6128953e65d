using UnityEngine;

/// <summary>
/// Do not change any of these values without also updating GlobalFontSettings.prefab in Unity!
/// </summary>
public enum TextColor
{
    /// <summary>
    /// Stored by number in assets and the prefab. Add members only at the end.
    /// </summary>
    TitleBlue,
    HeaderText,
    ConversationText,
    ChatText,
    ConversationMeText,
    ItemUi,
    QuestText,
    DisabledText,
    Pink,
    ErrorText,
    SchematicText,
    GoldText,
    BlueButtonText,
    TrainButtonText,
    ButtonText,
    StatsText,
    StoreText,
    ToNextPipPropertyText,
    YourOfferText,
    IncomingTradeOfferText,
    TradeText,
    ToggleOnText,
    ToggleOffText,
    rawQuestText,
    BlackText
}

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
