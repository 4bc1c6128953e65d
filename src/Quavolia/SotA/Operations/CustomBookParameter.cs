namespace Quavolia.SotA.Operations
{
    internal static class CustomBookParameter
    {
		/// <summary>
		/// Title and content caps; content must leave room for embedded item links.
		/// </summary>
		public const int kMaxTitleLength = 32;
		public const int kMaxContentLength = 8000; // This has with items to printf etc plus everything else
		public const int kMaxBookDescriptionsLength = 20;

		public const string kTitleKey = "t";                 // string
        public const string kAuthorCharacterNameKey = "ac";  // string
        public const string kAuthorUserIdKey = "u";          // string
		public const string kContentKey = "c";               // string
		/// <summary>
		/// Stored as the int value of BookFont, so reordering that enum changes saved books.
		/// </summary>
		public const string kFontKey = "f";					// int (BookFont)
	}
}
