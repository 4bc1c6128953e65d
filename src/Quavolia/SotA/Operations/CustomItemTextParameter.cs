namespace Quavolia.SotA.Operations
{
    internal static class CustomItemTextParameter
    {
		/// <summary>
		/// Upper bound on custom item text length, in characters.
		/// </summary>
		public const int kMaxTextLength = 1000;   // validated by the user when saving
    }
}
