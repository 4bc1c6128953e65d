/// <summary>
/// Groups three ILocString values: a message and two button captions.
/// </summary>
public struct ConfirmationDialogArgs
{
	public ILocString ConfirmationMessage;

	public ILocString ConfirmButtonText;

	public ILocString CancelButtonText;
}
