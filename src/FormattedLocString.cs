/*
 * Wraps a string produced by formatting a localized pattern and keeps the pattern it came from for
 * debug output. Format passes the pattern through the plural step and then the gender step. It
 * then calls string.Format with the same arguments. If any of these steps throws, it returns the
 * pattern wrapped in question marks instead of throwing, and logs the error at most once per
 * minute of game time.
 */
using Quavolia.Common;
using System;
using System.Globalization;
using UnityEngine;

public struct FormattedLocString : ILocString
{
    private const string kErrorFormatString = "?{0}?";

    public readonly string Text;

    private readonly ILocString Source;

    /// <summary>
    /// Shared by every instance. Starting at negative infinity means the first failure always logs,
    /// because Time.time minus it is greater than 60.
    /// </summary>
    private static float _lastExceptionLoggedTime = float.NegativeInfinity;

    public FormattedLocString(string Text, ILocString Source)
    {
        if (Text == null)
        {
            throw new ArgumentNullException("Text");
        }

        if (Source == null)
        {
            throw new ArgumentNullException("Source");
        }

        this.Text = Text;
        this.Source = Source;
    }

    public string LocalizedText
    {
        get
        {
            return this.Text;
        }
    }

    public string DebugText
    {
        get
        {
            return this.Source.DebugText;
        }
    }

    public override bool Equals(object obj)
    {
        if (!(obj is FormattedLocString))
        {
            return false;
        }

        FormattedLocString rhs = (FormattedLocString) obj;
        // Equality uses Text only, and so does the hash. Two values formatted from different
        // sources that produce the same text are therefore equal.
        return this == rhs;
    }

    public override int GetHashCode()
    {
        // A default-constructed struct has a null Text, which hashes the same as the empty string.
        return (this.Text ?? string.Empty).GetHashCode();
    }

    public override string ToString()
    {
        return this.Text;
    }

    public static FormattedLocString Format(ILocString locString, params object[] args)
    {
        return GetTxtFormatInternal(locString, args);
    }

    public static bool operator ==(FormattedLocString lhs, FormattedLocString rhs)
    {
        return lhs.Text == rhs.Text;
    }

    public static bool operator !=(FormattedLocString lhs, FormattedLocString rhs)
    {
        return lhs.Text != rhs.Text;
    }

    public static implicit operator string(FormattedLocString locString)
    {
        return locString.Text;
    }

    private static FormattedLocString GetTxtFormatInternal(ILocString localizedFormat, object[] args)
    {
        // Both the language's culture and the system's current culture go to the plural step, but
        // only the language's culture goes to the gender step.
        CultureInfo cultureInfo = LanguageManager.Instance.CultureForLocalizedText;

        try
        {
            string prepped = LocStringFormatting.GetPluralsTxtFormat(
                cultureInfo, 
                CultureInfo.CurrentCulture, 
                localizedFormat.LocalizedText, 
                args);

            prepped = LocStringFormatting.GetGenderTxtFormat(
                cultureInfo, 
                prepped, 
                args);

            return new FormattedLocString(string.Format(prepped, args), localizedFormat);
        }
        catch (Exception e)
        {
            // Throttled by game time: after a log at time 5, failures at times 40 and 65 are
            // skipped, because the gap must exceed 60, and a failure at 66 is logged.
            if ((Time.time - _lastExceptionLoggedTime) > 60.0f)
            {
                _lastExceptionLoggedTime = Time.time;
                PortDebug.LogErrorFormat(
                    "Localization: FormatException({0}): Language:{1}, localized:\"{2}\", source:\"{3}\"\n{4}",
                    e.Message,
                    LanguageManager.Instance.Language,
                    localizedFormat.LocalizedText,
                    localizedFormat.DebugText,
                    e.StackTrace);
            }

            // The pattern is inserted as an argument and not parsed again, so a failing pattern
            // "Hi {0" becomes "?Hi {0?".
            return new FormattedLocString(string.Format(kErrorFormatString, localizedFormat.LocalizedText), localizedFormat);
        }
    }
}
