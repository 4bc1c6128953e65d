/*
 * Short keys for a party member's starting data; UserId and CharacterName use the same strings as
 * in SocialListParameter.
 */
namespace Quavolia.SotA.Operations
{
	internal static class PartyMemberStartingProperties
	{
		public const string UserId = "uid";
		public const string SocialInfo = "si";
		public const string CharacterName = "cn";
		public const string Permissions = "pe";
		public const string ActorNumber = "an";
		public const string Properties = "pr";
	}
}
