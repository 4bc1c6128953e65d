/// <summary>
/// Bundles a float range with number formatting, sign display and a flag for which direction counts
/// as good.
/// </summary>
public struct RangeTextParameters
{
	public float MinValue;

	public float MaxValue;

	public NumberFormatting Formatting;

	public NumberSignOption NumberSignOption;

	public bool PositiveValuesAreGood;
}
