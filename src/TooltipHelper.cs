/*
 * Builds tooltip strings for stat values and ranges, using localized format strings plus NGUI
 * markup tags for color, bold, italics, underline and links. A number or a min–max range becomes a
 * RangedTextResult, which carries the formatted text and a plural category derived from the
 * maximum. Stat, recover and lose helpers place that text into a format and usually color the
 * whole result by the sign of the maximum. The over-time and with-duration variants first build
 * rate and duration ranges from tick lengths and counts. They fall back to the plain stat text
 * when those ranges have no positive maximum. Markup wrappers keep gender information by wrapping
 * IGender inputs in NameWithGenderString.
 */
using static Quavolia.Common.LocStringFormatting;
using System;
using UnityEngine;

public static class TooltipHelper
{
    /// <summary>
    /// Shared "{0} {1}" format: the number or range text first, then the stat name.
    /// </summary>
    static private LocString kStatValueSingleFormat2Params = new LocString(new LocId("d241335b"), "{0} {1}", "{0} = number, {1} = stat name, example: 10 Strength");
    /// <summary>
    /// The three encoded colors are computed once, when the class is first used, and
    /// GetTextColorEncoded hands them back.
    /// </summary>
    static private readonly string GoodStatTooltipTextColorEncoded = NGUIText.EncodeColor(TextColor.Green.GetColor());
    static private readonly string NeutralStatTooltipTextColorEncoded = NGUIText.EncodeColor(TextColor.Gray.GetColor());
    static private readonly string BadStatTooltipTextColorEncoded = NGUIText.EncodeColor(TextColor.Red.GetColor());
    public static readonly LocString kRangeFormat2Params = new LocString(new LocId("61c595bf"), "{0} - {1}", "number range, {0} = min value, {1} = max value");

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 1)]
    public struct RangedTextResult : Quavolia.Common.LocStringFormatting.IPlural
    {
        public string Text { private get; set; }

        public override string ToString()
        {
            return Text;
        }

        public int Plural { get; set; }
        /// <summary>
        /// Derives Plural from a float after truncating value*10 toward zero. Examples: 0.05 gives
        /// 0 and so Plural 0; 1.05 gives 10 and so Plural 1. -2.5 is negative, so FloorToInt gives
        /// -3. 2.3 is above 1, so CeilToInt gives 3. 0.5 falls through to Plural 2. The callers in
        /// this class always pass the range's MaxValue.
        /// </summary>
        public float FloatPluralValue
        {
            set
            {
                int valueAsInt = (int)(value * 10);

                // Small values between -0.1 and 0.1 also truncate to 0 and land here.
                if (valueAsInt == 0)
                {
                    Plural = 0;
                }
                else if (valueAsInt == 10)
                {
                    Plural = 1;
                }
                else if (value < 0)
                {
                    Plural = Mathf.FloorToInt(value);
                }
                else if (value > 1)
                {
                    Plural = Mathf.CeilToInt(value);
                }
                else
                {
                    Plural = 2;
                }
            }
        }
    }

    public enum ColorOption
    {
        Good,
        Neutral,
        Bad
    }

    public static ILocString GetStatTooltipText(float statValue, ILocString statName, NumberFormatting formatting, NumberSignOption numberSignOption)
    {
        // A single value is expressed as a range with equal bounds, so GetRangeText takes its
        // single-number branch.
        return GetStatTooltipText(statName, new RangeTextParameters { MinValue = statValue, MaxValue = statValue, Formatting = formatting, NumberSignOption = numberSignOption });
    }

    public static ILocString GetStatTooltipTextColored(float statValue, ILocString statName, NumberFormatting formatting, NumberSignOption numberSignOption, bool positiveValuesAreGood)
    {
        return GetStatTooltipTextColored(statName, new RangeTextParameters { MinValue = statValue, MaxValue = statValue, Formatting = formatting, NumberSignOption = numberSignOption, PositiveValuesAreGood = positiveValuesAreGood });
    }

    /// <summary>
    /// The number inside the text is colored by its own sign. The whole "number name" string is
    /// then wrapped again in the color chosen by MaxValue.
    /// </summary>
    public static ILocString GetStatTooltipTextColored(ILocString statName, RangeTextParameters rangeParameters)
    {
        RangedTextResult rangeText = GetRangeTextColored(rangeParameters);
        FormattedLocString statString = FormattedLocString.Format(kStatValueSingleFormat2Params, rangeText, statName);
        return ApplyTextColor(statString, GetColorOption(rangeParameters.MaxValue, rangeParameters.PositiveValuesAreGood));
    }

    public static ILocString GetStatTooltipText(ILocString statName, RangeTextParameters rangeParameters)
    {
        RangedTextResult rangeText = GetRangeText(rangeParameters);
        return FormattedLocString.Format(kStatValueSingleFormat2Params, rangeText, statName);
    }

    public static ILocString GetRecoverStatTooltipText(ILocString statName, RangeTextParameters rangeParameters)
    {
        // The LocString is built anew on every call rather than kept in a static field.
        var recoverStatFormat = new LocString(new LocId("de6c6edc"), "Recover {0} {1}", "{0} = number, {1} = stat name, example: Recover 5 Health");
        RangedTextResult rangeText = GetRangeTextColored(rangeParameters);
        FormattedLocString recoverString = FormattedLocString.Format(recoverStatFormat, rangeText, statName);
        return ApplyTextColor(recoverString, GetColorOption(rangeParameters.MaxValue, rangeParameters.PositiveValuesAreGood));
    }

    public static ILocString GetLoseStatTooltipText(ILocString statName, RangeTextParameters rangeParameters)
    {
        var loseStatFormat = new LocString(new LocId("7971e9a8"), "Lose {0} {1}", "{0} = number, {1} = stat name, example: Lose 12 Focus");
        RangedTextResult rangeText = GetRangeTextColored(rangeParameters);
        FormattedLocString loseString = FormattedLocString.Format(loseStatFormat, rangeText, statName);
        return ApplyTextColor(loseString, GetColorOption(rangeParameters.MaxValue, rangeParameters.PositiveValuesAreGood));
    }

    /// <summary>
    /// Equal bounds yield one number formatted with the caller's sign option. Otherwise the result
    /// is "min - max", where min keeps the caller's option. Max omits its sign when both bounds
    /// share a sign and always shows it when they differ. With min 2 and max 5, max is formatted
    /// with ExcludeAlways; with min -3 and max 5, it uses IncludeAlways.
    /// </summary>
    public static RangedTextResult GetRangeText(RangeTextParameters rangeParameters)
    {
        if (rangeParameters.MinValue == rangeParameters.MaxValue)
        {
            return new RangedTextResult
            {
                FloatPluralValue = rangeParameters.MaxValue,
                Text = rangeParameters.MaxValue.ToFormattedString(rangeParameters.Formatting, rangeParameters.NumberSignOption)
            };
        }

        bool bothValuesAreEitherPositiveOrNegative = SameNumberSign(rangeParameters.MinValue, rangeParameters.MaxValue);
        return new RangedTextResult
        {
            FloatPluralValue = rangeParameters.MaxValue,
            Text = FormattedLocString.Format(kRangeFormat2Params, rangeParameters.MinValue.ToFormattedString(rangeParameters.Formatting, rangeParameters.NumberSignOption), rangeParameters.MaxValue.ToFormattedString(rangeParameters.Formatting, bothValuesAreEitherPositiveOrNegative ? NumberSignOption.ExcludeAlways : NumberSignOption.IncludeAlways))
        };
    }

    /// <summary>
    /// Same branching as GetRangeText, but each number is wrapped in the color for its own sign.
    /// The two ends of a range can therefore differ in color, for example -3 and 5 with
    /// PositiveValuesAreGood true.
    /// </summary>
    public static RangedTextResult GetRangeTextColored(RangeTextParameters rangeParameters)
    {
        if (rangeParameters.MinValue == rangeParameters.MaxValue)
        {
            return new RangedTextResult
            {
                FloatPluralValue = rangeParameters.MaxValue,
                Text = ApplyTextColor(rangeParameters.MaxValue.ToFormattedString(rangeParameters.Formatting, rangeParameters.NumberSignOption), GetColorOption(rangeParameters.MaxValue, rangeParameters.PositiveValuesAreGood)).ToString()
            };
        }

        bool bothValuesAreEitherPositiveOrNegative = SameNumberSign(rangeParameters.MinValue, rangeParameters.MaxValue);
        return new RangedTextResult
        {
            FloatPluralValue = rangeParameters.MaxValue,
            Text = FormattedLocString.Format(kRangeFormat2Params,
                ApplyTextColor(rangeParameters.MinValue.ToFormattedString(rangeParameters.Formatting, rangeParameters.NumberSignOption), GetColorOption(rangeParameters.MinValue, rangeParameters.PositiveValuesAreGood)),
                ApplyTextColor(rangeParameters.MaxValue.ToFormattedString(rangeParameters.Formatting, bothValuesAreEitherPositiveOrNegative ? NumberSignOption.ExcludeAlways : NumberSignOption.IncludeAlways), GetColorOption(rangeParameters.MaxValue, rangeParameters.PositiveValuesAreGood)))
        };
    }

    private static bool SameNumberSign(float lhs, float rhs)
    {
        // Zero counts as positive here, so 0 and 5 share a sign while 0 and -1 do not.
        return (lhs >= 0 && rhs >= 0) || (lhs < 0 && rhs < 0);
    }

    /// <summary>
    /// The tick lengths are passed through unchanged as the range bounds, formatted as floats with
    /// a sign shown only for negatives.
    /// </summary>
    public static RangeTextParameters GetRateRange(float minTickLength, float maxTickLength)
    {
        return new RangeTextParameters
        {
            MinValue = minTickLength,
            MaxValue = maxTickLength,
            Formatting = NumberFormatting.Float,
            NumberSignOption = NumberSignOption.IncludeIfNegative
        };
    }

    /// <summary>
    /// Total duration is tick length times tick count at each end. For example, ticks of 2 to 3
    /// seconds and counts of 4 to 5 give a range of 8 to 15.
    /// </summary>
    public static RangeTextParameters GetDurationRange(float minTickLength, float maxTickLength, int minTickCount, int maxTickCount)
    {
        return new RangeTextParameters
        {
            MinValue = minTickLength * minTickCount,
            MaxValue = maxTickLength * maxTickCount,
            Formatting = NumberFormatting.Float,
            NumberSignOption = NumberSignOption.IncludeIfNegative
        };
    }

    public static ILocString GetStatEffectOverTimeTooltipText(ILocString statName, RangeTextParameters effectValueRange, float minTickLength, float maxTickLength, int minTickCount, int maxTickCount)
    {
        RangeTextParameters rateRange = GetRateRange(minTickLength, maxTickLength);
        RangeTextParameters durationRange = GetDurationRange(minTickLength, maxTickLength, minTickCount, maxTickCount);
        // If positive effect values are good, the flag is true when either bound is above zero.
        // Otherwise it is true when either bound is below zero. A range of exactly 0 to 0 gives
        // false in both cases.
        bool positiveIsGood = effectValueRange.PositiveValuesAreGood ? (effectValueRange.MinValue > 0 || effectValueRange.MaxValue > 0) : (effectValueRange.MinValue < 0 || effectValueRange.MaxValue < 0);
        rateRange.PositiveValuesAreGood = positiveIsGood;
        durationRange.PositiveValuesAreGood = positiveIsGood;
        return GetStatEffectOverTimeTooltipText(statName, effectValueRange, rateRange, durationRange);
    }

    public static ILocString GetStatEffectOverTimeTooltipText(ILocString statName, RangeTextParameters effectValueRange, RangeTextParameters rateRange, RangeTextParameters durationRange)
    {
        // A zero or negative maximum rate or duration means there is no timing to show, so the
        // plain colored stat text is returned instead.
        if (durationRange.MaxValue <= 0 || rateRange.MaxValue <= 0)
        {
            return GetStatTooltipTextColored(statName, effectValueRange);
        }
        else
        {
            RangedTextResult rangeText = GetRangeTextColored(effectValueRange);
            ILocString rateString = GetDurationTooltipText(rateRange);
            ILocString durationString = GetDurationTooltipText(durationRange);
            // Unlike the fallback path, this result is not wrapped in an overall color; only the
            // number inside rangeText is colored.
            return FormattedLocString.Format(new LocString(new LocId("430f6eff"), "{0} {1} every {2} for {3}", "tooltip, {0} = number, {1} = effect name, {2} = duration, {3} = duration"), rangeText, statName, rateString, durationString);
        }
    }

    public static ILocString GetRecoverStatEffectOverTimeTooltipText(ILocString statName, RangeTextParameters effectValueRange, float minTickLength, float maxTickLength, int minTickCount, int maxTickCount)
    {
        RangeTextParameters rateRange = GetRateRange(minTickLength, maxTickLength);
        RangeTextParameters durationRange = GetDurationRange(minTickLength, maxTickLength, minTickCount, maxTickCount);
        bool positiveIsGood = effectValueRange.PositiveValuesAreGood ? (effectValueRange.MinValue > 0 || effectValueRange.MaxValue > 0) : (effectValueRange.MinValue < 0 || effectValueRange.MaxValue < 0);
        rateRange.PositiveValuesAreGood = positiveIsGood;
        durationRange.PositiveValuesAreGood = positiveIsGood;
        return GetRecoverStatEffectOverTimeTooltipText(statName, effectValueRange, rateRange, durationRange);
    }

    public static ILocString GetRecoverStatEffectOverTimeTooltipText(ILocString statName, RangeTextParameters effectValueRange, RangeTextParameters rateRange, RangeTextParameters durationRange)
    {
        if (durationRange.MaxValue <= 0 || rateRange.MaxValue <= 0)
        {
            // Falls back to "Recover {0} {1}" with no rate or duration.
            return GetRecoverStatTooltipText(statName, effectValueRange);
        }
        else
        {
            RangedTextResult rangeText = GetRangeTextColored(effectValueRange);
            ILocString rateString = GetDurationTooltipText(rateRange);
            ILocString durationString = GetDurationTooltipText(durationRange);
            return FormattedLocString.Format(new LocString(new LocId("665f0a2a"), "Recover {0} {1} every {2} for {3}", "tooltip, {0} = number, {1} = effect name, {2} = duration, {3} = duration"), rangeText, statName, rateString, durationString);
        }
    }

    public static ILocString GetLoseStatEffectOverTimeTooltipText(ILocString statName, RangeTextParameters effectValueRange, float minTickLength, float maxTickLength, int minTickCount, int maxTickCount)
    {
        RangeTextParameters rateRange = GetRateRange(minTickLength, maxTickLength);
        RangeTextParameters durationRange = GetDurationRange(minTickLength, maxTickLength, minTickCount, maxTickCount);
        bool positiveIsGood = effectValueRange.PositiveValuesAreGood ? (effectValueRange.MinValue > 0 || effectValueRange.MaxValue > 0) : (effectValueRange.MinValue < 0 || effectValueRange.MaxValue < 0);
        rateRange.PositiveValuesAreGood = positiveIsGood;
        durationRange.PositiveValuesAreGood = positiveIsGood;
        return GetLoseStatEffectOverTimeTooltipText(statName, effectValueRange, rateRange, durationRange);
    }

    public static ILocString GetLoseStatEffectOverTimeTooltipText(ILocString statName, RangeTextParameters effectValueRange, RangeTextParameters rateRange, RangeTextParameters durationRange)
    {
        if (durationRange.MaxValue <= 0 || rateRange.MaxValue <= 0)
        {
            // Falls back to "Lose {0} {1}" with no rate or duration.
            return GetLoseStatTooltipText(statName, effectValueRange);
        }
        else
        {
            RangedTextResult rangeText = GetRangeTextColored(effectValueRange);
            ILocString rateString = GetDurationTooltipText(rateRange);
            ILocString durationString = GetDurationTooltipText(durationRange);
            return FormattedLocString.Format(new LocString(new LocId("dca4d13d"), "Lose {0} {1} every {2} for {3}", "tooltip, {0} = number, {1} = effect name, {2} = duration, {3} = duration"), rangeText, statName, rateString, durationString);
        }
    }

    public static ILocString GetStatWithDurationTooltipText(ILocString statName, RangeTextParameters effectValueRange, float minTickLength, float maxTickLength, int minTickCount, int maxTickCount)
    {
        RangeTextParameters durationRange = GetDurationRange(minTickLength, maxTickLength, minTickCount, maxTickCount);
        bool positiveIsGood = effectValueRange.PositiveValuesAreGood ? (effectValueRange.MinValue > 0 || effectValueRange.MaxValue > 0) : (effectValueRange.MinValue < 0 || effectValueRange.MaxValue < 0);
        durationRange.PositiveValuesAreGood = positiveIsGood;
        return GetStatWithDurationTooltipText(statName, effectValueRange, durationRange);
    }

    public static ILocString GetStatWithDurationTooltipText(ILocString statName, RangeTextParameters effectValueRange, RangeTextParameters durationRange)
    {
        if (durationRange.MaxValue <= 0)
        {
            return GetStatTooltipTextColored(statName, effectValueRange);
        }
        else
        {
            // Uses the same rule as the flag in the six-argument overload. It picks Good or Bad
            // for the whole result and, unlike GetColorOption, never picks Neutral.
            bool effectValueRangeIsPositive = effectValueRange.PositiveValuesAreGood ? (effectValueRange.MinValue > 0 || effectValueRange.MaxValue > 0) : (effectValueRange.MinValue < 0 || effectValueRange.MaxValue < 0);
            RangedTextResult rangeText = GetRangeTextColored(effectValueRange);
            ILocString durationString = GetDurationTooltipText(durationRange);
            ILocString result = FormattedLocString.Format(new LocString(new LocId("9bf1dc95"), "{0} {1} for {2}", "tooltip, {0} = number, {1} = effect name, {2} = duration"), rangeText, statName, durationString);
            TooltipHelper.ColorOption colorOption = effectValueRangeIsPositive ? TooltipHelper.ColorOption.Good : TooltipHelper.ColorOption.Bad;
            return ApplyTextColor(result, colorOption);
        }
    }

    /// <summary>
    /// A fixed value of at least 60 seconds is shown as a full time span; 90 seconds, for example,
    /// goes through TimeSpan.FromSeconds(90). Any range, or any value under 60, becomes "{0}
    /// second(s)". The plural word is chosen from the RangedTextResult, whose plural comes from the
    /// maximum.
    /// </summary>
    public static ILocString GetDurationTooltipText(RangeTextParameters durationRangeSeconds)
    {
        if (durationRangeSeconds.MinValue == durationRangeSeconds.MaxValue && durationRangeSeconds.MaxValue >= 60)
        {
            return TimeSpan.FromSeconds(durationRangeSeconds.MaxValue).ToFormattedString(TimeSpanFormatting.Full);
        }

        return FormattedLocString.Format(new LocString(new LocId("36192e57"), "{0} {?0/second/seconds/}", "duration tooltip: {0}=number; Ex 3 seconds"), GetRangeText(durationRangeSeconds));
    }

    /// <summary>
    /// An unrecognized value is logged and then treated as Neutral rather than throwing.
    /// </summary>
    public static string GetTextColorEncoded(ColorOption colorOption)
    {
        switch (colorOption)
        {
            case ColorOption.Good:
                return GoodStatTooltipTextColorEncoded;
            case ColorOption.Neutral:
                return NeutralStatTooltipTextColorEncoded;
            case ColorOption.Bad:
                return BadStatTooltipTextColorEncoded;
            default:
                PortDebug.LogErrorFormat("Unrecognized StatTooltipColorOption: {0}", colorOption);
                return NeutralStatTooltipTextColorEncoded;
        }
    }

    /// <summary>
    /// Zero is always Neutral. Otherwise the value's sign combined with positiveValuesAreGood picks
    /// Good or Bad; for example, -4 with positiveValuesAreGood false is Good.
    /// </summary>
    public static ColorOption GetColorOption(float value, bool positiveValuesAreGood)
    {
        if (value == 0)
        {
            return ColorOption.Neutral;
        }
        else if (value > 0)
        {
            return positiveValuesAreGood ? ColorOption.Good : ColorOption.Bad;
        }
        else
        {
            return positiveValuesAreGood ? ColorOption.Bad : ColorOption.Good;
        }
    }

    public static string ApplyTextColorUnlocalized(string text, Color color)
    {
        return ApplyTextColor(new NotLocalizedString(text), NGUIText.EncodeColor(color)).ToString();
    }

    public static ILocString ApplyTextColor(ILocString text, TextColor textColor)
    {
        return ApplyTextColor(text, textColor.GetColor());
    }

    public static ILocString ApplyTextColor(ILocString text, ColorOption colorOption)
    {
        return ApplyTextColor(text, GetTextColorEncoded(colorOption));
    }

    public static ILocString ApplyTextColor(ILocString text, Color color)
    {
        return ApplyTextColor(text, NGUIText.EncodeColor(color));
    }

    /// <summary>
    /// The text is converted with ToString and wrapped in the color tag inside a [c] pair. An
    /// IGender input is rewrapped so its gender data survives; any other input becomes a
    /// NotLocalizedString. The Apply* wrappers below follow the same pattern.
    /// </summary>
    public static ILocString ApplyTextColor(ILocString text, string encodedColor)
    {
        var unsafeText = string.Format(@"[c][{0}]{1}[-][/c]", encodedColor, text);
        return text is IGender
            ? (ILocString)new NameWithGenderString(unsafeText, text as IGender)
            : new NotLocalizedString(unsafeText);
    }

    public static ILocString BeginTextColor(ColorOption colorOption)
    {
        return BeginTextColor(GetTextColorEncoded(colorOption));
    }

    public static ILocString BeginTextColor(TextColor textColor)
    {
        return BeginTextColor(textColor.GetColor());
    }

    public static ILocString BeginTextColor(Color color)
    {
        return BeginTextColor(NGUIText.EncodeColor(color));
    }

    /// <summary>
    /// Emits only an opening color tag without the [c] pair that ApplyTextColor adds. It must be
    /// closed by EndTextColor placed later in the same text.
    /// </summary>
    public static ILocString BeginTextColor(string encodedColor)
    {
        return new NotLocalizedString(string.Format(@"[{0}]", encodedColor));
    }

    public static ILocString EndTextColor()
    {
        return new NotLocalizedString(@"[-]");
    }

    public static ILocString IgnoreLabelColor(ILocString text)
    {
        var unsafeText = string.Format(@"[c]{0}[/c]", text);
        return text is IGender
            ? (ILocString)new NameWithGenderString(unsafeText, text as IGender)
            : new NotLocalizedString(unsafeText);
    }

    public static ILocString ApplyBold(ILocString text)
    {
        var unsafeText = string.Format(@"[b]{0}[/b]", text);
        return text is IGender
            ? (ILocString)new NameWithGenderString(unsafeText, text as IGender)
            : new NotLocalizedString(unsafeText);
    }

    public static ILocString ApplyItalics(ILocString text)
    {
        var unsafeText = string.Format(@"[i]{0}[/i]", text);
        return text is IGender
            ? (ILocString)new NameWithGenderString(unsafeText, text as IGender)
            : new NotLocalizedString(unsafeText);
    }

    public static ILocString ApplyUnderline(ILocString text)
    {
        var unsafeText = string.Format(@"[u]{0}[/u]", text);
        return text is IGender
            ? (ILocString)new NameWithGenderString(unsafeText, text as IGender)
            : new NotLocalizedString(unsafeText);
    }

    /// <summary>
    /// Produces the same underline markup as ApplyUnderline.
    /// </summary>
    public static ILocString ApplyBookTitleFormat(ILocString bookTitle)
    {
        var unsafeText = string.Format(@"[u]{0}[/u]", bookTitle);
        return bookTitle is IGender
            ? (ILocString)new NameWithGenderString(unsafeText, bookTitle as IGender)
            : new NotLocalizedString(unsafeText);
    }

    /// <summary>
    /// Opens a link tag; EndUrl must close it later in the same text.
    /// </summary>
    public static ILocString BeginUrl(string url)
    {
        return new NotLocalizedString(string.Format(@"[url={0}]", url));
    }

    public static ILocString EndUrl()
    {
        return new NotLocalizedString(@"[/url]");
    }

    public static ILocString ApplyUrl(ILocString text, string url)
    {
        var unsafeText = string.Format(@"[url={0}]{1}[/url]", url, text);
        return text is IGender
            ? (ILocString)new NameWithGenderString(unsafeText, text as IGender)
            : new NotLocalizedString(unsafeText);
    }

    public static ILocString ApplyUrlFormat(ILocString text, string url)
    {
        // Underlines the already-linked text. Gender is taken from the original text, since
        // ApplyUrl keeps the same IGender when there is one.
        var unsafeText = string.Format(@"[u]{0}[/u]", ApplyUrl(text, url));
        return text is IGender
            ? (ILocString)new NameWithGenderString(unsafeText, text as IGender)
            : new NotLocalizedString(unsafeText);
    }

    /// <summary>
    /// A null input becomes empty, and an indent below 1 returns the text unchanged. Otherwise the
    /// spaces go at the start and after every "\n". For example, "a\nb" with indent 2 becomes "
    /// a\n  b".
    /// </summary>
    public static string ApplyIndent(string text, int indent)
    {
        if (text == null)
        {
            text = string.Empty;
        }

        if (indent < 1) //Cannot indent less than one space for current PortMarkup
        {
            return text;
        }

        string indenter = new string(' ', indent);
        text = text.Insert(0, indenter);
        text = text.Replace("\n", "\n" + indenter);

        return text;
    }

    public static ILocString ApplyIndent(ILocString text, int indent)
    {
        // Localizes the text first, so the result is a NotLocalizedString and any gender
        // information is dropped.
        return new NotLocalizedString(ApplyIndent(text.GetLocalizedText(), indent));
    }
}
