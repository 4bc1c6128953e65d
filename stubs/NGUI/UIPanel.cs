// Stand-in for the NGUI plug-in: UIPanel, which draws the widgets under it.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A panel: holds an alpha for everything it draws and the list of widgets it draws.
/// </summary>
public class UIPanel : UIRect {
    /// <summary>Widgets drawn by this panel, as of the last Refresh.</summary>
    public readonly List<UIWidget> widgets = new List<UIWidget>();

    private float mAlpha = 1f;

    public override float alpha {
        get { return mAlpha; }
        set { mAlpha = value < 0f ? 0f : (value > 1f ? 1f : value); }
    }

    /// <summary>
    /// Gathers again the active widgets this panel draws: those under it with no nearer panel.
    /// </summary>
    public void Refresh() {
        widgets.Clear();
        foreach (var widget in gameObject.GetComponentsInChildren<UIWidget>()) {
            var t = widget.transform;
            while (t.GetComponent<UIPanel>() == null) {
                t = t.parent;
            }
            if (t == transform) {
                widgets.Add(widget);
            }
        }
    }
}
