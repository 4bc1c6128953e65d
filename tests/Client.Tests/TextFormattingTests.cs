/*
 * Tests localised text formatting: plural {?n/…/} and gender {@n/…/} placeholders through
 * FormattedLocString, plural form choice per culture, and TimeSpan, number and KeyCode formatting.
 * The constructor saves LanguageManager's private static instance and the thread culture, then
 * sets the invariant culture and English through LocalisationTests.UseLanguage. Dispose restores
 * both, so language and culture changes made inside a test do not reach the next one. Format wraps
 * the format in NotLocalizedString and returns the text as formatted, with placeholders filled
 * from the arguments.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using Quavolia.Common;
using UnityEngine;
using Xunit;
using Gender = ShroudDatabase.CharacterGender;

/// <summary>
/// Jobs 5-8: plural and gender formatting, time spans, numbers and key names as text.
/// </summary>
public class TextFormattingTests : IDisposable
{
    /// <summary>
    /// The instance is read during field initialisation, before the constructor calls UseLanguage,
    /// so the value held before the test is the one restored.
    /// </summary>
    private static readonly FieldInfo InstanceField =
        typeof(LanguageManager).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static);
    private readonly object savedInstance = InstanceField.GetValue(null);
    private readonly CultureInfo savedCulture = Thread.CurrentThread.CurrentCulture;

    public TextFormattingTests()
    {
        // Fixes the group separator as a comma and the decimal point as a dot for number output,
        // until FormatsNumbers switches to de-DE.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        LocalisationTests.UseLanguage(Language.English);
    }

    public void Dispose()
    {
        InstanceField.SetValue(null, savedInstance);
        Thread.CurrentThread.CurrentCulture = savedCulture;
    }

    private static string Format(string format, params object[] args)
    {
        return FormattedLocString.Format(new NotLocalizedString(format), args).LocalizedText;
    }

    // Job 5
    [Fact]
    public void FormatsPluralAndGender()
    {
        LocalisationTests.UseLanguage(Language.Russian);
        var hero = new NameWithGenderString("Anna", Gender.Female);
        // {1} inserts the name, {@1/…/} picks a form by parameter 1's gender, and {?0/…/} picks a
        // plural form by parameter 0's count: 5 takes the third form and 22 the second.
        const string format = "{1} {@1/нашёл/нашла/} {0}{?0/ файл/ файла/ файлов/}";
        Assert.Equal("Anna нашла 5 файлов", Format(format, 5, hero));
        Assert.Equal("Anna нашла 22 файла", Format(format, 22, hero));
    }

    /// <summary>One row per plural family branch: culture, count, expected form index.</summary>
    [Theory]
    [InlineData("en", 1, 0)]
    [InlineData("en", 0, 1)]
    [InlineData("fr", 0, 0)]
    [InlineData("fr", 2, 1)]
    [InlineData("pt-BR", 0, 0)]
    [InlineData("pt-PT", 0, 1)]
    [InlineData("lv", 21, 0)]
    [InlineData("lv", 11, 1)]
    [InlineData("lv", 0, 2)]
    [InlineData("ga", 2, 1)]
    [InlineData("ga", 3, 2)]
    [InlineData("ro", 0, 1)]
    [InlineData("ro", 112, 1)]
    [InlineData("ro", 20, 2)]
    [InlineData("lt", 5, 1)]
    [InlineData("lt", 12, 2)]
    [InlineData("ru", 21, 0)]
    [InlineData("ru", 24, 1)]
    [InlineData("ru", 5, 2)]
    [InlineData("ru", 12, 2)]
    [InlineData("cs", 4, 1)]
    [InlineData("cs", 22, 2)]
    [InlineData("pl", 21, 2)]
    [InlineData("pl", 22, 1)]
    public void PluralFormsPerCultureFamily(string culture, int count, int form)
    {
        // The forms in "{?/0/1/2/}" are their own indexes, so the output names the chosen form;
        // with no index after ? the first argument is the count.
        string text = LocStringFormatting.GetPluralsTxtFormat(
            new CultureInfo(culture), CultureInfo.InvariantCulture, "{?/0/1/2/}", new object[] { count });
        Assert.Equal(form.ToString(), text);
    }

    [Theory]
    [InlineData("[ff0000]1[-]", "car")]  // colour tags are skipped
    [InlineData("[a[b]]1", "car")]       // nested tags
    [InlineData("1,001", "cars")]        // group separators ignored
    [InlineData("0.5", "car")]           // a fraction below one is singular
    [InlineData("1.50", "car")]
    [InlineData("2.0", "cars")]
    public void PluralCountsParseFromText(string count, string expected)
    {
        // The count arrives as text: colour tags are skipped, commas ignored, and a value below
        // two (0.5, 1.50) is singular while 2.0 is plural.
        Assert.Equal(expected, Format("{?0/car/cars/}", count));
    }

    [Fact]
    public void PluralAndGenderOfGenderedAndNumericParameters()
    {
        // The true argument marks a group, which selects the plural form with no number given.
        var group = new NameWithGenderString("They", Gender.Male, true);
        Assert.Equal("They were", Format("{0} {?/was/were/}", group));
        Assert.Equal("0.5 item", Format("{0} {?/item/items/}", 0.5f));
        // Too few forms for the count falls back to the first form.
        LocalisationTests.UseLanguage(Language.Russian);
        // Russian wants the third form for 5, but only two are given, so the first is used.
        Assert.Equal("5 a", Format("{0} {?/a/b/}", 5));
        // German gives gender 0 plurals a fourth form.
        LocalisationTests.UseLanguage(Language.German);
        // A plural with gender 0 takes the fourth form, "die", while the singular takes the first,
        // "der".
        Assert.Equal("die Männer", Format("{@/der/die/das/die/} {0}", new NameWithGenderString("Männer", Gender.Male, true)));
        Assert.Equal("der Mann", Format("{@/der/die/das/die/} {0}", new NameWithGenderString("Mann", Gender.Male)));
        LocalisationTests.UseLanguage(Language.French);
        Assert.Equal("les hommes", Format("{@/les/la/le/les/} {0}", new NameWithGenderString("hommes", Gender.Male, true)));
    }

    [Theory]
    [InlineData("{?/a/b", 1)]            // missing delimiter
    [InlineData("{?/a/b/", 1)]           // missing closing brace
    [InlineData("{?3/a/b/}", 1)]         // parameter index out of range
    [InlineData("{?/a/b/}", "-1")]       // signed text is not a count
    [InlineData("{@/he/she/}", "plain")] // gender parameter without IGender
    [InlineData("{1}", 1)]               // string.Format error
    public void BadFormatShowsQuestionMarkedText(string format, object arg)
    {
        // Each bad format comes back unchanged, wrapped in question marks; "-1" fails because
        // signed text is not read as a count.
        Assert.Equal("?" + format + "?", Format(format, arg));
    }

    // Job 6
    [Fact]
    public void FormatsTimeSpans()
    {
        LocalisationTests.UseLanguage(Language.Test);
        var span = new TimeSpan(1, 2, 3, 4);
        // Under Language.Test the unit words come out bracketed and upper-case, as asserted; the
        // Abbreviated form leaves out the seconds.
        Assert.Equal("[1 DAY], [2 HOURS], [3 MINUTES], [4 SECONDS]", span.ToFormattedString(TimeSpanFormatting.Full).LocalizedText);
        Assert.Equal("[1D] [2H] [3M]", span.ToFormattedString(TimeSpanFormatting.Abbreviated).LocalizedText);
    }

    [Theory]
    [InlineData(0, 0, 0, 59.9, TimeSpanFormatting.Abbreviated, "< 1m")]
    [InlineData(0, 0, 0, 0, TimeSpanFormatting.Abbreviated, "< 1m")]
    [InlineData(-1, 0, 0, 0, TimeSpanFormatting.Abbreviated, "< 1m")]
    [InlineData(1, 0, 5, 7, TimeSpanFormatting.Abbreviated, "1d 5m")]
    [InlineData(0, 0, 1, 30, TimeSpanFormatting.Abbreviated, "1m")]
    [InlineData(0, 0, 0, 0, TimeSpanFormatting.Full, "0 seconds")]
    [InlineData(0, 1, 0, 1, TimeSpanFormatting.Full, "1 hour, 1 second")]
    [InlineData(2, 0, 0, 0, TimeSpanFormatting.Full, "2 days")]
    [InlineData(0, 0, 2, 0.5, TimeSpanFormatting.Full, "2 minutes")]
    public void TimeSpanPartsAndJoiners(int days, int hours, int minutes, double seconds, TimeSpanFormatting formatting, string expected)
    {
        // Whole parts plus fractional seconds: 59.9 seconds stays "< 1m", as do zero and negative
        // spans, and 2 minutes 0.5 seconds prints as "2 minutes", so fractions drop and zero parts
        // are skipped.
        var span = new TimeSpan(days, hours, minutes, 0) + TimeSpan.FromSeconds(seconds);
        Assert.Equal(expected, span.ToFormattedString(formatting).LocalizedText);
    }

    // Job 7
    [Fact]
    public void FormatsNumbers()
    {
        // Rounds to one decimal place and groups thousands with commas under the invariant
        // culture.
        Assert.Equal("-1,234.6", (-1234.56f).ToFormattedString(NumberFormatting.Float, NumberSignOption.IncludeIfNegative).Text);
        Assert.Equal("1,234,567", 1234567.ToFormattedString().Text);
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        // de-DE swaps the separators, using dot groups and a decimal comma, and IncludeAlways adds
        // the plus sign.
        Assert.Equal("+1.234,6", 1234.56f.ToFormattedString(NumberFormatting.Float, NumberSignOption.IncludeAlways).Text);
    }

    /// <summary>
    /// Rows show -0 with IncludeAlways becoming "+0", Int rounding 2.5 to 2 and -3.5 to -4 (halves
    /// to even), -0.4 rounding to an unsigned "0", and percent and ×1000 scaling; None gives "" and
    /// unknown options print the bare magnitude.
    /// </summary>
    [Theory]
    [InlineData(0f, NumberFormatting.Float, NumberSignOption.IncludeAlways, "+0")]
    [InlineData(-0f, NumberFormatting.Float, NumberSignOption.IncludeAlways, "+0")]
    [InlineData(0f, NumberFormatting.Float, NumberSignOption.IncludeIfNonZero, "0")]
    [InlineData(-5f, NumberFormatting.Float, NumberSignOption.IncludeIfNonZero, "-5")]
    [InlineData(-5f, NumberFormatting.Float, NumberSignOption.ExcludeAlways, "5")]
    [InlineData(-0.4f, NumberFormatting.Int, NumberSignOption.IncludeIfNonZero, "0")]
    [InlineData(-0.4f, NumberFormatting.Int, NumberSignOption.IncludeIfNegative, "0")]
    [InlineData(2.5f, NumberFormatting.Int, NumberSignOption.IncludeIfNegative, "2")]
    [InlineData(-3.5f, NumberFormatting.Int, NumberSignOption.IncludeIfNegative, "-4")]
    [InlineData(0.0125f, NumberFormatting.FloatMultiplyByOneThousand, NumberSignOption.IncludeIfNegative, "12.5")]
    [InlineData(-0.256f, NumberFormatting.PercentZeroToOne, NumberSignOption.IncludeIfNegative, "-25.6%")]
    [InlineData(42.5f, NumberFormatting.PercentZeroToOneHundred, NumberSignOption.IncludeAlways, "+42.5%")]
    [InlineData(-7f, NumberFormatting.None, NumberSignOption.IncludeAlways, "")]
    [InlineData(-7f, (NumberFormatting)99, (NumberSignOption)99, "7")]
    public void NumberScalingAndSignOptions(float value, NumberFormatting formatting, NumberSignOption sign, string expected)
    {
        Assert.Equal(expected, value.ToFormattedString(formatting, sign).Text);
    }

    [Fact]
    public void IntNumbersPassThroughFloat()
    {
        // 16777217 comes out as 16,777,216 because the int passes through float, which cannot hold
        // that value exactly.
        Assert.Equal("16,777,216", 16777217.ToFormattedString(NumberFormatting.Int, NumberSignOption.IncludeIfNegative).Text);
        Assert.Equal("-2,147,483,647", int.MinValue.ToFormattedString(NumberFormatting.Int, NumberSignOption.IncludeIfNegative).Text);
    }

    // Job 8
    [Fact]
    public void NamesKeyBindings()
    {
        LocalisationTests.UseLanguage(Language.Test);
        // Escape comes back bracketed under the Test language, while Delete comes back as plain
        // text.
        Assert.Equal("[ES]", KeyCode.Escape.ToAbbreviatedString().LocalizedText);
        Assert.Equal("[ESCAPE]", KeyCode.Escape.GetLocalizedString().LocalizedText);
        Assert.Equal("Dl", KeyCode.Delete.ToAbbreviatedString().LocalizedText);
        Assert.Equal("Delete", KeyCode.Delete.GetLocalizedString().LocalizedText);
    }

    /// <summary>
    /// Return and KeypadEnter share "En"; keypad digits shorten to the digit; joystick buttons
    /// become "J4" and "Joy4"; None gives ""; an unknown code is wrapped in question marks.
    /// </summary>
    [Theory]
    [InlineData(KeyCode.Return, "En", "Return")]
    [InlineData(KeyCode.KeypadEnter, "En", "Enter")]
    [InlineData(KeyCode.Keypad1, "1", "Keypad 1")]
    [InlineData(KeyCode.Alpha1, "1", "1")]
    [InlineData(KeyCode.Joystick3Button4, "J4", "Joy4")]
    [InlineData(KeyCode.Q, "Q", "Q")]
    [InlineData(KeyCode.None, "", "")]
    [InlineData((KeyCode)999, "?999?", "?999?")]
    public void KeyNamesShortAndFull(KeyCode key, string abbreviated, string full)
    {
        Assert.Equal(abbreviated, key.ToAbbreviatedString().LocalizedText);
        Assert.Equal(full, key.GetLocalizedString().LocalizedText);
    }
}
