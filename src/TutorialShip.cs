/*
 * Drives a tutorial ship's visuals and effects. CheckMoving samples the position every 0.2 s and
 * switches between move and stand effects, which fade the stand-only meshes and change trail and
 * smoke growth and emission. Other methods spawn gun fire and hit effects, drop depth bombs with
 * timed sounds, fade the whole ship in or out along with its lamp and signs, and play a looping
 * move sound for a given time.
 */
using UnityEngine;
using System.Collections;

public class TutorialShip : MonoBehaviour
{
    public bool _isEnemy;
    public GameObject[] _standOnlyMesh;
    public float _trailSizeMax = 0.3f;
    public float _trailSizeMin = -0.8f;
    public float _smokeSizeMax = 0.2f;
    public float _smokeSizeMin = -0.1f;
    public ParticleAnimator[] _trails;
    public ParticleAnimator _smoke;
    public GameObject _sign;
    public Transform _pickSign;
    public GameObject _passSign;
    public Transform _pao;
    public GameObject _paoFire;
    public ParticleEmitter _ammoTrail;
    public GameObject _exploEffect;
    public Transform _bombTarget;
    public NotifyObjects _onBombExploded;

    Transform _myTransform;
    Vector3 _lastPosition;
    /// <summary>
    /// Records which effect set is active, so each switch is applied once rather than on every 0.2
    /// s sample.
    /// </summary>
    bool _isMoveing;

    void Awake()
    {
        _myTransform = transform;
        if (_passSign != null)
        {
            _passSign.SetActiveRecursively(false);
        }
    }

    void Start()
    {
        _lastPosition = _myTransform.position;
        StartCoroutine(CheckMoving());
        if (_ammoTrail != null)
        {
            _ammoTrail.emit = false;
        }
    }

    IEnumerator CheckMoving()
    {
        while (true)
        {
            Vector3 now = _myTransform.position;
            // A squared move below 0.0001 means less than 0.01 units in 0.2 s, which counts as
            // standing.
            if ((now - _lastPosition).sqrMagnitude < 0.0001f)
            {
                ShowStandEffect();
            }
            else
            {
                ShowMoveEffect();
            }

            _lastPosition = now;

            yield return new WaitForSeconds(0.2f);
        }
    }

    void ShowMoveEffect()
    {
        if (_isMoveing)
        {
            return;
        }

        foreach (GameObject mesh in _standOnlyMesh)
        {
            if (mesh != null)
            {
                // Stand-only meshes fade out over 0.2 s when the ship starts moving and fade back
                // in over 0.4 s when it stops.
                iTween.FadeTo(mesh, 0, 0.2f);
            }
        }

        foreach (ParticleAnimator pa in _trails)
        {
            if (pa != null)
            {
                pa.sizeGrow = _trailSizeMax;
            }
        }

        _smoke.sizeGrow = _smokeSizeMax;
        ParticleEmitter pe = _smoke.GetComponent<ParticleEmitter>();
        // Moving raises smoke emission to 8 to 10 particles per second; standing drops it to 3 to
        // 5.
        pe.maxEmission = 10;
        pe.minEmission = 8;

        _isMoveing = true;
    }

    void ShowStandEffect()
    {
        if (!_isMoveing)
        {
            return;
        }

        foreach (GameObject mesh in _standOnlyMesh)
        {
            if (mesh != null)
            {
                iTween.FadeTo(mesh, 1, 0.4f);
            }
        }

        foreach (ParticleAnimator pa in _trails)
        {
            if (pa != null)
            {
                pa.sizeGrow = _trailSizeMin;
            }
        }

        _smoke.sizeGrow = _smokeSizeMin;
        ParticleEmitter pe = _smoke.GetComponent<ParticleEmitter>();
        pe.maxEmission = 5;
        pe.minEmission = 3;
        _isMoveing = false;
    }

    void Shoot()
    {
        GameObject effect = (GameObject)Instantiate(_paoFire);
        effect.transform.position = _pao.position;
        effect.transform.rotation = _pao.rotation;
        Game.getGame().playSound(audio, enumSound.sGunShoot);
        // A shell with a BombTrail child shows its trail renderer; otherwise the particle emitter
        // is turned on.
        Transform trail = _ammoTrail.transform.Find("BombTrail");
        if (trail != null)
        {
            TrailRenderer tr = trail.GetComponent<TrailRenderer>();
            tr.enabled = true;
        }
        else
        {
            _ammoTrail.emit = true;
        }
    }

    void HitTarget()
    {
        _ammoTrail.emit = false;
        Transform trail = _ammoTrail.transform.Find("BombTrail");
        if (trail != null)
        {
            // The trail is detached and set to autodestruct, so it outlives the shell object and
            // removes itself once it fades.
            trail.parent = null;
            TrailRenderer tr = trail.GetComponent<TrailRenderer>();
            tr.autodestruct = true;
        }
        // The explosion spawns at the ammo trail's position and gets its own AudioSource with a
        // 1000 to 2000 distance range for the hit sound.
        Transform exploP = _ammoTrail.transform;
        GameObject effect = (GameObject)Instantiate(_exploEffect);
        effect.transform.position = exploP.position;
        AudioSource src = effect.AddComponent<AudioSource>();
        src.maxDistance = 2000.0f;
        src.minDistance = 1000.0f;
        Game.getGame().playSound(src, enumSound.wGunBingo);
    }

    IEnumerator DropBomb()
    {
        ShipFireComponent sf = GetComponent<ShipFireComponent>();
        // After the bomb is readied, sounds play at 0, 1 and 3 s, and _onBombExploded fires at 7
        // s.
        sf.readyForFiring(0, _bombTarget.position, 0.0f, 30.0f, 16, true, 0, false, true);
        Game.getGame().playSound(audio, enumSound.deepBombShoot);
        yield return new WaitForSeconds(1.0f);
        Game.getGame().playSound(audio, enumSound.deepBombDrop);
        yield return new WaitForSeconds(2.0f);
        Game.getGame().playSound(audio, enumSound.deepBombBingo);
        yield return new WaitForSeconds(4.0f);

        if (_onBombExploded != null)
        {
            _onBombExploded.Notify();
        }
    }

    void FadeOut()
    {
        StartCoroutine(Fade(true));
    }

    void FadeIn()
    {
        StartCoroutine(Fade(false));
    }

    IEnumerator Fade(bool bHide)
    {
        float alpha = bHide ? 0 : 1;

        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer rd in renderers)
        {
            // Renderers whose material has _Color fade over 1 s; the others are just switched on
            // or off.
            if (rd.material.HasProperty("_Color"))
            {
                Hashtable hash = iTween.Hash("alpha", alpha, "includechildren", false, "time", 1);
                iTween.FadeTo(rd.gameObject, hash);
            }
            else
            {
                rd.enabled = !bHide;
            }
        }

        WarFogLamp lamp = GetComponent<WarFogLamp>();
        if (lamp != null)
        {
            if (bHide)
            {
                lamp.TurnOff();
            }
            else
            {
                lamp.TurnOn();
            }
        }

        if (_sign != null)
        {
            _sign.SetActiveRecursively(!bHide);
        }

        // After half a second, _passSign shows while the ship is hidden, and the pick sign's
        // renderer follows the visible state.
        yield return new WaitForSeconds(0.5f);

        if (_passSign != null)
        {
            _passSign.SetActiveRecursively(bHide);
        }

        int show = bHide ? 0 : 1;
        ShowSelfSign(show);
    }

    void ShowSelfSign(int show)
    {
        // Any nonzero value shows the pick sign; 0 hides it.
        bool bShow = (show == 0 ? false : true);
        if (_pickSign != null)
        {
            _pickSign.renderer.enabled = bShow;
        }
    }

    IEnumerator PlayMoveSound(float length)
    {
        // Loops the move sound for length seconds, then stops the loop on the same AudioSource.
        Game.getGame().PlayLoopSound(audio, enumSound.warShipMove);
        yield return new WaitForSeconds(length);
        Game.getGame().StopLoopSound(audio);
    }
}
