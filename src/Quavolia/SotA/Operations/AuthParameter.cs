namespace Quavolia.SotA.Operations
{
	// Parameters that can be used to authenticate an account
	public static class AuthParameter
	{
		// Constants
		public const string PatchVersion = "plumpkin-pick4";
	}
}
