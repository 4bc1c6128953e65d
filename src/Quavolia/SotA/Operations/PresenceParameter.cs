/*
 * Presence room properties key, the same string as PartyMemberParameter.RoomProperties.
 */
namespace Quavolia.SotA.Operations
{
	internal static class PresenceParameter
	{
		public const string RoomProperties = "rprp";
	}
}
