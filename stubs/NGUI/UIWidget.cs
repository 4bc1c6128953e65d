// Stand-in for the NGUI plug-in: UIWidget, a sized and coloured rect drawn by a panel.
using UnityEngine;

/// <summary>
/// A widget: a rectangle of width x height centred on its transform, with a colour.
/// </summary>
public class UIWidget : UIRect {
    public int width = 100;
    public int height = 100;

    public Color color = Color.white;

    public override float alpha {
        get { return color.a; }
        set { color.a = value; }
    }
}
