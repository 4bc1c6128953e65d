/*
 * Limit of 65536, or 2^16, on compressed text song data.
 */
namespace Quavolia.SotA.Operations
{
    public static class TextSongParameter
    {
		public const int MaxCompressedDataSize = 65536;
    }
}
