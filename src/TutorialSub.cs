using UnityEngine;
using System.Collections;

/// <summary>
/// Tutorial sub.
/// </summary>
public class TutorialSub : MonoBehaviour {
	/// <summary>
	/// true : is enemty submarine
	/// </summary>
	public bool _isEnemy;
	/// <summary>
	/// main shape.
	/// </summary>
	public GameObject[] _shapes;
	/// <summary>
	/// waves above the sea.
	/// </summary>
	public GameObject _surfaceWaves;
	/// <summary>
	/// foam at layer 1
	/// </summary>
	public ParticleEmitter _foamLv1;
	/// <summary>
	/// foam at layer 2
	/// </summary>
	public ParticleSystem _foamLv2;
	/// <summary>
	/// The dive bobs.
	/// </summary>
	public ParticleEmitter[] _diveBobs;
	/// <summary>
	/// The pick sign.
	/// </summary>
	public Transform _pickSign;
	/// <summary>
	/// The map sign.
	/// </summary>
	public Renderer _mapSign;
	/// <summary>
	/// The water state.
	/// </summary>
	public UIFilledSprite _waterState;
	/// <summary>
	/// The ground.
	/// </summary>
	public TweenPosition _ground;

	/// <summary>
	/// my position.
	/// </summary>
	/// transform of game object.
	Transform _myTransform;
	/// <summary>
	/// The lamp.
	/// </summary>
	WarFogLamp _lamp;
	/// <summary>
	/// last position.
	/// </summary>
	Vector3 _lastPosition;
	/// <summary>
	///  is moving
	/// </summary>
	bool _isMoveing;
	/// <summary>
	/// The sample tick counter in frames.
	/// </summary>
	int _checkSetp;
	/// <summary>
	/// 1 deep layer.
	/// </summary>
	public float _lv2Y = -1;
	/// <summary>
	/// 2 deep layer.
	/// </summary>
	public float _lv3Y = -4;
	/// <summary>
	/// 3 deep layer.
	/// </summary>
	public float _lv4Y = -8;
	/// <summary>
	/// 1 layer color.
	/// </summary>
	public Color _clr1 = Color.white;
	/// <summary>
	/// 2 layer color.
	/// </summary>
	public Color _clr3 = Color.gray;
	/// <summary>
	/// 3 layer color.
	/// </summary>
	public Color _clr4 = Color.black;

	/// <summary>
	/// current layer.
	/// </summary>
	int _currentLayer = 1;
	/// <summary>
	/// The begin moving time.
	/// </summary>
	float _moveBeginTime = float.PositiveInfinity;
	/// <summary>
	/// The last move sound.
	/// </summary>
	enumSound _lastMoveSound = enumSound.submarineBreak;
	/// <summary>
	/// The color to layer.
	/// </summary>
	int _colorToLayer =1;
	/// <summary>
	/// The bubble to layer.
	/// </summary>
	int _bubbleToLayer =1;
	bool _waveVisible = true;

	void Awake()
	{
		_myTransform = transform;
		_lamp = GetComponent<WarFogLamp>();
	}

	void Start()
	{
		_lastPosition = _myTransform.position;
		foreach (ParticleEmitter et in _diveBobs)
		{
			et.emit = false;
		}
	}

	void LateUpdate()
	{
		if (_pickSign != null)
		{
			// Runs after movement, so the pick sign stays flat at 0.2 and unrotated whatever the
			// sub's depth or heading.
			Vector3 p = _pickSign.position;
			p.y = 0.2f;
			_pickSign.position = p;
			_pickSign.rotation = Quaternion.identity;
		}
	}
	
	void Update()
	{
		// Post-increment means the check fires when the counter reaches 6, so sampling happens
		// every 7th frame.
		if (_checkSetp++ > 5)
		{
			_checkSetp = 0;
			float t = Time.time;
			Vector3 p = _myTransform.position;
			// Less than 0.01 units of travel between samples counts as stopped.
			bool isMove = (p - _lastPosition).sqrMagnitude < 0.0001f ? false : true;
			if (isMove)
			{
				if (_moveBeginTime == float.PositiveInfinity)
				{
					_moveBeginTime = t;
				}
			}
			else
			{
				_moveBeginTime = float.PositiveInfinity;
			}
			// The sub must keep moving for more than 0.5 seconds to count as moving. While
			// stopped, t minus infinity is negative.
			_isMoveing = t - _moveBeginTime >0.5f ? true : false;
			// With the defaults, y above -1 is layer 1, above -4 is layer 2, above -8 is layer 3,
			// and anything deeper is layer 4.
			if (p.y > _lv2Y)
			{
				_currentLayer = 1;
			}
			else if (p.y > _lv3Y)
			{
				_currentLayer = 2;
			}
			else if (p.y > _lv4Y)
			{
				_currentLayer = 3;
			}
			else
			{
				_currentLayer = 4;
			}
			_lastPosition = p;
			// Colours, signs, the water gauge and the ground change only when the layer changes.
			if (_colorToLayer != _currentLayer)
			{
				Color clr;
				float v;
				if (_currentLayer == 1)
				{
					clr = _clr1;
					_mapSign.enabled = true;
					ShowSelfSign(1);
					v = 0.3f;
				}
				else if (_currentLayer == 2)
				{
					clr = _clr3;
					_mapSign.enabled = true;
					ShowSelfSign(1);
					v = 0.6f;
				}
				else if (_currentLayer == 3)
				{
					// An enemy turns fully transparent and loses its map and pick signs at layer 3
					// and deeper. The player's own sub stays visible.
					if (_isEnemy)
					{
						clr = Color.clear;
						_mapSign.enabled = false;
						ShowSelfSign(0);
					}
					else
					{
						clr = _clr3;
					}
					v = 0.9f;
				}
				else
				{
					if (_isEnemy)
					{
						clr = Color.clear;
						_mapSign.enabled = false;
						ShowSelfSign(0);
					}
					else
					{
						clr = _clr4;
					}
					v = 1;
				}
				foreach (GameObject shape in _shapes)
				{
					iTween.ColorTo(shape, iTween.Hash("color", clr, "time", 1, "includechildren", false));
				}
				if (_waterState != null)
				{
					StartCoroutine(UpDownWater(v));
					// The ground plays forward only on a step from 3 to 4 and in reverse only on a
					// step from 4 to 3. A jump that skips layer 3 triggers neither.
					if (_colorToLayer == 4 && _currentLayer == 3)
					{
						_ground.Play(false);
					}
					else if (_colorToLayer == 3 && _currentLayer == 4)
					{
						_ground.Play(true);
					}
				}
				_colorToLayer = _currentLayer;
			}
			if (_isMoveing)
			{
				if (_currentLayer == 1)
				{
					// A loop sound is restarted only when it differs from the one last chosen.
					if (_lastMoveSound != enumSound.submarineMove)
					{
						Game.getGame().PlayLoopSound(audio, enumSound.submarineMove);
						_lastMoveSound = enumSound.submarineMove;
					}
				}
				else
				{
					if (_lastMoveSound != enumSound.submarineDownMove)
					{
						Game.getGame().PlayLoopSound(audio, enumSound.submarineDownMove);
						_lastMoveSound = enumSound.submarineDownMove;
					}
				}
			}
			else
			{
				if (_lastMoveSound != enumSound.submarineBreak)
				{
					_lastMoveSound = enumSound.submarineBreak;
					Game.getGame().StopLoopSound(audio);
				}
			}
			if (_lamp != null)
			{
				// Sight range is 1 at layers 3 and 4, and 80 above them.
				_lamp.SightRange = _currentLayer > 2 ? 1 : 80;
			}
			if (_currentLayer == 1)
			{
				_foamLv1.emit = _isMoveing ? true : false;
			}
			else
			{
				_foamLv1.emit = false;
			}
			if (_currentLayer == 2)
			{
				if (!_foamLv2.enableEmission)
				{
					_foamLv2.enableEmission = true;
				}
			}
			else
			{
				if (_foamLv2.enableEmission)
				{
					_foamLv2.enableEmission = false;
				}
			}
			if (_currentLayer == 1)
			{
				if(_isMoveing)
                {
                    if (_waveVisible)
                    {
                        iTween.FadeTo(_surfaceWaves, 0, 0.2f);
						_waveVisible = false;
                    }
                }
                else
                {
                    if (!_waveVisible)
                    {
                        iTween.FadeTo(_surfaceWaves, 0.7f, 0.2f);
						_waveVisible = true;
                    }
                }
			}
			else
			{
				if (_waveVisible)
				{
                    iTween.FadeTo(_surfaceWaves, 0, 0.2f);
					_waveVisible = false;
				}
			}
			// Bubbles burst on entering layer 1 or 2 only. Going deeper does not update
			// _bubbleToLayer, so climbing back from 3 to the last bubbled layer makes no bubbles.
			if (_currentLayer == 1)
			{
				if (_currentLayer != _bubbleToLayer)
				{
					StartCoroutine(SpawnBubbles());
					_bubbleToLayer = _currentLayer;
				}
			}
			else if (_currentLayer == 2)
			{
				if (_currentLayer != _bubbleToLayer)
				{
					StartCoroutine(SpawnBubbles());
					_bubbleToLayer = _currentLayer;
				}
			}
		}
	}
	
	IEnumerator SpawnBubbles()
	{
		enumSound sd = _currentLayer == 1 ? enumSound.submarineBreakInWater : enumSound.submarineBreakInSeafloor;
		Game.getGame().playSound(audio, sd);
		foreach (ParticleEmitter et in _diveBobs)
		{
			et.emit = true;
		}
		yield return new WaitForSeconds(1);
		foreach (ParticleEmitter et in _diveBobs)
		{
			et.emit = false;
		}
	}
	
	IEnumerator UpDownWater(float t)
	{
		// Moves the fill linearly from its current value toward t over about 1 second.
		float start = _waterState.fillAmount;
		float v = t - start;
		float duration = 0;
		while (duration < 1)
		{
			_waterState.fillAmount = start + v * duration;
			duration += Time.deltaTime;
			yield return null;
		}
	}
	void ShowSelfSign(int show)
	{
		bool enable = show == 0 ? false : true;
		if (_pickSign != null)
		{
			_pickSign.renderer.enabled = enable;
		}
	}
}
