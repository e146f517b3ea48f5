/// <summary>
/// Keys of texts that the network code shows (looked up with Language.Get in the "Network" sheet).
/// </summary>
public static class ConstantLanguage
{
	public const string CONFIRM_SWAP_ACCOUNT_TITTLE = "CONFIRM_SWAP_ACCOUNT_TITTLE";
	public const string CONFIRM_SWAP_ACCOUNT_DESCRIPTION = "CONFIRM_SWAP_ACCOUNT_DESCRIPTION";
	public const string MUST_BE_LOGGED_ON_ARGUMENT = "MUST_BE_LOGGED_ON_ARGUMENT";
}
