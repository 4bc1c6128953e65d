/*
 * Base for animated dialogs. Show and Hide each run their sequence as a tracked coroutine on this
 * object; the Started hooks fire at once, and the Finished hooks fire when the sequence ends.
 * Shown flips at the start of each transition, Visible stays true until a hide finishes, and
 * FullyVisible holds only after a show finishes. Starting either transition stops the other's
 * routine, so a late finish cannot undo the newer state.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

using Quavolia;


using UnityEngine;

public class DialogUI : MonoBehaviour
{
	// Events
	public event Action<DialogUI> onShowStarted;
	public event Action<DialogUI> onShowFinished;
	public event Action<DialogUI> onHideStarted;
	public event Action<DialogUI> onHideFinished;

	// Properties
	public bool Shown
	{
		get { return _shown; }
		protected set { _shown = value; }
	}

	public bool Visible
	{
		get { return _visible; }
		protected set { _visible = value; }
	}

	public bool FullyVisible
	{
		get { return _fullyVisible; }
		protected set { _fullyVisible = value; }
	}

	// Fields
	protected const float kDefaultTweenDuration = 0.3f;

	private bool _shown;
	private bool _visible;
	private bool _fullyVisible;

	private TrackedCoroutine _showSequenceRoutine;
	private TrackedCoroutine _hideSequenceRoutine;

	public float m_defaultTweenDuration = DialogUI.kDefaultTweenDuration;

	// Methods

	protected virtual void Awake()
	{
		Shown = false;
		Visible = false;

		// A zero duration hides the children at once, so the dialog starts hidden with no tween.
		gameObject.ShowUIInChildren(false, 0.0f);
	}

	public void Show()
	{
		if (gameObject.activeInHierarchy == true) {
			// The wrapper is created on first use and then reused; while a show is running, repeat
			// calls do nothing.
			_showSequenceRoutine = _showSequenceRoutine ?? new TrackedCoroutine(this);
			if (_showSequenceRoutine.IsRunning) {
				return;
			}

			// ShowSequence runs synchronously, so OnShowStarted fires before the routine starts;
			// the running check is repeated afterwards.
			IEnumerator result = ShowSequence();
			if (result != null && _showSequenceRoutine.IsRunning == false) {
				_showSequenceRoutine.Start(result);
			}
		} else {
			PortDebug.LogWarning("Can't show dialog because it is not active");
		}
	}

	public virtual IEnumerator ShowSequence()
	{
		gameObject.ShowUIInChildren(true, m_defaultTweenDuration);
		// The wait uses the tween's duration, so with the default 0.3 seconds FullyVisible turns
		// true about 0.3 seconds after Show.
		return TimedShowSequence(m_defaultTweenDuration);
	}

	public void Hide()
	{
		if (gameObject != null && gameObject.activeInHierarchy == true) {
			_hideSequenceRoutine = _hideSequenceRoutine ?? new TrackedCoroutine(this);
			if (_hideSequenceRoutine.IsRunning) {
				return;
			}

			// HideSequence may start this same routine itself, as when an unanswered
			// ConfirmationDialogUI cancels and Cancel calls Hide, so the check is repeated.
			IEnumerator result = HideSequence();
			if (result != null && _hideSequenceRoutine.IsRunning == false) {
				_hideSequenceRoutine.Start(result);
			}
		}
	}

	public virtual IEnumerator HideSequence()
	{
		gameObject.ShowUIInChildren(false, m_defaultTweenDuration);
		return TimedHideSequence(m_defaultTweenDuration);
	}

	public virtual void SetData(object data)
	{
		throw new ArgumentException("This DialogUI (\"" + name + "\") does not accept data of type " + data.GetType() + ".");
	}

	protected virtual void OnShowStarted()
	{
		Shown = true;
		Visible = true;

		// Stops a hide that is still waiting, so its OnHideFinished cannot clear Visible on a
		// dialog that is now being shown.
		if (_hideSequenceRoutine != null) {
			_hideSequenceRoutine.Stop();
		}

		if (onShowStarted != null) {
			onShowStarted(this);
		}
	}

	protected virtual void OnHideStarted()
	{
		Shown = false;
		FullyVisible = false;

		if (_showSequenceRoutine != null) {
			_showSequenceRoutine.Stop();
		}

		if (onHideStarted != null) {
			onHideStarted(this);
		}
	}

	protected virtual void OnShowFinished()
	{
		FullyVisible = true;

		if (onShowFinished != null) {
			onShowFinished(this);
		}
	}

	protected virtual void OnHideFinished()
	{
		Visible = false;

		if (onHideFinished != null) {
			onHideFinished(this);
		}
	}

	private IEnumerator TimedShowSequenceInternal(float duration)
	{
		yield return new WaitForSeconds(duration);

		OnShowFinished();
	}

	/// <summary>
	/// Not an iterator, so OnShowStarted runs when the method is called; only the returned inner
	/// iterator is deferred.
	/// </summary>
	protected IEnumerator TimedShowSequence(float duration)
	{
		OnShowStarted();

		return TimedShowSequenceInternal(duration);
	}

	protected IEnumerator TimedHideSequenceInternal(float duration)
	{
		yield return new WaitForSeconds(duration);

		OnHideFinished();
	}

	protected IEnumerator TimedHideSequence(float duration)
	{
		OnHideStarted();

		return TimedHideSequenceInternal(duration);
	}

	protected IEnumerator ChildDialogShowSequenceInternal(IEnumerator sequence)
	{
		yield return sequence;

		OnShowFinished();
	}

	protected IEnumerator ChildDialogShowSequence(DialogUI child)
	{
		// The child's sequence is built first, so its start hooks run before this dialog's; Unity
		// then runs the yielded child iterator to completion before this dialog finishes.
		IEnumerator sequence = child.ShowSequence();
		
		OnShowStarted();
		
		return ChildDialogShowSequenceInternal(sequence);
	}

	protected IEnumerator ChildDialogHideSequenceInternal(IEnumerator sequence)
	{
		yield return sequence;

		OnHideFinished();
	}

	protected IEnumerator ChildDialogHideSequence(DialogUI child)
	{
		IEnumerator sequence = child.HideSequence();

		OnHideStarted();

		return ChildDialogHideSequenceInternal(sequence);
	}
}
