// Stand-in for iTween 2.0 (tweening library): MoveTo/MoveFrom/MoveBy, RotateBy, ColorTo/FadeTo and ValueTo, run by an iTween component.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, bounce, easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack, elastic, easeInElastic, easeOutElastic, easeInOutElastic, punch
	}

	public enum LoopType { none, loop, pingPong }

	// "move", "moveby", "rotateby", "color", "value"
	public string type;
	public float time = 1f;
	public float delay = 0f;
	public EaseType easeType = EaseType.easeOutExpo;
	public LoopType loopType = LoopType.none;

	Hashtable args;
	bool isLocal, started, reverse;
	float runningTime, speed;
	// Numbers tweened from -> to (a position, angles, a colour, or the ValueTo value's components).
	float[] from, to;
	Quaternion startRotation;
	Renderer[] renderers;
	Color[] rendererFrom;
	Type valueType;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }

	// Puts the object at the given position at once and moves it back to where it was.
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		args = Clean(args);
		bool local = args.Contains("islocal") && (bool)args["islocal"];
		Vector3 current = local ? target.transform.localPosition : target.transform.position;
		Vector3 start = Target(args, current);
		if (local) target.transform.localPosition = start;
		else target.transform.position = start;
		args["position"] = current;
		args.Remove("x");
		args.Remove("y");
		args.Remove("z");
		Launch(target, args, "move");
	}

	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "moveby"); }

	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotateby"); }

	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, "color"); }

	public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }

	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, "color"); }

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value"); }

	// Keys lower-cased and numbers made floats, as iTween does.
	static Hashtable Clean(Hashtable args)
	{
		Hashtable clean = new Hashtable(args.Count);
		foreach (DictionaryEntry e in args)
		{
			object v = e.Value;
			if (v is int || v is double || v is long) v = Convert.ToSingle(v);
			clean[e.Key.ToString().ToLowerInvariant()] = v;
		}
		return clean;
	}

	static void Launch(GameObject target, Hashtable args, string type)
	{
		if (target == null || args == null) return;
		args = Clean(args);
		// A new tween of a kind replaces the one running on the object.
		foreach (iTween old in target.GetComponents<iTween>())
		{
			if (old.type != type) continue;
			old.enabled = false;
			Destroy(old);
		}
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.args = args;
		if (args.Contains("time")) tween.time = (float)args["time"];
		if (args.Contains("delay")) tween.delay = (float)args["delay"];
		if (args.Contains("speed")) tween.speed = (float)args["speed"];
		if (args.Contains("islocal")) tween.isLocal = (bool)args["islocal"];
		if (args.Contains("easetype"))
		{
			object e = args["easetype"];
			EaseType parsed;
			if (e is EaseType) tween.easeType = (EaseType)e;
			else if (e != null && Enum.TryParse<EaseType>(e.ToString(), true, out parsed)) tween.easeType = parsed;
		}
		if (args.Contains("looptype"))
		{
			object l = args["looptype"];
			LoopType parsed;
			if (l is LoopType) tween.loopType = (LoopType)l;
			else if (l != null && Enum.TryParse<LoopType>(l.ToString(), true, out parsed)) tween.loopType = parsed;
		}
	}

	// The position named by "position" (a Vector3 or a Transform) or by "x", "y", "z" over current.
	static Vector3 Target(Hashtable args, Vector3 current)
	{
		object p = args["position"];
		if (p is Vector3) return (Vector3)p;
		if (p is Transform) return ((Transform)p).position;
		if (args.Contains("x")) current.x = (float)args["x"];
		if (args.Contains("y")) current.y = (float)args["y"];
		if (args.Contains("z")) current.z = (float)args["z"];
		return current;
	}

	static Vector3 Amount(Hashtable args)
	{
		if (args["amount"] is Vector3) return (Vector3)args["amount"];
		Vector3 v = Vector3.zero;
		if (args.Contains("x")) v.x = (float)args["x"];
		if (args.Contains("y")) v.y = (float)args["y"];
		if (args.Contains("z")) v.z = (float)args["z"];
		return v;
	}

	static float[] Floats(Vector3 v) { return new float[] { v.x, v.y, v.z }; }

	static float[] Floats(object v)
	{
		if (v is Vector3) return Floats((Vector3)v);
		if (v is Vector2) { Vector2 w = (Vector2)v; return new float[] { w.x, w.y }; }
		if (v is Color) { Color c = (Color)v; return new float[] { c.r, c.g, c.b, c.a }; }
		if (v is Rect) { Rect r = (Rect)v; return new float[] { r.x, r.y, r.width, r.height }; }
		return new float[] { Convert.ToSingle(v) };
	}

	object Boxed(float[] f)
	{
		if (valueType == typeof(Vector3)) return new Vector3(f[0], f[1], f[2]);
		if (valueType == typeof(Vector2)) return new Vector2(f[0], f[1]);
		if (valueType == typeof(Color)) return new Color(f[0], f[1], f[2], f[3]);
		if (valueType == typeof(Rect)) return new Rect(f[0], f[1], f[2], f[3]);
		return f[0];
	}

	// Reads the start values once the delay has passed, as iTween does.
	void Begin()
	{
		started = true;
		Transform t = transform;
		if (type == "move")
		{
			Vector3 current = isLocal ? t.localPosition : t.position;
			Vector3 end = Target(args, current);
			from = Floats(current);
			to = Floats(end);
			if (speed > 0f) time = Vector3.Distance(current, end) / speed;
		}
		else if (type == "moveby")
		{
			Vector3 current = t.localPosition;
			from = Floats(current);
			// The "space" argument is not read, so the offset always follows the local rotation;
			// iTween's MoveBy lets "space" choose world or self.
			to = Floats(current + t.localRotation * Amount(args));
		}
		else if (type == "rotateby")
		{
			startRotation = t.localRotation;
			from = new float[3];
			to = Floats(Amount(args) * 360f);
		}
		else if (type == "color")
		{
			bool children = !args.Contains("includechildren") || (bool)args["includechildren"];
			// Only renderer material colours change here; iTween's ColorTo tweens an attached
			// GUIText or GUITexture instead.
			renderers = children ? GetComponentsInChildren<Renderer>() : (renderer != null ? new Renderer[] { renderer } : new Renderer[0]);
			rendererFrom = new Color[renderers.Length];
			for (int i = 0; i < renderers.Length; i++) rendererFrom[i] = renderers[i].material.color;
			from = new float[] { 0f };
			to = new float[] { 1f };
		}
		else
		{
			object a = args["from"], b = args["to"];
			valueType = a == null ? typeof(float) : a.GetType();
			from = Floats(a == null ? 0f : a);
			to = Floats(b == null ? 0f : b);
		}
		// The message carries null because "onstartparams" is not read; iTween passes that entry
		// along with onstart.
		Callback("onstart", null);
	}

	void Update()
	{
		if (!started)
		{
			if (delay > 0f)
			{
				delay -= Time.deltaTime;
				if (delay > 0f) return;
			}
			Begin();
		}
		// Always scaled time; iTween's "ignoretimescale" argument has no effect here.
		runningTime += Time.deltaTime;
		if (runningTime < time)
		{
			float p = runningTime / time;
			Apply(Ease(easeType, reverse ? 1f - p : p));
			return;
		}

		// The end: exact end value, oncomplete, then another round or gone.
		Apply(reverse ? 0f : 1f);
		if (loopType == LoopType.none)
		{
			enabled = false;
			Destroy(this);
		}
		else
		{
			runningTime = 0f;
			if (loopType == LoopType.pingPong) reverse = !reverse;
			else Apply(0f);
		}
		Callback("oncomplete", args["oncompleteparams"]);
	}

	void Apply(float k)
	{
		float[] v = new float[from.Length];
		for (int i = 0; i < v.Length; i++) v[i] = from[i] + (to[i] - from[i]) * k;
		Transform t = transform;
		if (type == "move")
		{
			if (isLocal) t.localPosition = new Vector3(v[0], v[1], v[2]);
			else t.position = new Vector3(v[0], v[1], v[2]);
		}
		else if (type == "moveby")
		{
			t.localPosition = new Vector3(v[0], v[1], v[2]);
		}
		else if (type == "rotateby")
		{
			t.localRotation = startRotation * Quaternion.Euler(v[0], v[1], v[2]);
		}
		else if (type == "color")
		{
			for (int i = 0; i < renderers.Length; i++)
			{
				if (renderers[i] == null) continue;
				Color a = rendererFrom[i], b = ColorTarget(a);
				renderers[i].material.color = new Color(a.r + (b.r - a.r) * k, a.g + (b.g - a.g) * k, a.b + (b.b - a.b) * k, a.a + (b.a - a.a) * k);
			}
		}
		else
		{
			// Only ValueTo sends "onupdate" here; iTween sends it every frame for every tween
			// type, with "onupdateparams" outside ValueTo.
			Callback("onupdate", Boxed(v));
		}
	}

	// The end colour for a renderer: "color", or its own with "r", "g", "b", "a"/"alpha" replaced.
	Color ColorTarget(Color c)
	{
		if (args["color"] is Color) return (Color)args["color"];
		if (args.Contains("r")) c.r = (float)args["r"];
		if (args.Contains("g")) c.g = (float)args["g"];
		if (args.Contains("b")) c.b = (float)args["b"];
		if (args.Contains("a")) c.a = (float)args["a"];
		if (args.Contains("alpha")) c.a = (float)args["alpha"];
		return c;
	}

	// Sends the method named under key to key+"target" (default: this object) with the value.
	void Callback(string key, object value)
	{
		string method = args[key] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject target = args[key + "target"] as GameObject;
		if (target == null) target = gameObject;
		target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}

	// Eased 0..1 progress (spring, back and elastic overshoot).
	static float Ease(EaseType e, float t)
	{
		switch (e)
		{
			case EaseType.linear: return t;
			case EaseType.spring:
				return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
			case EaseType.punch: return Mathf.Sin(t * Mathf.PI);
			case EaseType.bounce: return 1f - EaseIn(EaseType.easeInBounce, 1f - t);
			case EaseType.elastic: return 1f - EaseIn(EaseType.easeInElastic, 1f - t);
		}
		string name = e.ToString();
		EaseType inType = (EaseType)Enum.Parse(typeof(EaseType), "easeIn" + name.Substring(name.StartsWith("easeInOut") ? 9 : name.StartsWith("easeOut") ? 7 : 6));
		if (name.StartsWith("easeInOut")) return t < 0.5f ? EaseIn(inType, t * 2f) * 0.5f : 1f - EaseIn(inType, 2f - t * 2f) * 0.5f;
		if (name.StartsWith("easeOut")) return 1f - EaseIn(inType, 1f - t);
		return EaseIn(inType, t);
	}

	static float EaseIn(EaseType e, float t)
	{
		switch (e)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeInQuart: return t * t * t * t;
			case EaseType.easeInQuint: return t * t * t * t * t;
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
			case EaseType.easeInBack: return t * t * (2.70158f * t - 1.70158f);
			case EaseType.easeInElastic:
				if (t <= 0f || t >= 1f) return t;
				return -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * (2f * Mathf.PI) / 0.3f);
			case EaseType.easeInBounce:
				float u = 1f - t;
				float o;
				if (u < 1f / 2.75f) o = 7.5625f * u * u;
				else if (u < 2f / 2.75f) { u -= 1.5f / 2.75f; o = 7.5625f * u * u + 0.75f; }
				else if (u < 2.5f / 2.75f) { u -= 2.25f / 2.75f; o = 7.5625f * u * u + 0.9375f; }
				else { u -= 2.625f / 2.75f; o = 7.5625f * u * u + 0.984375f; }
				return 1f - o;
		}
		return t;
	}
}
