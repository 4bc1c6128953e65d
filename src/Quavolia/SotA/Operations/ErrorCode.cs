using System.Linq;

namespace Quavolia.SotA.Operations
{
    /// <summary>
    /// Lists available error codes for the Portal application.
    /// </summary>
    public enum ErrorCode : short
    {
        // -------------------------------------------------------------------------------------------------------
        //  Basic Errors
        // -------------------------------------------------------------------------------------------------------

        /// <summary>
        ///     <para>Success - No Error</para>
        /// </summary>
        Ok = 0,

        /// <summary>
        ///     <para>Operation request is invalid.</para> 
        /// <para>    May be due to missing or wrong arguments sent with the request.</para> 
        /// <para>    May be sent in response to Authenticate, Logon or CreateCharacter requests.</para> 
        /// </summary>
        OperationInvalid = 1,

        /// <summary>
        ///     <para>Server Error - Reason Unknown</para> 
        /// <para>    Generally sent when the server-side code throws an exception.</para>
        /// </summary>
        InternalServerError = 2,

        // -------------------------------------------------------------------------------------------------------
        //  Authentication Errors
        // -------------------------------------------------------------------------------------------------------

        /// <summary>
        ///     <para>Authentication Invalid</para> 
        /// <para>    The login request failed due to bad username/password combination</para>
        /// </summary>
        InvalidAuthentication = 3,

        // -------------------------------------------------------------------------------------------------------
        //  Room Errors
        // -------------------------------------------------------------------------------------------------------

        // We don't use these yet. Game should be existing before a client connects. For future.

        /** The (room-) name given for creation is already in use (can't create another room with it). */
        GameIdAlreadyExists = 4,
        
        /** Photon client peers join an existing room via the room-name. If the room reached maxplayer-count or
        got closed, this error is returned. */
        GameFull = 5,

        /** Client tried to rejoin a room, but that room has from-flag isOpen == false and can't be accessed. */
        GameClosed = 6,

        // We don't really use these yet. Available for future.

        /** The (server) lobby a client tries to join does not exist or is not "available". */
        ServerFull = 7,
        
        /** For webhooks */
        WebServerError = 8,
        
        /**
         * OpRedirect error is sent by client when another region and subsequent connect is reqired
         * This error should be respect but shouldn't happen as long as only correct OpJoin are sent.
         */
        NoMatchFound = 9,
        /// <summary>
        /// The enum is backed by a short, so every code must fit in -32768..32767.
        /// default(ErrorCode) is Ok (0).
        /// </summary>
        RedirectRepeat = 10,

        /** Creation of game failed because game ID not exists. */
        GameIdNotExists = 11,

        /** Autocreation of game failed because Dev+ access needed */
        DevPlusAccessRequired = 12,

        RedundantOperation = 13,

        // -------------------------------------------------------------------------------------------------------
        //  Character Service Errors
        // -------------------------------------------------------------------------------------------------------

        /// <summary>
        ///     <para>Indicates operation failed due to plot ownership check</para> 
        /// </summary>
        NotOwnedByYou = 14,

        /// <summary>
        ///     <para>Indicates operation failed because the plot was already owned by the character</para> 
        /// </summary>
        PlotAlreadyOwnedByYou = 15, 

        /// <summary>
        ///     <para>Indicates insuffient permissions for the requested operation.</para> 
        /// </summary>
        InsufficientAccess = 16,

        // -------------------------------------------------------------------------------------------------------
        //  Patching Errors
        // -------------------------------------------------------------------------------------------------------

        // patch server code
        /** Indicates that the game server and app component are not at the same patch level. */
        PatchVersionMismatch = 17,

        // -------------------------------------------------------------------------------------------------------
        //  Areas and Plot Access Errors
        // -------------------------------------------------------------------------------------------------------

        //plot and area server code
        PublicAccessDisabled = 18, 

        // -------------------------------------------------------------------------------------------------------
        //  Auth/Launch Errors
        // -------------------------------------------------------------------------------------------------------

        // The rest of the app server codes
        AccountIsBanned = 19,

        // -------------------------------------------------------------------------------------------------------
        //  Misc New Errors
        // -------------------------------------------------------------------------------------------------------
        ExceededMaxQueuedIoOperations = 20, 
        /// <summary>
        /// Every value here is written out, so reordering members changes nothing. Changing a
        /// number changes which code the client reads.
        /// </summary>
        AccountNoAccess = 21, 
        ExceedsSizeLimit = 22,
        TradeRevisionMismatch = 23,
        ItemAlreadyLocked = 24,
        CharacterNameNotFound = 25,
        /// <summary>
        /// No member has value 26. Enum.IsDefined returns false for a received 26, and ToString
        /// yields "26".
        /// </summary>
        InsufficientResources = 27,
        MaintenanceModeEnabled = 28,
        InvalidSteamAuthentication = 29,
        SteamAccountNotLinked = 30,
        UsernameAlreadyInUse = 31,
        EmailAlreadyInUse = 32,
        MarketServiceUnavailable = 33,
        BlockedByAdmin = 34,
        BlockedByOwner = 35,
        ItemLockPending = 36,
        PendingItemLockTimeout = 37,
        WaitingOnPreviousGame = 38,
        NewCharacterSequenceNotComplete = 39,
        BusyTryAgainLater = 40,
        LockedByAdmin = 41,
        NameNotAllowed = 42,
        AddresseeInboxFull = 43,
        PlayerHasBlockedRequest = 44,
        /// <summary>
        /// The next free number is 46. The block below counts down from 32757, which leaves
        /// 46..32754 unassigned.
        /// </summary>
        PlotPropertiesRevisionMismatch = 45,

        // -------------------------------------------------------------------------------------------------------
        //  Reserved for future use while StartRoomAsynchronously is removed
        // -------------------------------------------------------------------------------------------------------
        MaxCcuReached = 32757,
        /// <summary>
        /// Declared in descending order: 32757, 32756, 32755.
        /// </summary>
        InvalidRegion = 32756,
        AppAuthenticationFailed = 32755,
    }
}
