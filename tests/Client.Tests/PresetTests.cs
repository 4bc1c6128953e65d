/*
 * Tests font and text colour lookups, colour references through chained ColorAsset objects, and
 * LabelSettings and ButtonSettings presets applied to labels and buttons through parent chains.
 * Every test builds its assets in memory: Asset creates and tracks a ScriptableObject, Fill gives
 * its null serializable fields instances, With writes named private fields, and On builds an
 * enabled setting object. The constructor subscribes to the engine log so tests can assert on
 * error messages. Dispose unsubscribes, destroys every tracked object and reloads the global font
 * settings, because some tests replace them through the private static field.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using ColorType = ColorAsset.SerializedColor.ColorType;

/// <summary>Jobs 12-15: fonts and text colours, colour references, label and button presets.</summary>
public class PresetTests : IDisposable
{
    /// <summary>
    /// DeclaredOnly limits each lookup to one type level, so With and Fill walk BaseType themselves
    /// to reach fields declared on base classes.
    /// </summary>
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    /// <summary>
    /// Private static m_settings of GlobalFontSettingsManager; tests write it directly to install
    /// an in-memory GlobalFontSettings or null without LoadSettings, and Dispose reloads to undo
    /// that.
    /// </summary>
    static readonly FieldInfo SettingsField = typeof(GlobalFontSettingsManager).GetField("m_settings", BindingFlags.Static | BindingFlags.NonPublic);

    /// <summary>
    /// Every asset and GameObject made through Asset or Component, so Dispose can destroy them and
    /// nothing carries over to the next test.
    /// </summary>
    readonly List<Object> created = new List<Object>();
    /// <summary>
    /// Messages of Error-type log entries only; tests check them with Contains or Exists.
    /// </summary>
    readonly List<string> errors = new List<string>();

    public PresetTests()
    {
        // xUnit makes a fresh instance per test, so each list only sees logs raised while its own
        // test runs.
        Application.logMessageReceived += OnLog;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        foreach (Object obj in created)
            Object.Destroy(obj);
        // Restores the resource-backed settings after tests that set m_settings to an in-memory
        // asset or to null.
        GlobalFontSettingsManager.LoadSettings();
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        // Warnings and plain logs are ignored, so assertions on errors are not disturbed by other
        // output.
        if (type == LogType.Error)
            errors.Add(condition);
    }

    /// <summary>Sets serialized fields by name, searching base classes, as an asset would.</summary>
    static T With<T>(T target, params object[] namesAndValues)
    {
        // The array holds name, value pairs; for example ("m_colorType", Custom, "m_color", red)
        // sets two fields in two passes.
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            FieldInfo field = null;
            // Starts at the runtime type and climbs until a level declares the name; a name that
            // no level declares ends with t null and the lookup throws.
            for (Type t = target.GetType(); field == null; t = t.BaseType)
                field = t.GetField((string)namesAndValues[i], Fields);
            field.SetValue(target, namesAndValues[i + 1]);
        }
        // Returns the same instance so calls can nest, as On and the colour helpers do.
        return target;
    }

    /// <summary>
    /// Gives every null serializable-class field a fresh instance, as the engine's loader does for
    /// an asset, so disabled settings are present.
    /// </summary>
    static object Fill(object target)
    {
        // Stops at ScriptableObject so engine base types are left alone; the null check ends the
        // walk for plain classes whose chain reaches object.
        for (Type t = target.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(Fields))
            {
                Type type = field.FieldType;
                // Only null fields of serializable reference types are filled; strings and
                // UnityEngine.Object references such as parent presets or colour assets stay null.
                if (field.GetValue(target) == null && type.IsSerializable && type.IsClass && type != typeof(string) && !typeof(Object).IsAssignableFrom(type))
                    field.SetValue(target, Fill(Activator.CreateInstance(type, true)));
            }
        }
        return target;
    }

    /// <summary>
    /// Fill runs before With so the given values replace the fresh default instances rather than
    /// being overwritten by them.
    /// </summary>
    T Asset<T>(params object[] namesAndValues) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        created.Add(asset);
        return With((T)Fill(asset), namesAndValues);
    }

    /// <summary>
    /// Builds a setting with m_enabled set to true before the named values; it is not tracked
    /// because it is not an engine object.
    /// </summary>
    static T On<T>(params object[] namesAndValues)
    {
        return With(With((T)Fill(Activator.CreateInstance(typeof(T), true)), "m_enabled", true), namesAndValues);
    }

    /// <summary>
    /// Custom, Text and Ref each build a SerializedColor of one kind by setting m_colorType and the
    /// field that kind reads.
    /// </summary>
    static ColorAsset.SerializedColor Custom(Color color)
    {
        return With(new ColorAsset.SerializedColor(), "m_colorType", ColorType.Custom, "m_color", color);
    }

    static ColorAsset.SerializedColor Text(TextColor color)
    {
        return With(new ColorAsset.SerializedColor(), "m_colorType", ColorType.StandardTextColor, "m_textColor", color);
    }

    static ColorAsset.SerializedColor Ref(ColorAsset asset)
    {
        return With(new ColorAsset.SerializedColor(), "m_colorType", ColorType.ColorAsset, "m_colorAsset", asset);
    }

    T Component<T>() where T : Component
    {
        // The GameObject is tracked rather than the component, so Dispose destroys both.
        var go = new GameObject(typeof(T).Name);
        created.Add(go);
        return go.AddComponent<T>();
    }

    // Job 12
    [Fact]
    public void FontAndTextColourFromGlobalFontSettingsResource()
    {
        GlobalFontSettingsManager.LoadSettings();
        // Loads the real resource, so the names asserted below come from it.
        Assert.Equal("GlobalFontSettings", GlobalFontSettingsManager.Settings.name);
        // The resource names the fonts and no colours, so the colour class defaults stand.
        Assert.Equal(NGUIText.ParseColor("FFE4A3"), TextColor.Cream.GetColor());
        Assert.Equal("Fonts_Fancy", SotAFont.Fancy.GetFont().name);
        UILabel label = Component<UILabel>();
        // A preset with only the font setting enabled and no parent.
        Asset<LabelSettings>("m_font", On<LabelSettings.FontSetting>("m_sotaFont", SotAFont.Fancy)).Apply(label);
        Assert.Same(SotAFont.Fancy.GetFont(), label.trueTypeFont);
    }

    [Fact]
    public void TextColourDefaultsKeepEnumNumberingAndFallBackToWhite()
    {
        GlobalFontSettingsManager.LoadSettings();
        // Orange is expected to be the midpoint of Color.yellow and Color.red.
        Assert.Equal(Color.Lerp(Color.yellow, Color.red, 0.5f), TextColor.Orange.GetColor());
        Assert.Equal(Color.yellow, TextColor.Yellow.GetColor());
        Assert.Equal(new Color(0.75f, 0.75f, 0.75f), TextColor.LightGray.GetColor());
        Assert.Equal(new Color(0.75f, 0.75f, 1f), TextColor.LightBlue.GetColor());
        Assert.Equal(Color.white, TextColor.Default.GetColor());
        // 99 is no TextColor member, so the result is white and an error is logged.
        Assert.Equal(Color.white, ((TextColor)99).GetColor());
        Assert.Contains("Unrecognized TextColor: 99", errors);
    }

    [Fact]
    public void FontsComeFromLoadedSettingsAndNothingWithoutThem()
    {
        var runic = new Font();
        // Only Fonts_Runic and TextColor_Gray are set on the installed settings.
        SettingsField.SetValue(null, Asset<GlobalFontSettings>("Fonts_Runic", runic, "TextColor_Gray", Color.blue));
        Assert.Same(runic, SotAFont.Runic.GetFont());
        Assert.Equal(Color.blue, TextColor.Gray.GetColor());
        // An undefined font number gives null rather than a fallback font.
        Assert.Null(((SotAFont)99).GetFont());

        // With no settings loaded at all, fonts are null and colours fall back to white.
        SettingsField.SetValue(null, null);
        Assert.Null(SotAFont.Runic.GetFont());
        Assert.Equal(Color.white, TextColor.Gray.GetColor());
    }

    // Job 13
    [Fact]
    public void ColourReferencesResolveThroughChainedAssets()
    {
        ColorAsset red = Asset<ColorAsset>("m_color", Custom(Color.red));
        ColorAsset alias = Asset<ColorAsset>("m_color", Ref(red));
        Assert.Equal(Color.red, alias.Color);
        // SerializedColor converts implicitly to Color, which the null cast below also relies on.
        Color green = Text(TextColor.Green);
        Assert.Equal(TextColor.Green.GetColor(), green);
    }

    [Fact]
    public void BrokenColourReferencesShowMagentaAndNullIsClear()
    {
        // A reference to a null asset and an unknown colour type both resolve to magenta, while a
        // null SerializedColor converts to clear.
        Assert.Equal(Color.magenta, Ref(null).Color);
        Assert.Equal(Color.magenta, With(new ColorAsset.SerializedColor(), "m_colorType", (ColorType)99).Color);
        Assert.Equal(Color.clear, (Color)(ColorAsset.SerializedColor)null);
    }

    [Theory]
    [InlineData(10, false)]
    [InlineData(11, true)]
    public void ChainsPastTenLevelsGiveMagenta(int assets, bool tooDeep)
    {
        ColorAsset.SerializedColor color = Custom(Color.cyan);
        // Each pass wraps the previous colour in a new asset and a reference to it, so with assets
        // = 10 the outer reference crosses 10 assets to reach cyan and resolves; with 11 it gives
        // magenta and logs "Exceeded 10 levels".
        for (int i = 0; i < assets; i++)
            color = Ref(Asset<ColorAsset>("m_color", color));
        Assert.Equal(tooDeep ? Color.magenta : Color.cyan, color.Color);
        Assert.Equal(tooDeep, errors.Exists(e => e.Contains("Exceeded 10 levels")));
    }

    [Fact]
    public void CycleStopsWithMagenta()
    {
        ColorAsset loop = Asset<ColorAsset>();
        // The asset must exist before its colour can point at itself, so the self-reference is set
        // after creation.
        With(loop, "m_color", Ref(loop));
        Assert.Equal(Color.magenta, loop.Color);
    }

    // Job 14
    [Fact]
    public void LabelPresetsApplyThroughParentChain()
    {
        Font standard = new Font(), fancy = new Font();
        // Two distinct fonts make it visible by identity which preset's font was applied.
        SettingsField.SetValue(null, Asset<GlobalFontSettings>("Fonts_Standard", standard, "Fonts_Fancy", fancy));
        ColorAsset blue = Asset<ColorAsset>("m_color", Custom(Color.blue));
        LabelSettings parent = Asset<LabelSettings>(
            "m_font", On<LabelSettings.FontSetting>("m_sotaFont", SotAFont.Standard),
            "m_fontSize", On<LabelSettings.FontSizeSetting>("m_fontSize", 12),
            "m_maxLines", On<LabelSettings.MaxLinesSetting>("m_maxLines", 3));
        // The child overrides font and size and adds a colour; max lines are set only on the
        // parent, so the label should get 3 from it.
        LabelSettings child = Asset<LabelSettings>("m_parentSettings", parent,
            "m_font", On<LabelSettings.FontSetting>("m_sotaFont", SotAFont.Fancy),
            "m_fontSize", On<LabelSettings.FontSizeSetting>("m_fontSize", 24),
            "m_color", On<LabelSettings.ColorSetting>("m_color", Ref(blue)));
        UILabel label = Component<UILabel>();
        // A bitmap font is set first so the test can see that applying a true-type font clears it.
        label.bitmapFont = Component<UIFont>();

        child.Apply(label);
        // The label is read only after the host is stepped by 0.1.
        EngineHost.Step(0.1f);

        Assert.Same(fancy, label.trueTypeFont);
        Assert.Null(label.bitmapFont);
        Assert.Equal(24, label.fontSize);
        Assert.Equal(3, label.maxLineCount);
        Assert.Equal(Color.blue, label.color);
        // HasMaxLinesSetting is true although only the parent enables it, while no level enables
        // an effect.
        Assert.True(child.HasMaxLinesSetting);
        Assert.False(child.HasEffectSetting);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AncestorFontIsSkippedWhenADescendantSetsOne(bool childFont)
    {
        GlobalFontSettingsManager.LoadSettings();
        // A's font cannot be looked up, so applying it logs an error.
        LabelSettings a = Asset<LabelSettings>("m_font", On<LabelSettings.FontSetting>("m_sotaFont", (SotAFont)99));
        LabelSettings b = Asset<LabelSettings>("m_parentSettings", a, "m_fontSize", On<LabelSettings.FontSizeSetting>("m_fontSize", 30));
        LabelSettings c = Asset<LabelSettings>("m_parentSettings", b);
        // Replaces C's font setting with one whose enabled flag is the parameter; when it is true,
        // A's font is skipped and nothing is logged, while font size 30 comes from B in both
        // cases.
        With(c, "m_font", With(new LabelSettings.FontSetting(), "m_enabled", childFont));
        UILabel label = Component<UILabel>();

        c.Apply(label);

        Assert.Equal(!childFont, errors.Contains("Unrecognized SotAFont: 99"));
        Assert.Equal(30, label.fontSize);
    }

    // Job 15
    [Fact]
    public void ButtonPresetsApplyThroughParentChain()
    {
        ColorAsset green = Asset<ColorAsset>("m_color", Custom(Color.green));
        ButtonSettings parent = Asset<ButtonSettings>(
            "m_transition", On<ButtonSettings.TransitionDurationSetting>("m_duration", 0.5f),
            "m_hover", On<ButtonSettings.HoverColorSetting>("m_color", Custom(Color.red)),
            "m_pressed", On<ButtonSettings.PressedColorSetting>("m_color", Custom(Color.red)));
        ButtonSettings child = Asset<ButtonSettings>("m_parentSettings", parent,
            "m_hover", On<ButtonSettings.HoverColorSetting>("m_color", Ref(green)),
            "m_pressed", With(new ButtonSettings.PressedColorSetting(), "m_color", Custom(Color.blue)),
            "m_disabled", On<ButtonSettings.DisabledColorSetting>("m_color", Text(TextColor.Gray)));
        UIButton button = Component<UIButton>();

        child.Apply(button);
        EngineHost.Step(0.1f);

        Assert.Equal(0.5f, button.duration);
        // Hover comes from the child's reference to the green asset, overriding the parent's red.
        Assert.Equal(Color.green, button.hover);
        Assert.Equal(Color.red, button.pressed);
        Assert.Equal(TextColor.Gray.GetColor(), button.disabledColor);
        Assert.True(child.HasTransitionSetting);
    }
}
