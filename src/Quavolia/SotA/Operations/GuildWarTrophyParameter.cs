/*
 * Dictionary keys for a guild war trophy's war description and date.
 */
namespace Quavolia.SotA.Operations
{
	internal static class GuildWarTrophyParameter
	{
		public const string GuildWarDescriptionKey = "w";
		public const string DateKey = "d";
	}
}
