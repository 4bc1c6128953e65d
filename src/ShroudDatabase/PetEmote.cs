/*
 * Pet emote values: None is 0, Dance is 1.
 */
namespace ShroudDatabase
{
    public enum PetEmote
    {
        None,
        Dance,
    }
}
