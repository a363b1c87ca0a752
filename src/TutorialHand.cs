/*
 * Loops a pointing-hand sprite that appears at _startP, shrinks from _newScale back to its
 * original scale, slides to _endP, then hides and repeats. TurnOn restarts the loop, and TurnOff
 * stops it and resets the pose. SetStart and SetEnd convert screen points into the parent's local
 * space through _uiCamera.
 */
using UnityEngine;
using System.Collections;

public class TutorialHand : MonoBehaviour
{
    public Camera _uiCamera;
    public float _moveTime = 1.0f;
    public float _scale = 1.0f;
    public float _scaleTime = 0.4f;
    public float _loopInterval = 0.4f;
    public Vector3 _startP;
    public Vector3 _endP;

    UISprite _sprite;
    Vector3 _oldScale;
    Vector3 _newScale;

    void Awake()
    {
        _sprite = GetComponentInChildren<UISprite>();
        _sprite.alpha = 0;
        _oldScale = transform.localScale;
        // With _scale 1.2, each loop starts the hand at 1.2 times its original size and tweens it
        // down to that size.
        _newScale = _oldScale * _scale;
    }

    void TurnOn()
    {
        StopAllCoroutines();
        StartCoroutine(Anim());
    }

    IEnumerator Anim()
    {
        TweenPosition tp = GetComponent<TweenPosition>();
        if (tp != null)
        {
            Destroy(tp);
        }

        TweenScale ts = GetComponent<TweenScale>();
        if( ts != null)
        {
            Destroy(ts);
        }

        // Destroy takes effect at the end of the frame, so waiting one frame keeps the next Begin
        // calls from reusing the tweens being removed.
        yield return null;

        while (true)
        {
            transform.localPosition = _startP;
            transform.localScale = _newScale;
            _sprite.alpha = 1;
            TweenScale.Begin(gameObject, _scaleTime, _oldScale);

            // With the defaults, one cycle takes 0.5 + 1.1 + 0.4 = 2.0 seconds.
            yield return new WaitForSeconds(_scaleTime + 0.1f);

            TweenPosition.Begin(gameObject, _moveTime, _endP);

            yield return new WaitForSeconds(_moveTime + 0.1f);

            _sprite.alpha = 0;

            yield return new WaitForSeconds(_loopInterval);
        }
    }

    void TurnOff()
    {
        StopAllCoroutines();
        _sprite.alpha = 0;
        transform.localPosition = _startP;
        transform.localScale = _oldScale;
    }

    public void SetStart(Vector3 screenP)
    {
        Vector3 wp = _uiCamera.ScreenToWorldPoint(screenP);
        // Only x and y are replaced; _startP keeps its existing z.
        wp = transform.parent.InverseTransformPoint(wp);
        _startP.x = wp.x;
        _startP.y = wp.y;
    }

    public void SetEnd(Vector3 screenP)
    {
        Vector3 wp = _uiCamera.ScreenToWorldPoint(screenP);
        wp = transform.parent.InverseTransformPoint(wp);
        _endP.x = wp.x;
        _endP.y = wp.y;
    }
}
