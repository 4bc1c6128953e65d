/*
 * Wraps a dialog in a one-shot confirm-or-cancel choice: a caller hands callbacks to Show, the
 * buttons route to Confirm or Cancel, and each path fires its event, then its stored callback,
 * then hides. m_resolved is false from ShowSequence until one path runs, so hiding or destroying
 * an unanswered dialog counts as a cancel.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;


using UnityEngine;

public class ConfirmationDialogUI : DialogUI
{
	// Events
	public event Action onCancel;
	public event Action onConfirm;

	// Fields
	private Action m_confirmCallback;
	private Action m_cancelCallback;

	[SerializeField]
	protected UIButton confirmButton;

	[SerializeField]
	protected UIButton cancelButton;

	[SerializeField]
	private UILabel dialogLabel;

	[SerializeField]
	private UILabel confirmLabel;

	[SerializeField]
	private UILabel cancelLabel;

	public bool closeOnSubmitOrCancel = true;

	/// <summary>
	/// Starts true so that a dialog that was never shown does not cancel when it is hidden or
	/// destroyed.
	/// </summary>
	protected bool m_resolved = true;

	// Methods
	public override IEnumerator ShowSequence()
	{
		m_resolved = false;
		return base.ShowSequence();
	}

	public override IEnumerator HideSequence()
	{
		if (!m_resolved) {
			Cancel();
		}
		return base.HideSequence();
	}

	public void Show(Action onConfirm, Action onCancel)
	{
		// A request still pending from an earlier Show is cancelled first, so its caller hears
		// back before the callbacks are replaced.
		if (m_cancelCallback != null) {
			m_cancelCallback();
		}
		m_confirmCallback = onConfirm;
		m_cancelCallback = onCancel;
		Show();
	}

	public void Show(bool hideConfirmButton)
	{
		// Only deactivates the button; nothing here turns it back on for later shows.
		if (hideConfirmButton && confirmButton != null) {
			NGUITools.SetActive(confirmButton.gameObject, false);
		}
		Show();
	}

	public void SetMessage(ILocString text)
	{
		if (dialogLabel != null) {
			dialogLabel.SetText(text);
		}
	}

	public void SetConfirmButtonText(ILocString text)
	{
		if (confirmLabel != null) {
			confirmLabel.SetText(text);
		}
	}

	public void SetCancelButtonText(ILocString text)
	{
		if (cancelLabel != null) {
			cancelLabel.SetText(text);
		}
	}

	public override void SetData(object data)
	{
		if (data is ConfirmationDialogArgs) {
			ConfirmationDialogArgs args = (ConfirmationDialogArgs)data;

			SetMessage(args.ConfirmationMessage);
			SetConfirmButtonText(args.ConfirmButtonText);
			SetCancelButtonText(args.CancelButtonText);
		} else {
			base.SetData(data);
		}
	}

	protected virtual void OnEnable()
	{
		UIEventListener.Get(confirmButton.gameObject).onClick += OnConfirmClicked;
		UIEventListener.Get(cancelButton.gameObject).onClick += OnCancelClicked;
	}

	protected virtual void OnDisable()
	{
		// Unity's object test skips a button whose object has already been destroyed.
		if (confirmButton.gameObject) {
			UIEventListener.Get(confirmButton.gameObject).onClick -= OnConfirmClicked;
		}

		if (cancelButton.gameObject) {
			UIEventListener.Get(cancelButton.gameObject).onClick -= OnCancelClicked;
		}
	}

	private void OnDestroy()
	{
		if (!m_resolved) {
			Cancel();
		}
	}

	void OnConfirmClicked (GameObject button)
	{
		Confirm();
	}

	void OnCancelClicked (GameObject button)
	{
		Cancel();
	}

	public virtual void Confirm()
	{
		// Clearing the other path's callback means a later Show(onConfirm, onCancel) cannot fire
		// it as a pending cancel.
		m_cancelCallback = null;
		m_resolved = true;

		// The field is cleared before invoking, so a callback that calls Show with new callbacks
		// keeps them.
		Action callback = m_confirmCallback;
		m_confirmCallback = null;

		if (onConfirm != null) {
			onConfirm();
		}
		if (callback != null) {
			callback();
		}

		// A callback that reopens the dialog runs ShowSequence, which sets m_resolved back to
		// false, so Hide is skipped.
		if (closeOnSubmitOrCancel && m_resolved) {
			Hide();
		}
	}

	protected virtual void Cancel()
	{
		m_confirmCallback = null;
		m_resolved = true;

		Action callback = m_cancelCallback;
		m_cancelCallback = null;

		if (onCancel != null) {
			onCancel();
		}
		if (callback != null) {
			callback();
		}

		// As in Confirm, a dialog that a callback reopened stays open.
		if (closeOnSubmitOrCancel && m_resolved) {
			Hide();
		}
	}
}
