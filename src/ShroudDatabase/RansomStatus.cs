namespace ShroudDatabase
{
	public enum RansomStatus
	{
		/// <summary>
		/// Created is zero; every Resolved value ends the ransom.
		/// </summary>
		Created,				// A ransom starts in the created state
		Claimed,				// It's possible to claim a ransom multiple times
		ResolvedNotClaimed,		// Lost before it could be claimed
		ResolvedGaveUpItems,	// Victim gave up the items
		ResolvedPaidGold,		// Vicim paid off the amount
		ResolvedClearedClaim,	// Claimer gave up the claim
		ResolvedTimeExpired		// Neither of the above happened and the time expired
	}
}
