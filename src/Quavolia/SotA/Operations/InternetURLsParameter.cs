/*
 * Keys for the messages collection and each entry's name and URL.
 */
namespace Quavolia.SotA.Operations
{
	internal static class InternetURLsParameter
	{
		public const string kMessagesPropertyKey = "i";
		public const string kNamePropertyKey = "n";
		public const string kURLPropertyKey = "u";
	}
}
