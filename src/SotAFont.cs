/// <summary>
/// Lists five font styles, including two handwriting variants and a runic one.
/// </summary>
public enum SotAFont
{
	Standard,
	Fancy,
	Handwriting_Print,
	Handwriting_Cursive,
	Runic
}
