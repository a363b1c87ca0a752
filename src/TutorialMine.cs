/*
 * Plays a tutorial mine drop, a timed arming bar and an activation. TurnOn drops _flyObj from
 * _dropHeight and swaps in the inactive mine. It then waits until StartProgress unlocks the bar,
 * fills the bar over _activeTime and shows the active mine. Explode spawns an effect and removes
 * the mine three seconds later.
 */
using UnityEngine;
using System.Collections;

public class TutorialMine : MonoBehaviour
{
    public Transform _camera;
    public float _dropHeight = 10.0f;
    public float _dropSpeed = 7.0f;
    public float _activeTime = 3.0f;
    public GameObject _flyObj;
    public GameObject _deactiveObj;
    public GameObject _activeObj;
    public Transform _progressBar;
    public UISlider _progress;
    public bool _lockedProgress = true;
    public GameObject _exploYes;
    public NotifyObjects _onDroped;
    public NotifyObjects _onActived;

    void Awake()
    {
        _flyObj.SetActiveRecursively(false);
        _deactiveObj.SetActiveRecursively(false);
        _activeObj.SetActiveRecursively(false);
    }

    IEnumerator TurnOn()
    {
        _flyObj.SetActiveRecursively(true);
        Game.getGame().playSound(audio, enumSound.mineSet);
        Hashtable ht = iTween.Hash("position", new Vector3(0, _dropHeight, 0), "speed", _dropSpeed, "easetype", iTween.EaseType.linear, "islocal", true);
        iTween.MoveFrom(_flyObj, ht);

        // The wait matches the linear fall time, distance over speed; with the defaults, 10 / 7
        // gives about 1.43 s.
        yield return new WaitForSeconds(_dropHeight / _dropSpeed);

        Destroy(_flyObj);
        _deactiveObj.SetActiveRecursively(true);
        if (_onDroped != null)
        {
            _onDroped.Notify();
        }

        // Stays here frame by frame until StartProgress clears _lockedProgress.
        while (_lockedProgress)
        {
            yield return null;
        }

        float t = 0;
        float fp = 1.0f / _activeTime;
        // The slider value is t / _activeTime; with 3 s, t = 1.5 shows 0.5. Each frame the bar
        // also copies the camera's rotation.
        while (t < _activeTime)
        {
            t += Time.deltaTime;
            _progress.sliderValue = t * fp;
            _progressBar.rotation = _camera.rotation;
            yield return null;
        }

        // The last frame can push t past _activeTime, so the value is pinned to exactly 1.
        _progress.sliderValue = 1;

        yield return null;
        yield return null;

        Destroy(_deactiveObj);
        _activeObj.SetActiveRecursively(true);
        Game.getGame().playSound(audio, enumSound.mineActive);
        if (_onActived != null)
        {
            _onActived.Notify();
        }
    }

    void TurnOff()
    {
        Destroy(gameObject);
    }

    void StartProgress()
    {
        _lockedProgress = false;
    }

    void Explode()
    {
        GameObject effect = (GameObject)Instantiate(_exploYes);
        effect.transform.position = transform.position;
        Game.getGame().playSound(audio, enumSound.mineExplode);

        // Renderers are hidden at once, while the object itself is destroyed three seconds later.
        Renderer[] rds = GetComponentsInChildren<Renderer>();
        foreach (Renderer rd in rds)
        {
            rd.enabled = false;
        }
        Destroy(gameObject, 3.0f);
    }
}
