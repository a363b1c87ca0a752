// Stand-in for Unity's colliders, Physics and LayerMask: no simulation; rays hit enabled BoxColliders.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds
		{
			// Base colliders give a zero-size box at the object's position in this stub, while
			// Unity's give the world-space box around the collider's shape.
			get { return new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero); }
		}

		public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			// Only BoxCollider overrides this, so any other collider never reports a hit in this
			// stub, while Unity tests that collider's own shape.
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				Bounds b = new Bounds(t.TransformPoint(center - size * 0.5f), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) != 0 ? 0.5f : -0.5f, (i & 2) != 0 ? 0.5f : -0.5f, (i & 4) != 0 ? 0.5f : -0.5f);
					b.Encapsulate(t.TransformPoint(center + Vector3.Scale(corner, size)));
				}
				return b;
			}
		}

		// The ray in the box's own space (scale included), tested against the box there.
		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			Transform t = transform;
			if (t == null) return false;
			Vector3 o = t.InverseTransformPoint(ray.origin);
			Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
			float enter;
			Bounds local = new Bounds(center, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
			if (!local.IntersectRay(new Ray(o, d), out enter)) return false;
			// IntersectRay normalized d: convert back to the world ray's parameter
			float dist = enter / d.magnitude;
			if (dist > distance) return false;
			hitInfo.point = ray.origin + ray.direction * dist;
			hitInfo.distance = dist;
			hitInfo.collider = this;
			Vector3 lp = o + d * (enter / d.magnitude) - center, n = Vector3.zero;
			float best = -1f;
			for (int i = 0; i < 3; i++)
			{
				float half = Mathf.Abs(size[i]) * 0.5f;
				float closeness = half > 0f ? Mathf.Abs(lp[i]) / half : 1f;
				if (closeness > best) { best = closeness; n = Vector3.zero; n[i] = lp[i] >= 0f ? 1f : -1f; }
			}
			hitInfo.normal = t.TransformDirection(n);
			return true;
		}
	}

	public class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		/// <summary>
		/// Both overloads do nothing in this stub; in Unity they stop the pair from colliding.
		/// </summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2) { }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore) { }

		public static bool Raycast(Ray ray) { RaycastHit h; return Raycast(ray, out h, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float distance) { RaycastHit h; return Raycast(ray, out h, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float distance, int layerMask) { RaycastHit h; return Raycast(ray, out h, distance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
		{
			RaycastHit h;
			return Raycast(new Ray(origin, direction), out h, distance, DefaultRaycastLayers);
		}

		// The nearest hit among the enabled colliders of active objects whose layer is in layerMask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			RaycastHit[] all = RaycastAll(ray, distance, layerMask);
			hitInfo = new RaycastHit();
			if (all.Length == 0) return false;
			hitInfo = all[0];
			for (int i = 1; i < all.Length; i++) if (all[i].distance < hitInfo.distance) hitInfo = all[i];
			return true;
		}

		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance) { return RaycastAll(ray, distance, DefaultRaycastLayers); }

		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (!c.enabled || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
				RaycastHit h;
				if (c.Raycast(ray, out h, distance)) hits.Add(h);
			}
			return hits.ToArray();
		}
	}

	public struct LayerMask
	{
		static readonly string[] s_Builtin = { "Default", "TransparentFX", "Ignore Raycast", "", "Water" };
		// Layers the project would name in its tag manager: given the free user layers from 31 down, as asked for.
		static Dictionary<string, int> s_User = new Dictionary<string, int>();

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			for (int i = 0; i < s_Builtin.Length; i++) if (s_Builtin[i] == layerName) return i;
			lock (s_User)
			{
				int layer;
				if (!s_User.TryGetValue(layerName, out layer))
				{
					// Unity instead returns -1 for any name not set in the tag manager; here -1
					// comes only once 24 names have taken layers 31 down to 8.
					layer = 31 - s_User.Count;
					if (layer < 8) return -1;
					s_User[layerName] = layer;
				}
				return layer;
			}
		}

		public static string LayerToName(int layer)
		{
			if (layer >= 0 && layer < s_Builtin.Length) return s_Builtin[layer];
			lock (s_User)
			{
				foreach (KeyValuePair<string, int> kv in s_User) if (kv.Value == layer) return kv.Key;
			}
			return "";
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int l = NameToLayer(n);
				if (l >= 0) mask |= 1 << l;
			}
			return mask;
		}
	}
}
