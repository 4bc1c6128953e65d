/*
 * Key naming the bank storage location used for guild wars.
 */
namespace Quavolia.SotA.Operations
{
	internal static class GuildWarParameter
	{
		public const string BankStorageLocation = "gw";
	}
}
