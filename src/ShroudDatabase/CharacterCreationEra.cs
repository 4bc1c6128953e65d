/*
 * Current aliases Release40, so both equal 1 and compare equal.
 */
namespace ShroudDatabase
{
    public enum CharacterCreationEra
    {
        None,
        Release40,
		Current = Release40,
    }
}
