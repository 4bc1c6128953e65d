/*
 * Keys for the message-of-the-day collection and each message's text, login flag and enabled flag.
 */
namespace Quavolia.SotA.Operations
{
	internal static class MessageOfTheDayParameter
	{
		public const string kMessagesPropertyKey = "m";
		public const string kTextPropertyKey = "t";
		public const string kForLoginPropertyKey = "l";
		public const string kEnabledPropertyKey = "e";
	}
}
