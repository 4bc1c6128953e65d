using System;

/// <summary>
/// Helpers that work on the displayed text of an ILocString, whatever kind of wrapper it is.
/// </summary>
public static class LocStringExt
{
	/// <summary>
	/// Reads LocalizedText at the time of the call, in the language current then.
	/// </summary>
	public static string GetLocalizedText(this ILocString text)
	{
		return text.LocalizedText;
	}

	/// <summary>
	/// Ordinal, to agree with LocStringComparer.GetHashCode, which hashes the text with string's
	/// own hash.
	/// </summary>
	public static bool TextEquals(ILocString x, ILocString y)
	{
		return string.Equals(x.LocalizedText, y.LocalizedText, StringComparison.Ordinal);
	}

	/// <summary>
	/// Ordinal, so it gives 0 exactly when TextEquals is true.
	/// </summary>
	public static int CompareTo(ILocString x, ILocString y)
	{
		return string.CompareOrdinal(x.LocalizedText, y.LocalizedText);
	}

	/// <summary>
	/// Null text empties the label.
	/// </summary>
	public static void SetText(this UILabel label, ILocString text)
	{
		label.text = text != null ? text.LocalizedText : string.Empty;
	}
}
