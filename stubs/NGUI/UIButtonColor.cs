// Stand-in for the NGUI plug-in: UIButtonColor, the colours a button takes in each state.
using UnityEngine;

/// <summary>
/// Button colours for hover, pressed and disabled, and the time a colour change takes.
/// </summary>
public class UIButtonColor : MonoBehaviour {
    public Color hover = Color.white;
    public Color pressed = Color.white;
    public float duration = 0.2f;

    public Color disabledColor { get; set; }
}
