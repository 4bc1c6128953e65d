// Stand-in for the NGUI plug-in: UISprite, a widget showing one sprite of an atlas.

/// <summary>
/// A sprite widget: draws the sprite named spriteName from its atlas.
/// </summary>
public class UISprite : UIBasicSprite {
    public UIAtlas atlas;
    public string spriteName;

    /// <summary>Returns the atlas's data for spriteName, or null without an atlas or such a sprite.</summary>
    public UISpriteData GetAtlasSprite() {
        return atlas == null ? null : atlas.spriteList.Find(s => s.name == spriteName);
    }
}
