// Stand-in for the NGUI plug-in: UIInput, a text input field.
using UnityEngine;

/// <summary>
/// A text input. defaultText is the hint shown while it is empty.
/// </summary>
public class UIInput : MonoBehaviour {
    public string defaultText { get; set; }
}
