/// <summary>
/// Chooses between full and abbreviated output for time-span formatting.
/// </summary>
public enum TimeSpanFormatting
{
	Full,
	Abbreviated
}
