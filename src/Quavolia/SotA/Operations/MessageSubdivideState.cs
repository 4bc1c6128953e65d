/*
 * Bit flags, so one message can carry several stages at once, such as Begin | Complete = 0x5.
 */
namespace Quavolia.SotA.Operations
{
	[System.Flags]
	public enum MessageSubdivideState
	{
		Begin = 0x1,
		Update = 0x2,
		Complete = 0x4,
	};
}
