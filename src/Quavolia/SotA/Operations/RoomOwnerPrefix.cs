namespace Quavolia.SotA.Operations
{
	// This is kind of a hack, but one we're going to go with for a while until
	// we can come up with a good solution, probably server-side.
	internal static class RoomOwnerPrefix
	{
		/// <summary>
		/// Owner names with this prefix mark a private room.
		/// </summary>
		public const string kPrivate = "Private:";
	}
}
