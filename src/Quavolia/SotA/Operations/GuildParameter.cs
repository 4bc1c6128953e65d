/*
 * Guild limits; a guild description's length is capped at 300.
 */
namespace Quavolia.SotA.Operations
{
	public static class GuildParameter
	{
		public const int MaxGuildDescriptionLength = 300;
	}
}
