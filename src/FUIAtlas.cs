/*
 * Holds an atlas material, its source sprite textures and the packed sprite data. Sprites are
 * found by a linear search over _Sprites on their GUID; a null GUID or no match yields null.
 */
using System.Collections.Generic;
using UnityEngine;

public class FUIAtlas : MonoBehaviour
{
    public Material _Material;
    public Texture2D[] _SpriteTextures;
    public int _Padding;

    [HideInInspector] public int _TextureWidth;
    [HideInInspector] public int _TextureHeight;
    [HideInInspector] public Rect[] _SpriteRects;
    [HideInInspector] public List<CSpriteInfo> _Sprites;

    public CSpriteInfo GetSprite(string guid)
    {
        if (guid == null)
            return null;

        foreach (CSpriteInfo sprite in _Sprites)
        {
            if (sprite._GUID == guid)
                return sprite;
        }
        return null;
    }

    public Texture2D GetSpriteTexture(string guid)
    {
        CSpriteInfo sprite = GetSprite(guid);
        if (sprite != null)
        {
            // The source texture is taken at the sprite's list index, so _SpriteTextures and
            // _Sprites must stay in the same order.
            int i = _Sprites.IndexOf(sprite);
            if (i >= 0)
                return _SpriteTextures[i];
        }
        return null;
    }
}
