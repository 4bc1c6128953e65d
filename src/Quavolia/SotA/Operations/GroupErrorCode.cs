/*
 * Error codes for group operations covering guilds and parties; Ok is pinned at zero and each
 * later member takes the next integer in order, so inserting a value mid-list renumbers everything
 * after it.
 */
namespace Quavolia.SotA.Operations
{
    public enum GroupErrorCode
    {
        Ok = 0,
        NameNotFound,
        PlayerIsNotOnline,
        PlayerHasBlockedRequest,
        InvalidOperation,
        InternalServerError,
        PriviledgedOperation,
        PlayerIsBusy,
        PlayerIsNotInThisInstance,
        NameAlreadyExists,
        NameNotAllowed,
        PlayerNotInGuild,
        PlayerAlreadyInGuild,
        PlayerAlreadyInvited,
        MaxGuildInvitationsExceeded,
        BlockedByAdmin,	
        PartyIsFull,
        PlayerAlreadyInParty,
        PlayerNotInParty,
    }
}
