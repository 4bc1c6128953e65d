// Stand-in for the NGUI plug-in: UITexture, a widget showing a whole texture.
using UnityEngine;

/// <summary>
/// A texture widget: draws the part uvRect (0..1 texture coordinates) of mainTexture.
/// </summary>
public class UITexture : UIBasicSprite {
    public Texture mainTexture;
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}
