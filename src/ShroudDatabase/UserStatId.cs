namespace ShroudDatabase
{
	public enum UserStatId
	{
		/// <summary>
		/// Values are explicit and not in order, so look for the highest value before adding one.
		/// </summary>
		None = 0,

		// Example stats to use while testing
		// Be sure to update the UserStat class if you make any new entries here
		Test1 = 1,
		Test2 = 2,
		/// <summary>
		/// Test3 is 6 though listed before 3 to 5.
		/// </summary>
		Test3 = 6,

		CompositeTest1 = 3,
		CompositeTest2 = 4,
		CompositeTest3 = 5,

		CraftingCreatedItemCount = 7,
		CraftingModifiedItemCount = 8,
		CraftingTotal = 9,

		NpcKills = 10,
		PlayerKills = 11,
										
		// Exploration
		ExploreOwlsHead = 12,
		
		// Friends
		FriendedLordBritish = 13,
		FriendedDarkstarr = 14,
		ExploreBraemar = 15,

		// Social
		JoinedParty = 16,
		JoinedGuild = 17,

		// AOTC Quests
		Quest_Soltown_Key_Without_a_Lock = 18,
		Quest_Soltown_It_Looks_Pretty_Good_On_You = 19,
		Quest_Soltown_The_Bouncers_Iron_Blade = 20,
		Quest_Ardo_Necro_Home_Is_Where_Your_Heart_Is = 21,
		Quest_Ardo_Necro_City_of_Cutthroat_Hearts = 22,
		Quest_Ardo_Necro_Report_Received_Filed_and_Ignored = 23,
		Quest_Ardo_Necro_A_Writ_of_Betrayal = 24,
		Quest_Ardo_Necro_A_Ring_of_Betrayal = 25,
		Quest_Ardo_Necro_The_Minister_of_Vipers = 26,
		Quest_Ardo_Necro_The_Vipers_Strike = 27,
		Quest_Ardo_Necro_The_Court_of_Souls = 28,
	}
}
