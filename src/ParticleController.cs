/*
 * Fades a particle trail in and out with the motion of the ship found under this object's root,
 * checking only on every sixth frame. While the ship moves or rotates, it turns emission on and
 * raises sizeGrow toward maxSizeGrow. Once the ship stops, sizeGrow sinks toward minSizeGrow, and
 * with _autoStop emission is switched off after the minimum is reached.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour
{

    public float minSizeGrow;
    public float maxSizeGrow;
    public float _fadeSpeed = 2f;
    public bool _autoStop = true;
    private ShipMoveComponent _ship;
    private int _checkStep;
    private ParticleEmitter _emitter;
    private ParticleAnimator _animator;

    void Start ()
    {
        // A random start from 0 to 4 spreads the checks of many trails across different frames.
        _checkStep = Random.Range ( 0 , 5 );
        _ship = this.transform.root.GetComponentInChildren<ShipMoveComponent> ();

        if ( _ship != null )
        {
            _emitter = this.particleEmitter;
            _animator = this.GetComponent<ParticleAnimator>();
        } 
        else
        {
            // Without a ship the component disables itself, so Update does not run against null
            // fields.
            this.enabled = false;
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        ++ _checkStep;

        // The counter goes past 5 on its sixth increment, so a check runs once in every six
        // frames.
        if ( _checkStep > 5 )
        {
            _checkStep = 0;

            if (_ship.shipIsMoving() || _ship.shipIsRotating())
            {
                if ( _emitter.emit == false )
                {
                    _emitter.emit = true;
                }

                if ( _animator.sizeGrow < maxSizeGrow )
                {
                    // Each check adds only that frame's deltaTime times _fadeSpeed, then clamps.
                    // For example, 0.02 s at speed 2 adds 0.04 per check.
                    _animator.sizeGrow += Time.deltaTime * _fadeSpeed;

                    if ( _animator.sizeGrow > maxSizeGrow )
                    {
                        _animator.sizeGrow = maxSizeGrow;
                    }
                }
            }
            else
            {
                if ( _emitter.emit == true )
                {
                    if ( _animator.sizeGrow > minSizeGrow  )
                    {
                        _animator.sizeGrow -= Time.deltaTime * _fadeSpeed;

                        if ( _animator.sizeGrow < minSizeGrow )
                        {
                            _animator.sizeGrow = minSizeGrow;
                        }
                    }
                    else if ( _autoStop )
                    {
                        _emitter.emit = false;
                    }
                }
            }
        }

    }

}
