/*
 * Two character experience types: Adventurer is 0 and Producer is 1.
 */
namespace Quavolia.SotA.Operations
{
	public enum CharacterExperienceType
	{
		Adventurer,
		Producer,
	}
}
