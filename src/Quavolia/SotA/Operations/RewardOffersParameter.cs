/*
 * Key naming the rewards bank storage location, alongside the global and guild war ones.
 */
namespace Quavolia.SotA.Operations
{
	internal static class RewardOffersParameter
	{
		public const string kRewardBankStorageLocation = "Rw";
    }
}
