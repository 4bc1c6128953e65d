/*
 * Enumerates the contexts from which items get added; None is the zero default.
 */
namespace Quavolia.SotA.Operations
{
	public enum AddItemsContext
	{
		None,
		DevConsole,
		Test,
		WorldItem,
	}
}
