/*
 * Character creation results: negative values are authorization or server errors, zero is success,
 * and positive values are reasons for rejection.
 */
namespace Quavolia.SotA.Operations
{
    public enum CreateCharacterResult
    {
        InternalServerError = -2,
        NotAuthorized = -1,
        Ok = 0,
        NameNotAllowed = 1,
        NameAlreadyInUseByOther = 2,
        NameAlreadyInUseBySelf = 3,
        WaitingOnPreviousGame = 4
    }
}
