/*
 * Reasons recorded when an admin changes player content; None is 0.
 */
namespace Quavolia.SotA.Operations
{
	public enum PlayerContentChangedByAdminReason
	{
		None,
		Generic,
		PlayerRequest,
		Testing
	}
}
