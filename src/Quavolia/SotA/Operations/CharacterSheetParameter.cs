/*
 * Declares the string keys for a character sheet: version markers, adventurer and producer
 * experience with pooled, maximum and daily amounts, gold, and creation details. The class holds
 * only constants, so each key is just the text that the reading and writing code must agree on.
 */
using System;

namespace Quavolia.SotA.Operations
{
    static class CharacterSheetParameter
    {
        /// <summary>
        /// Each version key is its own string, separate from the data key of the same family, so a
        /// version and its data are stored apart.
        /// </summary>
        public const String AdventurerExperienceVersion = "AdvExpVer";
        public const String ProducerExperienceVersion = "ProdExpVer";
        public const String AdventurerSkillsVersion = "AdvSkillVer";

        // Actual data
        public const String AdventurerExperience = "AdvExp";
        public const String PooledAdventurerExperience = "AdvExpPool";
        public const String ProducerExperience = "ProExp";
        public const String PooledProducerExperience = "ProExpPool";
        public const String MaxAdventurerExperience = "MaxAdvExp";
        public const String MaxProducerExperience = "MaxProExp";

        public const String DailyAdventurerExperience = "DailyAdvExp";
        public const String DailyProducerExperience = "DailyProExp";
        public const String Gold = "Gold";

        public const String StartingCharacterContext = "StartChar";
        public const String CharacterCreationEra = "CreEra";
    }
}
