// Stand-in for the NGUI plug-in: UIButton, a clickable button.
using UnityEngine;

/// <summary>
/// A button. It takes clicks through the collider on its object.
/// </summary>
public class UIButton : UIButtonColor {
    /// <summary>Whether the button takes clicks: enables or disables the collider on its object.</summary>
    public bool isEnabled {
        get {
            var col = GetComponent<Collider>();
            return col != null && col.enabled;
        }
        set {
            var col = GetComponent<Collider>();
            if (col != null) {
                col.enabled = value;
            }
        }
    }
}
