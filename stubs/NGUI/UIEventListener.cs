// Stand-in for the NGUI plug-in: UIEventListener, delegates run on an object's interface events.
using UnityEngine;

/// <summary>
/// Runs onClick when its object gets the OnClick message.
/// </summary>
public class UIEventListener : MonoBehaviour {
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    /// <summary>Returns the listener on go, adding one when it has none.</summary>
    public static UIEventListener Get(GameObject go) {
        var listener = go.GetComponent<UIEventListener>();
        if (listener == null) {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }

    private void OnClick() {
        if (onClick != null) {
            onClick(gameObject);
        }
    }
}
