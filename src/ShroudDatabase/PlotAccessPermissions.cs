/*
 * Plot access level: Public 0, Restricted 1, Private 2; these are not flags.
 */
namespace ShroudDatabase
{
	public enum PlotAccessPermissions
	{
		Public,
		Restricted,
		Private
	}
}
