/// <summary>
/// Lists a None value, a Test value and seven spoken languages.
/// </summary>
public enum Language
{
	None,
	Test,
	English,
	German,
	French,
	Spanish,
	Italian,
	Portuguese,
	Russian
}
