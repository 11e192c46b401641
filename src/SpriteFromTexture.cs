/*
 * Wraps a whole Texture2D as a Sprite with its pivot at the center.
 */
using UnityEngine;

public class SpriteFromTexture {

    public SpriteFromTexture() { }
    public Sprite SpriteFromTexture2D(Texture2D tex)
    {
        Rect rect = new Rect(0, 0, tex.width, tex.height);
        Vector2 pivot = new Vector2(0.5f, 0.5f);
        return Sprite.Create(tex, rect, pivot); 
    }

}
