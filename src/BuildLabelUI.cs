using System.Runtime.CompilerServices;


using UnityEngine;

/// <summary>
/// Fills the label once in Start; an unassigned label is silently skipped.
/// </summary>
public class BuildLabelUI : MonoBehaviour
{
	// Properties
	public static string LabelText
	{
		get { return GameVersion.GetFullVersionString(); }
	}

	// Fields
	public UILabel buildLabel;

	// Methods
	void Start()
	{
		// Set the text of the label
		if (buildLabel != null) {
			buildLabel.text = BuildLabelUI.LabelText;
		}
	}
}
