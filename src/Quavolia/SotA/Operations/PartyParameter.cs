/*
 * A party holds at most eight players.
 */
namespace Quavolia.SotA.Operations
{
	public static class PartyParameter
	{
		public const int MaxPlayers = 8;
	}
}
