/*
 * Sets the sprite name of a UISprite on the same GameObject, and does nothing when none is
 * attached.
 */
using UnityEngine;

public class UIButtonSpriteController : MonoBehaviour
{
    public void SetSpriteName(string spriteName)
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null)
        {
            sprite.spriteName = spriteName;
        }
    }
}
