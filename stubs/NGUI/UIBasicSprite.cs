// Stand-in for the NGUI plug-in: UIBasicSprite, the base of sprite and texture widgets.

/// <summary>
/// A widget that draws an image. Only the simple (one-to-one) drawing type is modelled.
/// </summary>
public abstract class UIBasicSprite : UIWidget {
    public enum Type {
        Simple,
    }

    public Type type {
        get { return Type.Simple; }
    }
}
