namespace Quavolia.SotA.Operations
{
	internal static class StorageParameter
	{
        /// <summary>
        /// 32767 is short.MaxValue, so a stack count fits in a signed 16-bit field.
        /// </summary>
        public const int kMaxStackCount = 32767;
		public const int kMaxUploadSize = 256;  // The max size of the array passed on a service request

		/// <summary>
		/// Each bag counts twice since it is uploaded again, so 16 bags use 32 slots.
		/// </summary>
		public const int kMaxSubBagsPerTransaction = 16; // Each bag adds 2 to the total as it then getd reupload

		/// <summary>
		/// Name length ranges from 3 to 30 characters, both inclusive.
		/// </summary>
		public const int kMinUserInputtedItemNameLength = 3;  // an "Ab " would be 3
		public const int kMaxUserInputtedItemNameLength = 30;

        public const int kMaxProvisionalBags = 10;  // The max number you can have flying around
    }
}
