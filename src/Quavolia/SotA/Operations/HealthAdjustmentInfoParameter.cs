/*
 * Keys and a length limit for packing a health adjustment into a dictionary; trailing comments
 * give the type stored under each key.
 */
namespace Quavolia.SotA.Operations
{
    internal static class HealthAdjustmentInfoParameter
    {
        /// <summary>
        /// Upper bound on the length of the string stored under kHitAnimationStateKey.
        /// </summary>
        public const int kMaxAnimationStateLength = 32;

        /// <summary>
        /// Keys a through l follow the alphabetical order of the field names; a new key must not
        /// reuse any letter taken here, including n below.
        /// </summary>
        public const string kAmountKey = "a";   // float
        public const string kDamageFlagsKey = "b"; // byte
        public const string kDamageLocationKey = "c";   // byte
        public const string kDamageTypeKey = "d";   // int
        public const string kHitAnimationStateKey = "e"; // string
        public const string kHitTypeKey = "f"; // byte
        public const string kIsDOTKey = "g"; // bool
        public const string kRuneIdKey = "h"; // string
        public const string kShowCombatTextKey = "i"; // bool
        public const string kSourceKey = "j";   // int
        public const string kTargetKey = "k";   // int
        public const string kWeaponVelocityKey = "l";   // float

		public const string kSourcePartyOrCharacterKey = "spc";  // byte (PhotonBinarySerializeTypes)
		public const string kSourceActorIdKey = "n";  // object (PhotonBinarySerializeTypes)
	}
}
