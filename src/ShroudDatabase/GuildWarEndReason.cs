/*
 * Why a guild war ended: a forfeit by either guild, or expiry.
 */
namespace ShroudDatabase
{
	public enum GuildWarEndReason
	{
		None,
		ForfeitedByGuildA,
		ForfeitedByGuildB,
		Expired
	}
}
