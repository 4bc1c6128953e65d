/*
 * Keys for a party member's room properties and overworld map location.
 */
namespace Quavolia.SotA.Operations
{
	internal static class PartyMemberParameter
	{
		public const string RoomProperties = "rprp";
		public const string OverworldMapLocation = "oml";
    }
}
