/*
 * Repair kinds, with explicit values 0 to 2.
 */
namespace ShroudDatabase
{
    public enum RepairType
    {
        None = 0,
        Standard = 1,
        Crown = 2
    }
}
