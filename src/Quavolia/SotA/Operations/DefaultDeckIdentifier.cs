/*
 * Reserved identifier string for the default deck.
 */
namespace Quavolia.SotA.Operations
{
	internal static class DefaultDeckIdentifier
	{
		public const string DefaultDeckId = "def";
	}
}
