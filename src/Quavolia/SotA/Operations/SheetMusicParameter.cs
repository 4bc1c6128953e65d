/*
 * Length limits for sheet music title, content and description list, the same numbers as the
 * custom book limits.
 */
namespace Quavolia.SotA.Operations
{
	internal static class SheetMusicParameter
	{
		public const int kMaxTitleLength = 32;
		public const int kMaxContentLength = 8000;
		public const int kMaxMusicDescriptionsLength = 20;
	}
}
