/*
 * Town permission bits; Resident equals Claim (0x1) and Steward is 0xF, and neither includes
 * Banned.
 */
namespace ShroudDatabase
{
	[System.Flags]
	public enum TownUserPermissions
	{
		None = 0x0,
		Claim = 0x1,
		ModifyClaimRestrictions = 0x2,
		SetPermissions = 0x4,
		Evict = 0x8,
		Banned = 0x10,

		Resident = Claim,
		Steward = Claim | ModifyClaimRestrictions | SetPermissions | Evict
	}
}
