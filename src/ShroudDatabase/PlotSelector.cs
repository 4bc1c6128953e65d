namespace ShroudDatabase
{
	public enum PlotSelector
	{
		/// <summary>
		/// Zero doubles as the public instance, so a default plot id reads as public.
		/// </summary>
		Public = 0,               // PlotId defaults to 0 which is the public instance / row
		Basement = 1,             // Used by the caller to say get the basement instead of a real lot
	}
}
