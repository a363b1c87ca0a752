/*
 * TurnOn moves _warFog onto InvisibleLayer and shows this object's sprite; TurnOff restores the
 * layer saved by TurnOn and hides the sprite.
 */
using UnityEngine;

public class TutorialMask : MonoBehaviour
{
    public GameObject _warFog;

    int oldLayer;

    void TurnOn()
    {
        oldLayer = _warFog.layer;
        _warFog.layer = LayerMask.NameToLayer("InvisibleLayer");

        UISprite sprite = GetComponent<UISprite>();
        sprite.enabled = true;
    }

    void TurnOff()
    {
        _warFog.layer = oldLayer;

        UISprite sprite = GetComponent<UISprite>();
        sprite.enabled = false;
    }
}
