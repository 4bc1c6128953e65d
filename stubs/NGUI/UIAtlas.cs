// Stand-in for the NGUI plug-in: UIAtlas, a texture holding many sprites.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An atlas: one texture and the sprites cut from it.
/// </summary>
public class UIAtlas : MonoBehaviour {
    public Texture texture;
    public List<UISpriteData> spriteList = new List<UISpriteData>();
}
