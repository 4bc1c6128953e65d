/// <summary>
/// Chooses between full and date-only output for date-time formatting.
/// </summary>
public enum DateTimeNBFormatting
{
	Full,
	DateOnly
}
