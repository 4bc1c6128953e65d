// Stand-in for the NGUI plug-in: UILabel, a text widget.
using UnityEngine;

/// <summary>
/// A text widget. It keeps its text and style as set; width and height are its text region.
/// </summary>
public class UILabel : UIWidget {
    public enum Effect {
    }

    public enum Overflow {
        ResizeFreely,
    }

    public enum Crispness {
        Always,
    }

    public string text { get; set; }

    public Font trueTypeFont { get; set; }
    public UIFont bitmapFont { get; set; }
    public Material material { get; set; }
    public int fontSize { get; set; } = 16;
    public FontStyle fontStyle { get; set; }
    public NGUIText.Alignment alignment { get; set; }
    public Overflow overflowMethod { get; set; }
    public Crispness keepCrispWhenShrunk { get; set; }
    public int maxLineCount { get; set; }
    public bool supportEncoding { get; set; } = true;

    public bool applyGradient { get; set; }
    public Color gradientTop { get; set; } = Color.white;
    public Color gradientBottom { get; set; } = Color.white;

    public Effect effectStyle { get; set; }
    public Color effectColor { get; set; } = Color.black;
    public Vector2 effectDistance { get; set; } = Vector2.one;

    public bool useFloatSpacing { get; set; }
    public float floatSpacingX { get; set; }
    public float floatSpacingY { get; set; }
    public int spacingX { get; set; }
    public int spacingY { get; set; }

    /// <summary>Times the text is drawn over itself (1 = once).</summary>
    public int fillPasses { get; set; } = 1;

    /// <summary>Loads this label's font size and region into NGUIText's shared layout state.</summary>
    public void UpdateNGUIText() {
        NGUIText.fontSize = fontSize;
        NGUIText.rectWidth = width;
        NGUIText.rectHeight = height;
        NGUIText.regionWidth = width;
        NGUIText.regionHeight = height;
    }
}
