/*
 * At runtime, copies one serialized localized string into an optional label's text and an optional
 * input field's default text.
 */
using UnityEngine;


[ExecuteInEditMode]
public class LocalizedLabel : MonoBehaviour
{
	[SerializeField] private UILabel m_label;
	[SerializeField] private UIInput m_input;
	[SerializeField] private SerializedLocString m_text;

	//Called when the instance is being loaded
	private void Awake()
	{
		// The component also runs in edit mode, and this check keeps the assignments to play mode.
		if (Application.isPlaying)
		{
			if (m_label != null)
			{
				m_label.text = m_text;
			}

			if (m_input != null)
			{
				m_input.defaultText = m_text;
			}
		}
	}
}
