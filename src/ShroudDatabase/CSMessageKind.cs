/*
 * Lists the kinds of customer-service messages.
 */
namespace ShroudDatabase
{
    public enum CSMessageKind
    {
        /// <summary>
        /// The implicit values run 0 to 4 here and resume after each explicit value: 5, 8 and 15
        /// are skipped. Adding a member without a value shifts every later one.
        /// </summary>
        None, ServerReceivedUnexpectedData, CharacterNameChangedByAdmin, GuildNameChangedByAdmin,
        LotDeedExpired,
        EvictedFromTown = 6,
        CustomerServiceMessage,
        RansomGoldReward = 9,
        GuildDescriptionRemovedByAdmin,
        GuildWarTrophyAwarded,
        LotDeedExpiredDueToTaxes,
        BookBanned,
        ItemTextBanned, DailyGoldGiveaway = 16, InvalidItemNameRemoved, NewMail, DailyEXPBonus
    }
}
