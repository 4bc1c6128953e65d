/*
 * Keys for one social list entry, plus a cap of 128 on note length; Ts-suffixed names mark
 * timestamp values, and the Rev-prefixed keys pair with Status and ModTimeTs.
 */
namespace Quavolia.SotA.Operations
{
	internal static class SocialListParameter
	{
		public const string UserId = "uid";
		public const string CharacterName = "cn";
		public const string Status = "st";
		public const string ModTimeTs = "mt";
		public const string Online = "ol";
		public const string Guild = "gu";
		public const string GuildPermissions = "gp";
		public const string AckStatus = "ack";
		
		public const string Presence = "pse";
		public const string RevStatus = "rst";
		public const string RevModTimeTs = "rmt";
		public const string RevLastOnlineTs = "lot";
		public const string Note = "nt";

		/// <summary>
		/// Cap on the length of the text stored under the Note key.
		/// </summary>
		public const int MaxNoteLength = 128;
    }
}
