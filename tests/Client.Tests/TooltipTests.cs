/*
 * Tests the tooltip text helpers, the markup wrappers that must keep a name's gender and plural
 * through formatting, and the accent-folding string comparer. The constructor loads a fresh
 * English LanguageManager and stores it in the private static m_instance field through reflection.
 * Dispose writes the saved instance back, so each test formats against English texts and leaves
 * the global manager as it found it. Range and Colored build inputs and the exact markup that
 * assertions compare against. A test that needs a live label creates a GameObject, steps the
 * engine and destroys the object in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Quavolia.Common;
using ShroudDatabase;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Jobs 9-11: tooltip texts, gender-keeping markup, accent- and case-insensitive comparison.</summary>
public class TooltipTests : IDisposable
{
    // Class defaults of GlobalFontSettings (the resource names no colours): Green, Red.
    const string Good = "00FF00", Bad = "FF0000";

    /// <summary>
    /// Reflection handle on LanguageManager's private static m_instance field, used both to save
    /// the active manager and to swap in the English one.
    /// </summary>
    static readonly FieldInfo LanguageInstance = typeof(LanguageManager).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic);
    /// <summary>
    /// Field initializers run before the constructor body, so this captures the manager that was
    /// active before the English one is installed.
    /// </summary>
    readonly object savedLanguage = LanguageInstance.GetValue(null);

    public TooltipTests()
    {
        // Resources are loaded before the instance is stored in the static field, so any lookup
        // through it already finds the English texts.
        var english = new LanguageManager(Language.English, ExternalPartner.None);
        english.LoadResources();
        LanguageInstance.SetValue(null, english);
    }

    public void Dispose()
    {
        // xUnit builds a new class instance for each test and disposes it afterwards, so restoring
        // here keeps one test's language from leaking into the next.
        LanguageInstance.SetValue(null, savedLanguage);
    }

    /// <summary>
    /// Builds integer-formatted range parameters: positiveIsGood decides which sign counts as good,
    /// and sign controls when a leading plus or minus is written.
    /// </summary>
    static RangeTextParameters Range(float min, float max, bool positiveIsGood = true, NumberSignOption sign = NumberSignOption.IncludeIfNegative)
    {
        return new RangeTextParameters { MinValue = min, MaxValue = max, Formatting = NumberFormatting.Int, NumberSignOption = sign, PositiveValuesAreGood = positiveIsGood };
    }

    /// <summary>
    /// Reproduces the helpers' colour markup: [c] keeps the label's own tint from applying and [-]
    /// pops the colour, so nested calls give nested coloured spans.
    /// </summary>
    static string Colored(string color, string text)
    {
        return "[c][" + color + "]" + text + "[-][/c]";
    }

    /// <summary>
    /// NotLocalizedString keeps the literal text, so expected strings can embed "Health" verbatim.
    /// </summary>
    static readonly ILocString Health = new NotLocalizedString("Health");

    // Job 9
    [Fact]
    public void TooltipTextsForStatsRangesAndEffectsOverTime()
    {
        var go = new GameObject("tooltip");
        try
        {
            UILabel label = go.AddComponent<UILabel>();
            label.SetText(TooltipHelper.GetStatEffectOverTimeTooltipText(Health, Range(5, 5), 2f, 2f, 3, 3));
            EngineHost.Step(0.1f);
            // Trace: a tick of 2 seconds times a count of 3 gives "for 6 seconds"; 5 is positive
            // with positiveIsGood, so only the number is wrapped in the good colour and the line
            // itself has no outer colour.
            Assert.Equal(Colored(Good, "5") + " Health every 2 seconds for 6 seconds", label.text);
        }
        finally
        {
            Object.Destroy(go);
        }
    }

    /// <summary>
    /// The cases pin Plural for fractional values: 0.05 and 1.05 map to 0 and 1, 0.5 and 2.5 map to
    /// 2 and 3, and -0.5 maps to -1.
    /// </summary>
    [Theory]
    [InlineData(0.05f, 0)]
    [InlineData(1.05f, 1)]
    [InlineData(0.5f, 2)]
    [InlineData(2.5f, 3)]
    [InlineData(-0.5f, -1)]
    public void PluralFromFloatFollowsTenthsRule(float value, int plural)
    {
        Assert.Equal(plural, new TooltipHelper.RangedTextResult { FloatPluralValue = value }.Plural);
    }

    /// <summary>
    /// Zero is neutral in both directions; otherwise the sign decides, flipped when positiveIsGood
    /// is false, so -3 with false counts as good.
    /// </summary>
    [Theory]
    [InlineData(0f, true, TooltipHelper.ColorOption.Neutral)]
    [InlineData(3f, true, TooltipHelper.ColorOption.Good)]
    [InlineData(3f, false, TooltipHelper.ColorOption.Bad)]
    [InlineData(-3f, true, TooltipHelper.ColorOption.Bad)]
    [InlineData(-3f, false, TooltipHelper.ColorOption.Good)]
    public void ColorOptionFollowsSignAndDirection(float value, bool positiveIsGood, TooltipHelper.ColorOption expected)
    {
        Assert.Equal(expected, TooltipHelper.GetColorOption(value, positiveIsGood));
    }

    [Fact]
    public void UnknownColorOptionFallsBackToNeutral()
    {
        // Casting 99 gives an enum value with no named member; its encoded colour must equal the
        // Neutral one.
        Assert.Equal(TooltipHelper.GetTextColorEncoded(TooltipHelper.ColorOption.Neutral), TooltipHelper.GetTextColorEncoded((TooltipHelper.ColorOption)99));
    }

    /// <summary>
    /// With IncludeIfNegative a range that crosses zero reads "-5 - +10"; IncludeAlways puts the
    /// plus only on the lower end, 0 included; equal ends collapse to one number.
    /// </summary>
    [Theory]
    [InlineData(-5f, 10f, NumberSignOption.IncludeIfNegative, "-5 - +10")]
    [InlineData(5f, 10f, NumberSignOption.IncludeAlways, "+5 - 10")]
    [InlineData(0f, 5f, NumberSignOption.IncludeAlways, "+0 - 5")]
    [InlineData(7f, 7f, NumberSignOption.IncludeAlways, "+7")]
    public void RangeTextSignRules(float min, float max, NumberSignOption sign, string expected)
    {
        Assert.Equal(expected, TooltipHelper.GetRangeText(Range(min, max, true, sign)).ToString());
    }

    [Fact]
    public void ColoredStatLineTakesMaxColourWhileEachEndKeepsItsOwn()
    {
        // For -3..4 the outer span takes the colour of the max, 4, which is good, while each end
        // keeps its own colour: -3 bad, +4 good.
        string text = TooltipHelper.GetStatTooltipTextColored(Health, Range(-3, 4)).ToString();
        Assert.Equal(Colored(Good, Colored(Bad, "-3") + " - " + Colored(Good, "+4") + " Health"), text);
        // The single-value overload with -3 and positiveIsGood true makes both the line and the
        // number bad.
        Assert.Equal(Colored(Bad, Colored(Bad, "-3") + " Health"), TooltipHelper.GetStatTooltipTextColored(-3f, Health, NumberFormatting.Int, NumberSignOption.IncludeIfNegative, true).ToString());
    }

    [Fact]
    public void DurationRangeMultipliesTickLengthByCount()
    {
        // Min multiplies the smaller tick by the smaller count and max the larger by the larger: 2
        // × 4 = 8 and 3 × 5 = 15.
        RangeTextParameters range = TooltipHelper.GetDurationRange(2f, 3f, 4, 5);
        Assert.Equal(8f, range.MinValue);
        Assert.Equal(15f, range.MaxValue);
    }

    /// <summary>
    /// 1 second is singular and 30 plural; a range stays in seconds even at a minute or more, and
    /// only the equal pair 90..90 is written as minutes and seconds.
    /// </summary>
    [Theory]
    [InlineData(1f, 1f, "1 second")]
    [InlineData(30f, 30f, "30 seconds")]
    [InlineData(60f, 120f, "60 - 120 seconds")]
    [InlineData(90f, 90f, "1 minute, 30 seconds")]
    public void DurationTextUsesTimeSpanOnlyForExactMinuteOrMore(float min, float max, string expected)
    {
        Assert.Equal(expected, TooltipHelper.GetDurationTooltipText(TooltipHelper.GetRateRange(min, max)).ToString());
    }

    [Fact]
    public void EffectOverTimeWithoutPositiveTimingFallsBackToPlainTexts()
    {
        RangeTextParameters effect = Range(5, 5);
        // A tick time of 0 drops the periodic clause, so the over-time text equals the plain
        // coloured stat line.
        Assert.Equal(TooltipHelper.GetStatTooltipTextColored(Health, effect).ToString(), TooltipHelper.GetStatEffectOverTimeTooltipText(Health, effect, 0f, 0f, 3, 3).ToString());
        // A count of 0 also drops the timing; the Recover line then gets an outer colour of its
        // own around the already coloured number.
        Assert.Equal(Colored(Good, "Recover " + Colored(Good, "5") + " Health"), TooltipHelper.GetRecoverStatEffectOverTimeTooltipText(Health, effect, 2f, 2f, 0, 0).ToString());
        // Lose with positiveIsGood false makes the positive 5 bad, so both the line and the number
        // use the bad colour.
        Assert.Equal(Colored(Bad, "Lose " + Colored(Bad, "5") + " Health"), TooltipHelper.GetLoseStatEffectOverTimeTooltipText(Health, Range(5, 5, false), 0f, 0f, 1, 1).ToString());
        // A 1 second duration with count 0 falls back to the plain stat text as well.
        Assert.Equal(TooltipHelper.GetStatTooltipTextColored(Health, effect).ToString(), TooltipHelper.GetStatWithDurationTooltipText(Health, effect, 1f, 1f, 0, 0).ToString());
    }

    [Fact]
    public void TimedTextsCarryTheirTimingClauses()
    {
        // A tick of 1 gives the singular "every 1 second"; 1 × 3 gives "for 3 seconds", and the
        // timed form has no outer line colour.
        Assert.Equal("Recover " + Colored(Good, "5") + " Health every 1 second for 3 seconds", TooltipHelper.GetRecoverStatEffectOverTimeTooltipText(Health, Range(5, 5), 1f, 1f, 3, 3).ToString());
        // Ranges carry through: ticks 2..3 times a count of 2 give 4..6 seconds, and -2 with
        // positiveIsGood false is coloured good.
        Assert.Equal("Lose " + Colored(Good, "-2") + " Health every 2 - 3 seconds for 4 - 6 seconds", TooltipHelper.GetLoseStatEffectOverTimeTooltipText(Health, Range(-2, -2, false), 2f, 3f, 2, 2).ToString());
    }

    /// <summary>
    /// The line colour here has no neutral case: zero gives a bad line, while the number keeps
    /// GetColorOption's own choice, which is neutral for zero. Duration 5 × 2 gives 10 seconds.
    /// </summary>
    [Theory]
    [InlineData(0f, 0f, true, Bad, "0")]
    [InlineData(2f, 2f, true, Good, "2")]
    [InlineData(-2f, -2f, false, Good, "-2")]
    public void StatWithDurationLineIsOnlyGoodOrBad(float min, float max, bool positiveIsGood, string lineColor, string number)
    {
        string text = TooltipHelper.GetStatWithDurationTooltipText(Health, Range(min, max, positiveIsGood), 5f, 5f, 2, 2).ToString();
        string numberColor = TooltipHelper.GetTextColorEncoded(TooltipHelper.GetColorOption(max, positiveIsGood));
        Assert.Equal(Colored(lineColor, Colored(numberColor, number) + " Health for 10 seconds"), text);
    }

    // Job 10
    [Fact]
    public void MarkupKeepsGenderThroughFormatting()
    {
        // The plural flag is what makes the "{?0/...}" choice below pick "friends".
        var name = new NameWithGenderString("Ann", CharacterGender.Female, true);
        // Colour is applied inside bold, which is why the expected text nests [c] within [b].
        ILocString marked = TooltipHelper.ApplyBold(TooltipHelper.ApplyTextColor(name, TooltipHelper.ColorOption.Good));
        // The format reads argument 0's gender and plural through both wrappers, choosing "is her"
        // and "friends".
        string text = FormattedLocString.Format(new LocString("{0} {@/is his/is her/} {?0/friend/friends/}"), marked).ToString();
        Assert.Equal("[b]" + Colored(Good, "Ann") + "[/b] is her friends", text);
    }

    [Fact]
    public void EveryWrapperKeepsGenderOrBecomesNotLocalized()
    {
        var name = new NameWithGenderString("Bo", CharacterGender.Female, true);
        var plain = new NotLocalizedString("Bo");
        // Each key is the exact markup the wrapper must produce around "Bo"; the URL wrapper also
        // underlines the link.
        var wrappers = new Dictionary<string, Func<ILocString, ILocString>>
        {
            { "[c][FF0000]Bo[-][/c]", t => TooltipHelper.ApplyTextColor(t, Color.red) },
            { "[c]Bo[/c]", TooltipHelper.IgnoreLabelColor },
            { "[i]Bo[/i]", TooltipHelper.ApplyItalics },
            { "[u]Bo[/u]", TooltipHelper.ApplyUnderline },
            { "[u][url=x]Bo[/url][/u]", t => TooltipHelper.ApplyUrlFormat(t, "x") },
        };
        foreach (var wrapper in wrappers)
        {
            // A gendered input must come back as a NameWithGenderString whose Name holds the
            // markup and whose gender and plural flag are unchanged.
            var gendered = Assert.IsType<NameWithGenderString>(wrapper.Value(name));
            Assert.Equal(wrapper.Key, gendered.Name);
            Assert.Equal(CharacterGender.Female, gendered.Gender);
            Assert.True(gendered.Plural);
            // A plain input instead comes back as a NotLocalizedString equal by value to the same
            // markup.
            Assert.Equal(new NotLocalizedString(wrapper.Key), Assert.IsType<NotLocalizedString>(wrapper.Value(plain)));
        }
    }

    [Fact]
    public void BeginAndEndColorOpenWithoutIgnoringLabelTint()
    {
        // Begin and End emit a bare colour tag with no [c] wrapper, unlike ApplyTextColor, so the
        // label's tint still applies.
        string text = TooltipHelper.BeginTextColor(TooltipHelper.ColorOption.Bad).ToString() + "x" + TooltipHelper.EndTextColor();
        Assert.Equal("[" + Bad + "]x[-]", text);
        Assert.Equal("[url=u]x[/url]", TooltipHelper.BeginUrl("u").ToString() + "x" + TooltipHelper.EndUrl());
    }

    /// <summary>
    /// A null text becomes just the indent spaces; an indent of 0 returns the text as it is;
    /// otherwise every line after a newline gets the prefix too.
    /// </summary>
    [Theory]
    [InlineData(null, 2, "  ")]
    [InlineData("a\nb", 0, "a\nb")]
    [InlineData("a\nb", 2, "  a\n  b")]
    public void IndentPrefixesEveryLine(string text, int indent, string expected)
    {
        Assert.Equal(expected, TooltipHelper.ApplyIndent(text, indent));
    }

    [Fact]
    public void IndentedLocStringLosesGender()
    {
        // The cast selects the ILocString overload; indenting a gendered string returns a
        // NotLocalizedString, so the gender is dropped.
        ILocString indented = TooltipHelper.ApplyIndent((ILocString)new NameWithGenderString("A\nB", CharacterGender.Female), 1);
        Assert.Equal(new NotLocalizedString(" A\n B"), Assert.IsType<NotLocalizedString>(indented));
    }

    // Job 11
    [Fact]
    public void AccentAndCaseInsensitiveComparison()
    {
        // Passing true makes the comparer ignore case as well as accents, so a dictionary keyed
        // through it finds "ZOE emile".
        var names = new Dictionary<string, int>(new DiacriticStringComparer(true)) { { "Zoë Émile", 1 } };
        Assert.True(names.ContainsKey("ZOE emile"));
        // FullName also tolerates leading, trailing and repeated spaces.
        Assert.True(new FullName("  Zoë   Émile ").IsEqualCaseInsensitive("zoe EMILE"));
        // Letters still count after folding: "Emilie" has an extra letter and differs.
        Assert.False(new FullName("Zoë Émile").IsEqualCaseInsensitive("Zoe Emilie"));
    }

    /// <summary>
    /// Compare returns the difference of the first unequal characters after folding: 'a' minus 'c'
    /// is -2, and with case kept 'é' folds to 'e', 32 above 'E'. A shorter prefix sorts first, null
    /// sorts before any string and two nulls are equal.
    /// </summary>
    [Theory]
    [InlineData("a", "c", false, -2)]
    [InlineData("é", "E", false, 'e' - 'E')]
    [InlineData("é", "E", true, 0)]
    [InlineData("ab", "abc", true, -1)]
    [InlineData("abc", "ab", true, 1)]
    [InlineData(null, "a", true, -1)]
    [InlineData("a", null, false, 1)]
    [InlineData(null, null, false, 0)]
    public void CompareGivesCharDifferenceAndOrdersPrefixesAndNulls(string x, string y, bool ignoreCase, int expected)
    {
        Assert.Equal(expected, new DiacriticStringComparer(ignoreCase).Compare(x, y));
    }

    /// <summary>
    /// Only the first maxLength characters count: with 4 the differing fifth letters are ignored
    /// and Ç folds to c. When a string ends before the limit, the shorter one sorts first.
    /// </summary>
    [Theory]
    [InlineData("abcde", "ABÇDX", 4, 0)]
    [InlineData("ab", "abc", 5, -1)]
    [InlineData("abc", "ab", 5, 1)]
    public void SubsetComparesOnlyFirstChars(string x, string y, int maxLength, int expected)
    {
        Assert.Equal(expected, DiacriticStringComparer.CompareIgnoringDiacriticsAndCaseSubset(x, y, maxLength));
    }

    [Fact]
    public void HashAgreesWithEquality()
    {
        // The default constructor keeps case, so hashes match across accents but differ across
        // case, agreeing with equality as a dictionary needs.
        var caseSensitive = new DiacriticStringComparer();
        Assert.Equal(caseSensitive.GetHashCode("Crème"), caseSensitive.GetHashCode("Creme"));
        Assert.NotEqual(caseSensitive.GetHashCode("Creme"), caseSensitive.GetHashCode("creme"));
        Assert.Equal(caseSensitive.GetHashCode(null), caseSensitive.GetHashCode(""));
    }

    [Fact]
    public void RemovingDiacriticsMapsLatin1AndKeepsUnchangedInstance()
    {
        string plain = "Plain text";
        // A string with nothing to fold comes back as the same instance, not a copy.
        Assert.Same(plain, DiacriticStringComparer.RemoveDiacritics(plain));
        Assert.Equal("Creme Brulee", DiacriticStringComparer.RemoveDiacritics("Crème Brûlée"));
        // Only Latin-1 loses its marks; higher chars are just lowered.
        Assert.Equal("ğo", DiacriticStringComparer.ToLowerRemoveDiacritics("ĞÖ"));
    }
}
