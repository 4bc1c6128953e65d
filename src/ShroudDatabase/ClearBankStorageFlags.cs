namespace ShroudDatabase
{
	/// <summary>
	/// Location bits and storage kind bits are separate, so a request sets one of each.
	/// </summary>
	[System.Flags] // IMPORTANT: If you change the values of these, there are places in stored procedures that have to be updated to match them (search for stored procedures if values change)
	public enum ClearBankStorageFlags
	{
		None = 0x0,
		CurrentLocation = 0x1,
		OtherLocations = 0x2,
		PlotStorage = 0x4,
		NonPlotStorage = 0x8,

		AnyLocation = CurrentLocation | OtherLocations,
		PlotAndNonPlotStorage = PlotStorage | NonPlotStorage,
		/// <summary>
		/// All is 0xF, every defined bit.
		/// </summary>
		All = AnyLocation | PlotAndNonPlotStorage,
	}
}
