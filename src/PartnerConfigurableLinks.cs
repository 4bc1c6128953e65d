/// <summary>
/// Names eleven link destinations, such as store pages, bug reports and account help.
/// </summary>
public enum PartnerConfigurableLinks
{
	MainWebsite,
	MainStore,
	StorePurchaseGame,
	StoreBankUpgrade,
	GameGuide,
	BugSubmission,
	QABugSubmission,
	VolunteerTranslator,
	CreateAccount,
	ForgotLogin,
	KnownIssues
}
