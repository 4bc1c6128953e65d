/// <summary>
/// Supplies a text in two forms: a localized string and a debug string.
/// </summary>
public interface ILocString
{
	string LocalizedText { get; }

	string DebugText { get; }
}
