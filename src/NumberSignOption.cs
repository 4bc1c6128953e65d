/// <summary>
/// Controls when a sign is shown: always, if non-zero, if negative, or never.
/// </summary>
public enum NumberSignOption
{
	IncludeAlways,
	IncludeIfNonZero,
	IncludeIfNegative,
	ExcludeAlways
}
