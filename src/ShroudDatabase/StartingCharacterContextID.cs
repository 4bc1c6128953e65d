/*
 * Starting contexts for a new character; None is 0.
 */
namespace ShroudDatabase
{
    public enum StartingCharacterContextID
    {
        None,
        NewCharacter,
        Fighter,
        Mage,
        Ranger
    }
}
