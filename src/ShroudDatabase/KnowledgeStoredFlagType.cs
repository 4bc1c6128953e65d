/*
 * Removing Journal_Deprecated would shift Book, Location and Journal down by one from 2, 3 and 4.
 */
namespace ShroudDatabase
{
    public enum KnowledgeStoredFlagType
    {
        NPC,
        Journal_Deprecated,
        Book,
		Location,
		Journal
	}
}
