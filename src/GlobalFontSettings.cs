/*
 * Holds the font and text-colour settings in a ScriptableObject asset and maps the SotAFont and
 * TextColor enums onto them. The defaults written on the fields apply when the asset is created,
 * and values saved in the asset replace them. Font_GetFont returns null for a font it does not
 * list. GetTextColor falls back to DefaultTextColor, which reads the white field. Both methods
 * first report an unknown value through PortDebug.LogErrorFormat.
 */
using UnityEngine;

public class GlobalFontSettings : ScriptableObject
{
	[SerializeField]
	Font Fonts_Standard;

	[SerializeField]
	Font Fonts_Fancy;

	[SerializeField]
	Font Fonts_Handwriting_Print;

	[SerializeField]
	Font Fonts_Handwriting_Cursive;

	[SerializeField]
	Font Fonts_Runic;

	[SerializeField]
	Color TextColor_White = Color.white;

	[SerializeField]
	Color TextColor_Black = Color.black;

	/// <summary>
	/// Parsed from a hex string by NGUIText.ParseColor; as with every field here, a colour saved in
	/// the asset overrides it.
	/// </summary>
	[SerializeField]
	Color TextColor_Cream = NGUIText.ParseColor("FFE4A3");

	[SerializeField]
	Color TextColor_Gold = Color.yellow;

	[SerializeField]
	Color TextColor_Peach = Color.yellow;

	[SerializeField]
	Color TextColor_Gray = Color.gray;

	/// <summary>
	/// Halfway from white to Unity's gray (0.5, 0.5, 0.5) gives (0.75, 0.75, 0.75), a lighter gray.
	/// </summary>
	[SerializeField]
	Color TextColor_LightGray = Color.Lerp(Color.white, Color.gray, 0.5f);

	[SerializeField]
	Color TextColor_Green = Color.green;

	/// <summary>
	/// Halfway from white (1, 1, 1) to green (0, 1, 0) gives (0.5, 1, 0.5).
	/// </summary>
	[SerializeField]
	Color TextColor_LightGreen = Color.Lerp(Color.white, Color.green, 0.5f);

	[SerializeField]
	Color TextColor_Blue = Color.Lerp(Color.white, Color.blue, 0.5f);

	/// <summary>
	/// A quarter of the way from white to blue gives (0.75, 0.75, 1), paler than TextColor_Blue at
	/// (0.5, 0.5, 1).
	/// </summary>
	[SerializeField]
	Color TextColor_LightBlue = Color.Lerp(Color.white, Color.blue, 0.25f);

	[SerializeField]
	Color TextColor_Cyan = Color.cyan;

	[SerializeField]
	Color TextColor_Purple = NGUIText.ParseColor("8000FF");

	[SerializeField]
	Color TextColor_Red = Color.red;

	[SerializeField]
	Color TextColor_RedOrange = NGUIText.ParseColor("FF3B0F");

	[SerializeField]
	Color TextColor_Orange = Color.Lerp(Color.yellow, Color.red, 0.5f);

	[SerializeField]
	Color TextColor_Yellow = Color.yellow;

	[SerializeField]
	Color TextColor_Brown = Color.white;

	#region Public interface

	/// <summary>
	/// Reads TextColor_White, so editing the white colour in the asset also changes the default and
	/// the GetTextColor fallback.
	/// </summary>
	public Color DefaultTextColor
	{
		get
		{
			return TextColor_White;
		}
	}

	public Font Font_GetFont(SotAFont font)
	{
		switch (font)
		{
			case SotAFont.Standard:
				return Fonts_Standard;
			case SotAFont.Fancy:
				return Fonts_Fancy;
			case SotAFont.Handwriting_Print:
				return Fonts_Handwriting_Print;
			case SotAFont.Handwriting_Cursive:
				return Fonts_Handwriting_Cursive;
			case SotAFont.Runic:
				return Fonts_Runic;
			default:
				// An enum value not listed, such as a newly added member or a cast integer, is
				// logged and yields null, so callers must handle a missing font.
				PortDebug.LogErrorFormat("Unrecognized SotAFont: {0}", font);
				return null;
		}
	}

	public Color GetTextColor(TextColor textColor)
	{
		switch (textColor)
		{
			case TextColor.Default:
				return DefaultTextColor;
			case TextColor.White:
				return TextColor_White;
			case TextColor.Black:
				return TextColor_Black;
			case TextColor.Cream:
				return TextColor_Cream;
			case TextColor.Gold:
				return TextColor_Gold;
			case TextColor.Peach:
				return TextColor_Peach;
			case TextColor.Gray:
				return TextColor_Gray;
			case TextColor.LightGray:
				return TextColor_LightGray;
			case TextColor.Green:
				return TextColor_Green;
			case TextColor.LightGreen:
				return TextColor_LightGreen;
			case TextColor.Blue:
				return TextColor_Blue;
			case TextColor.LightBlue:
				return TextColor_LightBlue;
			case TextColor.Cyan:
				return TextColor_Cyan;
			case TextColor.Purple:
				return TextColor_Purple;
			case TextColor.Red:
				return TextColor_Red;
			case TextColor.RedOrange:
				return TextColor_RedOrange;
			case TextColor.Orange:
				return TextColor_Orange;
			case TextColor.Yellow:
				return TextColor_Yellow;
			case TextColor.Brown:
				return TextColor_Brown;
			default:
				// An unknown value is logged and still returns a usable colour instead of null or
				// an exception.
				PortDebug.LogErrorFormat("Unrecognized TextColor: {0}", textColor);
				return DefaultTextColor;
		}
	}

	#endregion
}
