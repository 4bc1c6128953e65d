namespace Quavolia.SotA.Operations
{

    // These are all of the parameter keys to the CS message custom data dictionary and any sub-dictionaries we might use within.

    internal static class CSMessageParameter
    {

        //////////////////////////////////////////////////////////////////////////
        // General, common to all message types

        // Many message types contain only the timestamp or to dictionary, but they must exist.
        public const string kCreationTimeKey = "ct";


        //////////////////////////////////////////////////////////////////////////
        // Book Banned State Message

        public static class BookBanned
        {
            /// <summary>
            /// Keys only need to be unique within one sub-class; "rs" recurs across messages.
            /// </summary>
            public const string kBannedState = "bs";   // bool For Ban or Unban
            public const string kReasonKey = "rs";		// string
            public const string kBookTitle = "bt";
        }


        //////////////////////////////////////////////////////////////////////////
        // Character Name Changed

        public static class CharacterNameChanged
        {
            public const string kReasonKey = "rs";			// string
            public const string kCommentKey = "co";			// string
            public const string kOldCharacterNameKey = "on";	// string
            public const string kNewCharacterNameKey = "nn";	// string
        }

		//////////////////////////////////////////////////////////////////////////
		// Customer Service Message (for Transactions)

		public static class CustomerServiceMessage
        {
            public const string kMessageKey = "mg";			// string
        }

		//////////////////////////////////////////////////////////////////////////
		// DailyGoldGiveaway Message

		public static class DailyGoldGiveaway
		{
			/// <summary>
			/// Gold and Coto amounts share one message, each under its own single-letter key.
			/// </summary>
			public const string kGoldGiven = "g";			// int
            public const string kCotoGiven = "c";           // int
        }

		//////////////////////////////////////////////////////////////////////////
		// Guild Description Removed

		public static class GuildDescriptionRemoved
		{
			public const string kReasonKey = "rs";			// string
			public const string kCommentKey = "co";			// string
		}

		//////////////////////////////////////////////////////////////////////////
		// Guild Name Changed

		public static class GuildNameChanged
        {
            public const string kReasonKey = "rs";			// string
            public const string kCommentKey = "co";			// string
            /// <summary>
            /// Old-name key "on" matches CharacterNameChanged, so readers can share lookup code.
            /// </summary>
            public const string kOldGuildNameKey = "on";	// string
            public const string kNewGuildNameKey = "ng";	// string
        }

        //////////////////////////////////////////////////////////////////////////
        // LotDeedExpired

        public static class LotDeedExpired
        {
            /// <summary>
            /// Scene id of the lot whose deed expired, sent as an int.
            /// </summary>
            public const string kSceneIdKey = "sc";			// int
        }

        //////////////////////////////////////////////////////////////////////////
        // Item Name Removed

        public static class ItemNameRemoved
        {
            public const string kName = "n";			    // string
            public const string kItem = "i";		        // string
        }

		//////////////////////////////////////////////////////////////////////////
		// NewMail

		public static class NewMail
		{
			/// <summary>
			/// The whole mail object travels under this one key, not flattened fields.
			/// </summary>
			public const string kMail = "m";				// UserMail
		}
		
		//////////////////////////////////////////////////////////////////////////
		// ItemTextBanned

		public static class ItemTextBanned
		{
			public const string kBannedState = "bs";   // bool For Ban or Unban
			public const string kReasonKey = "rs";		// string
		}

		//////////////////////////////////////////////////////////////////////////
		// GuildWarTrophyAwarded

		public static class GuildWarTrophyAwarded
		{
			/// <summary>
			/// Carries a whole trophy object under one key.
			/// </summary>
			public const string kTrophyKey = "tr";			// GuildWarTrophy
		}
	}
}
