/*
 * Short keys for a plot's state dictionary, covering ownership, access, revisions, expiry, town
 * claiming, guild, tax, store and display fields. Each key must stay unique in that dictionary;
 * several differ by only one letter, such as gl and gi.
 */
namespace Quavolia.SotA.Operations
{
	internal static class PlotStateParameter
	{
		public const string HouseName = "hn";
		public const string OwningCharacterName = "ocn";
		public const string OwningUserId = "ou";
		public const string AccessPermissions = "ap";
		public const string Options = "op";
		public const string Revision = "rn";
		public const string PlotPropertiesRevision = "ppr";
		public const string InactivityExpirationTime = "ex";
		public const string TownRestrictedClaiming = "tc";
		public const string TownClaimPermissionCharacterName = "tu";
		public const string PVPEnabled = "pv";
		public const string GuildLot = "gl";
		public const string GuildId = "gi";
		public const string Taxable = "tx";
		public const string ItemStoreId = "is";
		public const string DisplayName = "n";
	}
}
