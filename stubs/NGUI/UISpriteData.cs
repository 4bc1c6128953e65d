// Stand-in for the NGUI plug-in: UISpriteData, where a sprite lies in its atlas.

/// <summary>
/// One sprite of an atlas: its rectangle in atlas pixels (y from the top) and the transparent
/// padding trimmed off each side.
/// </summary>
public class UISpriteData {
    public string name;
    public int x;
    public int y;
    public int width;
    public int height;
    public int paddingLeft;
    public int paddingRight;
    public int paddingTop;
    public int paddingBottom;
}
