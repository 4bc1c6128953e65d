/*
 * Keys linking a ransom id to its location text, its party-or-character source tag and the
 * victim's name.
 */
namespace Quavolia.SotA.Operations
{
	internal static class RansomLocationParameter
	{
		public const string kRansomId = "a";   // MongoDB.Bson.ObjectId
		public const string kRansomLocation = "b";  // string
		public const string kPartyOrCharacterSource = "pcs";  // byte (PhotonBinarySerializeTypes)
		public const string kRansomVictimCharacterName = "d";   // string
	}
}
