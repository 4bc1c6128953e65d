/*
 * Extension helpers that classify guild and party permission flags and character titles; each flag
 * test passes when any of its named bits is set.
 */
using System.Runtime.CompilerServices;

namespace ShroudDatabase
{
	public static class SharedEnumsExt
	{
		// Methods
		public static bool IsOfficer(this GuildUserPermissions Permissions)
		{
			// Counts as officer when the Leader bit is set and none of the three bits tested by
			// IsLeader are set.
			return !Permissions.IsLeader() && Permissions.IsOfficerOrLeader();
		}

		public static bool IsOfficerOrLeader(this GuildUserPermissions Permissions)
		{
			return (GuildUserPermissions.Leader & Permissions) != 0;
		}

		public static bool IsLeader(this GuildUserPermissions Permissions)
		{
			// Leadership here means any of the kick-officer, set-permissions or initiate-war bits;
			// for example, a value holding only InitiateWar counts as leader.
			return ((GuildUserPermissions.KickOfficer | GuildUserPermissions.SetPermissions | GuildUserPermissions.InitiateWar) & Permissions) != 0;
		}

		public static bool IsLeader(this PartyMemberPermissions Permissions)
		{
			return (PartyMemberPermissions.Leader & Permissions) != 0;
		}

		public static bool IsFounder(this CharacterTitle Title)
		{
			// The listed titles return true, and every title not listed falls through to false.
			switch (Title) {
			case CharacterTitle.Count:
			case CharacterTitle.Duke:
			case CharacterTitle.Earl:
			case CharacterTitle.Explorer:
			case CharacterTitle.Founder:
			case CharacterTitle.GrandDuke:
			case CharacterTitle.HighBaron:
			case CharacterTitle.HoherEdelmann:
			case CharacterTitle.ImmortalAdventurer:
			case CharacterTitle.KnightCommander:
			case CharacterTitle.Lord:
			case CharacterTitle.LordOfTheManor:
			case CharacterTitle.NobleCitizen:
			case CharacterTitle.Pioneer:
			case CharacterTitle.RoyalAncestor:
			case CharacterTitle.RoyalArchivist:
			case CharacterTitle.RoyalArtisan:
			case CharacterTitle.RoyalCartographer:
			case CharacterTitle.RoyalCurator:
			case CharacterTitle.RoyalKnightMarshal:
			case CharacterTitle.RoyalLordMarshal:
			case CharacterTitle.RoyalNavigator:
			case CharacterTitle.RoyalPatron:
			case CharacterTitle.RoyalTinkerer:
			case CharacterTitle.RoyalFounder:
			case CharacterTitle.BaronFounder:
				return true;
			default:
				return false;
			}
		}
	}
}
