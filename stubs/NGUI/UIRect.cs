// Stand-in for the NGUI plug-in: UIRect, the base of widgets and panels.
using UnityEngine;

/// <summary>
/// A rectangle of the interface. Its anchor is one target transform that it follows.
/// </summary>
public abstract class UIRect : MonoBehaviour {
    /// <summary>Transform this rect follows when its anchors update (set by the host; null = no anchor).</summary>
    public Transform anchorTarget;

    /// <summary>Alpha of this rect (a widget's colour alpha, a panel's own alpha).</summary>
    public abstract float alpha { get; set; }

    /// <summary>Moves this rect onto its anchor target, if it has one.</summary>
    public void UpdateAnchors() {
        if (anchorTarget != null) {
            transform.position = anchorTarget.position;
        }
    }
}
