/*
 * Keys a through j for the fields of a ransom record, with trailing comments giving stored types;
 * kRansomId and kRansomVictimCharacterName use the same letters as in RansomLocationParameter.
 */
namespace Quavolia.SotA.Operations
{
	internal static class RansomInfoParameter
	{
		public const string kRansomId = "a";   // MongoDB.Bson.ObjectId
		/// <summary>
		/// Holds a RansomStatus, so renumbering that enum changes the meaning of values under this
		/// key.
		/// </summary>
		public const string kRansomStatus = "b";   // RansomStatus
		public const string kLocalUserIsVictim = "c";   // bool
		public const string kRansomVictimCharacterName = "d";   // string
		public const string kRansomClaimerCharacterName = "e";   // string
		public const string kRansomTrophyInventory = "f";   // MongoDB.Bson.ObjectId
		public const string kRansomInventory = "g";   // MongoDB.Bson.ObjectId
		public const string kRansomValue = "h";   // int
		public const string kRansomExpirationTime = "i";   // DateTime
		public const string kRansomType = "j";   // RansomType
	}
}
