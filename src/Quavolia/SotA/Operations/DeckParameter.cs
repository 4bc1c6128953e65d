/*
 * Short string keys for a deck's stored properties; within one deck dictionary each key must stay
 * distinct, or one value would overwrite another.
 */
namespace Quavolia.SotA.Operations
{
	internal static class DeckParameter
	{
		public const string kNamePropertyKey = "n";
		public const string kStartingNamePropertyKey = "s";

		// Optional sub dictionaries
		public const string kCardsPropertyKey = "c";

		public const string kLockedCardsPropertyKey = "l";
		public const string kAssignedCardsPropertyKey = "a";
		public const string kEquipmentPropertyKey = "e";
	}
}
