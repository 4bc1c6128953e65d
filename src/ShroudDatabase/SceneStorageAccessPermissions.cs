/*
 * Two storage access bits; All combines both as 0x3.
 */
namespace ShroudDatabase
{
	[System.Flags]
	public enum SceneStorageAccessPermissions
	{
		None = 0x0,
		CanAddToInventory = 0x1,
		CanRemoveFromOrModifyInventory = 0x2,

		All = CanAddToInventory | CanRemoveFromOrModifyInventory,
	}
}
