/*
 * External partner identifiers; None is the zero default.
 */
namespace ShroudDatabase
{
	public enum ExternalPartner
	{
		None,
		Travian,
		BlackSun,
	}
}
