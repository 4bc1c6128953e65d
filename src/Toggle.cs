/*
 * Holds an on/off state and calls an optional callback only when an assignment actually changes
 * it.
 */
using System;


public class Toggle
{
	private readonly Action<ToggleController.ToggleState> m_onStateChanged;
	private ToggleController.ToggleState m_state;

	public Toggle(Action<ToggleController.ToggleState> onStateChanged)
	{
		m_onStateChanged = onStateChanged;
	}

	public ToggleController.ToggleState State
	{
		get
		{
			return m_state;
		}
		set
		{
			// Assigning the current value does nothing, so the callback never fires for repeats;
			// the state starts at the enum's default value.
			if (m_state != value)
			{
				m_state = value;
				if (m_onStateChanged != null)
				{
					m_onStateChanged(value);
				}
			}
		}
	}

	/// <summary>
	/// True maps to ON, false to OFF.
	/// </summary>
	public void Set(bool turnOn)
	{
		State = turnOn ? ToggleController.ToggleState.ON : ToggleController.ToggleState.OFF;
	}
}
