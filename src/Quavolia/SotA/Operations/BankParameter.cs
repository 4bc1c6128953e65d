/*
 * Holds the constant key that names the global bank storage location.
 */
namespace Quavolia.SotA.Operations
{
    internal static class BankParameter
    {
        public const string kGlobalBankStorageLocation = "Gl";
    }
}
