using UnityEngine;
using System.Collections;

/// <summary>
/// Tutorial Ship path.
/// </summary>
public class TutorialShipPath : MonoBehaviour {
	/// <summary>
	/// main camera
	/// </summary>
	public Camera _camera;
	/// <summary>
	/// The ship.
	/// </summary>
	public Transform _ship;
	/// <summary>
	/// The end point.
	/// </summary>
	public Transform _target;
	/// <summary>
	/// The key count to select.
	/// </summary>
	public int _setpsPreKey = 2;
	/// <summary>
	/// The total keys.
	/// </summary>
	public int _keyCount = 4;
	/// <summary>
	/// The pick range.
	/// </summary>
	public float _pickRange = 10;
	/// <summary>
	/// length of setp
	/// </summary>
	float _setpLength = 20;
	/// <summary>
	/// draw tool
	/// </summary>
	public SplineTool _drawTool;
	/// <summary>
	/// tutorial controller game object
	/// </summary>
	public GameObject _tutorialController;
	/// <summary>
	/// click hand
	/// </summary>
	public TutorialHand _hand;
	/// <summary>
	/// the action after done
	/// </summary>
	public NotifyObjects _onOk;
	
	/// <summary>
	/// maxmimum count of seletct points.
	/// </summary>
	int _maxPsCount;
	/// <summary>
	/// touch id
	/// </summary>
	int _fingerId = -1;
	/// <summary>
	/// can drag point
	/// </summary>
	bool _canDrag;

	/// <summary>
	/// drag flag
	/// </summary>
	bool _isDraging;
	/// <summary>
	/// last select position
	/// </summary>
	Vector3 _lastP = new Vector3(float.PositiveInfinity, 0, 0);
	/// <summary>
	/// select point buffer
	/// </summary>
	ArrayList _ps = new ArrayList();
	/// <summary>
	/// last offset
	/// </summary>
	float _lastOffset2Origin;
	/// <summary>
	/// icon count
	/// </summary>
	int _iconCount;
	/// <summary>
	/// tutorial controler
	/// </summary>
	TutorialController _controller;

	#region property

	/// <summary>
	/// true : can drag line and can't destory the line
	/// </summary>
	bool CanDrag{
		get{
			return _canDrag;		
		}
		set{
			_canDrag = value;
			if (_canDrag)
			{
				Renderer[] children = _target.GetComponentsInChildren<Renderer>();
				foreach (Renderer child in children)
				{
					child.enabled = _canDrag;
				}
				_hand.SendMessage("TurnOn");
				_hand.SetStart(_camera.WorldToScreenPoint(_ship.position));
				_hand.SetEnd(_camera.WorldToScreenPoint(_target.position));
				float distance = Vector3.Distance(_ship.position, _target.position);
				// Each key spans _setpsPreKey steps, so the route from ship to target is cut into
				// _keyCount * _setpsPreKey equal steps. For example, a distance of 160 with 4 keys
				// and 2 steps per key gives steps of 20 and at most 8 points.
				_setpLength = distance / (_keyCount * _setpsPreKey);
				_maxPsCount = _keyCount * _setpsPreKey;
			}
			else
			{
				_hand.SendMessage("TurnOff");
			}
		}
	}
	#endregion

	void Start()
	{
		// Starting with CanDrag false sends TurnOff to the hand, so it stays hidden until TurnOn.
		CanDrag = false;
		_controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<TutorialController>();
	}

	void Update()
	{
		// Neither dragging nor cutting runs while the controller has a window open.
		if (!_controller.PopWindow)
		{
			if (CanDrag)
			{
				DragUpdate();
			}
			else
			{
				CutPath();
			}
		}
	}

	/// <summary>
	/// cut the past path, when the ship pass it.
	/// </summary>
	void CutPath()
	{
		if (_ps.Count > 0)
		{
			Vector3 targetOffset = _target.position - (Vector3)_ps[0];
			Vector3 shipiOffset = _ship.position - (Vector3)_ps[0];
			// A positive dot product means the ship is on the target's side of the oldest point.
			// That point and its drawn segment are then dropped, at most one per frame.
			if (Vector3.Dot(shipiOffset, targetOffset) > 0)
			{
				_drawTool.ReMoveLastChild();
				_ps.RemoveAt(0);
			}
		}
	}

	#region drag

	/// <summary>
	/// update select point
	/// </summary>
	void DragUpdate()
	{
		if (Input.touchCount > 0)
		{
			if (!_isDraging)
			{
				Touch[] ts = Input.touches;
				// Only a touch that begins this frame can start a drag. The first one accepted by
				// BeginDrag wins.
				foreach (Touch t in ts)
				{
					if (t.phase == TouchPhase.Began)
					{
						if (BeginDrag(t.position))
						{
							_fingerId = t.fingerId;
							_isDraging = true;
							break;
						}
					}
				}
			}
			else
			{
				Touch[] ts = Input.touches;
				foreach (Touch t in ts)
				{
					// Other fingers are ignored. A stationary touch neither extends nor ends the
					// drag.
					if (t.fingerId == _fingerId)
					{
						if (t.phase == TouchPhase.Moved)
						{
							UpdateDrag(t.position);
						}
						else if (t.phase == TouchPhase.Ended)
						{
							_isDraging = false;
						}
						break;
					}
				}
			}
		}
		else
		{
			// Losing every touch also ends the drag.
			_isDraging = false;
		}
	}
	
	bool BeginDrag(Vector3 screenPos)
	{
		bool result = false;
		float sqrRange = _pickRange * _pickRange;
		Vector3 p = ScreenToSeaPoint(screenPos);
		// The first pick must land near the ship. The ship's position becomes the first point.
		// Later drags must resume near the last placed point.
		if (_ps.Count == 0)
		{
			if ((p-_ship.position).sqrMagnitude < sqrRange)
			{
				result = true;
				_lastP = _ship.position;
				_ps.Add(_lastP);
				_drawTool.CreateDynamicLeader(new Vector3(0, 0.2f, 0));
			}
		}
		else
		{
			if ((p-_lastP).sqrMagnitude < sqrRange)
			{
				result = true;
			}
		}
		return result;
	}

	bool GetDragPos(Vector3 p, ref Vector3 outP)
	{
		// Projects p onto the ship-to-target line. It is accepted only within _pickRange sideways
		// and only if it lies further forward than any earlier accepted point, so the path never
		// moves backward.
		Vector3 foward = (_target.position - _ship.position).normalized;
		Vector3 right = Vector3.Cross(Vector3.up, foward);
		Vector3 offset = p - _ship.position;
		float horOffset = Mathf.Abs(Vector3.Dot(offset, right));
		if (horOffset < _pickRange)
		{
			float forOffset = Vector3.Dot(offset, foward);
			if (forOffset > _lastOffset2Origin)
			{
				_lastOffset2Origin = forOffset;
				outP = _ship.position + foward * forOffset;
				return true;
			}
		}
		return false;
	}

	void UpdateDrag(Vector3 screenPos)
	{
		if (!_isDraging)
		{
			return;
		}
		if (_ps.Count >= _maxPsCount)
		{
			return;
		}
		Vector3 p = ScreenToSeaPoint(screenPos);
		if (!GetDragPos(p, ref p))
		{
			return;
		}
		// Within _setpsPreKey steps of the target, the point snaps onto the target. With steps of
		// 20 and 2 per key, that is within 40 units.
		float shipOffset = _setpLength * _setpsPreKey;
		float shipSqrOffset = (_target.position - p).sqrMagnitude;
		if (shipSqrOffset < shipOffset * shipOffset)
		{
			p = _target.position;
		}
		Vector3 offset = p - _lastP;
		float distance = offset.magnitude;
		offset /= distance;
		// Truncates, so a remainder shorter than one step is left for the next move. Points are
		// laid at whole step lengths from _lastP.
		int setps = (int)(distance / _setpLength);
		for (int i = 0; i < setps; i++)
		{
			if (_ps.Count >= _maxPsCount)
			{
				break;
			}
			_lastP = _lastP + offset * _setpLength;
			_ps.Add(_lastP);
		}
		if (setps > 0)
		{
			ArrayList poss = new ArrayList();
			ArrayList curve = new ArrayList();
			// Splits the points into curves of _setpsPreKey + 1 points. The i-- repeats the last
			// point as the start of the next curve, so 5 points with 2 steps per key give [0,1,2]
			// and [2,3,4]. A lone leftover point is not drawn.
			for (int i = 0; i < _ps.Count; i++)
			{
				curve.Add(_ps[i]);
				if (curve.Count == _setpsPreKey + 1)
				{
					poss.Add(curve.ToArray(typeof(Vector3)));
					curve.Clear();
					i--;
				}
			}
			if (curve.Count > 1)
			{
				poss.Add(curve.ToArray(typeof(Vector3)));
			}
			_drawTool.UpdataSplineList(poss);
			// Sends one AddFrame message for each curve added since the last update.
			if (poss.Count != _iconCount)
			{
				for (int i = 0; i < poss.Count - _iconCount; i++)
				{
					_tutorialController.SendMessage("AddFrame", "SkillSign_102");
				}
				_iconCount = poss.Count;
			}
			_hand.SetStart(_camera.WorldToScreenPoint(_lastP));
			// A full buffer ends dragging, hides the hand and notifies _onOk once.
			if (_ps.Count >= _maxPsCount)
			{
				CanDrag = false;
				if (_onOk != null)
				{
					_onOk.Notify();
				}
			}
		}
	}
	
	Vector3 ScreenToSeaPoint(Vector3 screenP)
	{
		Ray ray = _camera.ScreenPointToRay(screenP);
		// Distance along the ray to the sea plane at y = 0. The result has y = 0.
		float dis = -ray.origin.y/ray.direction.y;
		Vector3 res = Vector3.zero;
		res.x = ray.origin.x + dis * ray.direction.x;
		res.z = ray.origin.z + dis * ray.direction.z;
		return res;
	}

	#endregion

	void TurnOn()
	{
		CanDrag = true;
	}

	void TurnOff()
	{
		CanDrag = false;
	}

	/// <summary>
	/// stop dragging, clear the route and destroy this object.
	/// </summary>
	void Destroy()
	{
		CanDrag = false;
		_drawTool.ClearSpline();
		Destroy(gameObject);
	}
}
