/*
 * Plot permission bits; Kindred is 0x2|0x4|0x8 = 0xE, Trustee adds 0x10 and 0x40 for 0x5E, and
 * CoOwner adds 0x20 for 0x7E, so none of the three includes Banned or ItemOwnership.
 */
namespace ShroudDatabase
{
	[System.Flags]
	public enum PlotUserPermissions
	{
		None = 0x0,
		Banned = 0x1,
		Public = 0x2,
		Access = 0x4,
		ModifyKindredContents = 0x8,
		ModifyTrusteeContents = 0x10,
		ModifyOwnerContents = 0x20,
		SetPermissions = 0x40,
		ItemOwnership = 0x80,

		Kindred = Public | Access | ModifyKindredContents,
		Trustee = Kindred | ModifyTrusteeContents | SetPermissions,
		CoOwner = Trustee | ModifyOwnerContents
	}
}
