/*
 * Character gender values: Male 0, Female 1, Neuter 2.
 */
namespace ShroudDatabase
{
    public enum CharacterGender
    {
        Male,
        Female,
        Neuter
    }
}
