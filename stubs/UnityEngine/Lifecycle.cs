// Stand-in for the Unity player's object registry: roots, activation, messages, Instantiate, Destroy, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		internal static int suspended;      // > 0 while a scene or prefab is built: no Awake/OnEnable yet
		internal static bool inFrame;
		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Invocation> invokes = new List<Invocation>();
		static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static Dictionary<string, Type> types = new Dictionary<string, Type>();

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time, rate;
		}

		internal static void Clear()
		{
			foreach (GameObject g in roots.ToArray()) foreach (GameObject n in Subtree(g, true)) Kill(n);
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			suspended = 0;
			inFrame = false;
		}

		internal static void AddRoot(GameObject go) { if (!go.isPrefab && !roots.Contains(go)) roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		// Every scene object, depth first (activeOnly: skips inactive subtrees).
		internal static List<GameObject> AllObjects(bool activeOnly)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject r in roots.ToArray()) list.AddRange(Subtree(r, !activeOnly));
			return list;
		}

		internal static List<GameObject> Subtree(GameObject go, bool includeInactive)
		{
			List<GameObject> list = new List<GameObject>();
			if (go != null && (includeInactive || go.activeInTree)) Collect(go, includeInactive, list);
			return list;
		}

		static void Collect(GameObject go, bool includeInactive, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform c in go.transform.children)
				if (includeInactive || c.go.activeSelfValue) Collect(c.go, includeInactive, list);
		}

		internal static T[] Cast<T>(Component[] items) where T : Component
		{
			T[] result = new T[items.Length];
			for (int i = 0; i < items.Length; i++) result[i] = (T)items[i];
			return result;
		}

		// Runs change(), then OnEnable/OnDisable on every object under go whose active state changed.
		internal static void ChangeActivation(GameObject go, Action change)
		{
			List<GameObject> nodes = Subtree(go, true);
			bool[] before = new bool[nodes.Count];
			for (int i = 0; i < nodes.Count; i++) before[i] = nodes[i].activeInHierarchy;
			change();
			for (int i = 0; i < nodes.Count; i++)
			{
				bool now = nodes[i].activeInHierarchy;
				if (now == before[i]) continue;
				foreach (Component c in nodes[i].components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null) continue;
					if (now) mb.Wake();
					else { mb.Sleep(); mb.StopAllCoroutines(); }
				}
			}
		}

		// Awake/OnEnable for everything active under go (after a build).
		internal static void Activate(GameObject go)
		{
			foreach (GameObject n in Subtree(go, false))
				foreach (Component c in n.components.ToArray())
					if (c is MonoBehaviour) ((MonoBehaviour)c).Wake();
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent: not a component type: " + type);
				return null;
			}
			if (type == typeof(Transform)) return go.transform;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && go.GetComponent(t) == null) AddComponent(go, Wiring.Concrete(t));
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(go, c);
			if (c is MonoBehaviour) ((MonoBehaviour)c).Wake();
			return c;
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.go = go;
			go.components.Add(c);
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
		}

		internal static Type FindType(string name)
		{
			Type t;
			if (types.TryGetValue(name, out t)) return t;
			foreach (string asm in new string[] { "Assembly-CSharp", "Assembly-CSharp-firstpass" })
			{
				try { Assembly.Load(asm); } catch (Exception) { }
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				string an = a.GetName().Name;
				if (an != "UnityEngine" && an != "Assembly-CSharp" && an != "Assembly-CSharp-firstpass") continue;
				Type[] all;
				try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
				foreach (Type x in all)
					if (x != null && (x.Name == name || x.FullName == name) && typeof(Object).IsAssignableFrom(x)) t = x;
				if (t != null && an != "UnityEngine") break;
			}
			if (t != null) types[name] = t;
			return t;
		}

		// A method of a script by name (any visibility, base classes too), preferring one parameter when withArg.
		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			string key = type.FullName + "|" + name + "|" + withArg;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			MethodInfo none = null, one = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && none == null) none = m;
					if (n == 1 && one == null) one = m;
				}
			found = withArg ? (one ?? none) : (none ?? one);
			methods[key] = found;
			return found;
		}

		internal static object Call(MonoBehaviour target, MethodInfo m, object value)
		{
			object[] args = new object[0];
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1)
			{
				object arg;
				if (!Convert(value, ps[0].ParameterType, out arg))
				{
					Debug.LogError("Failed to call function " + m.Name + " of class " + target.GetType().Name + ": argument " + value + " does not fit " + ps[0].ParameterType.Name);
					return null;
				}
				args = new object[] { arg };
			}
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
			catch (Exception e) { LogException(e); }
			return null;
		}

		static bool Convert(object value, Type type, out object result)
		{
			result = null;
			if (value == null)
			{
				if (type.IsValueType) result = Activator.CreateInstance(type);
				return true;
			}
			if (type.IsInstanceOfType(value)) { result = value; return true; }
			try
			{
				if (type.IsEnum) result = value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, value);
				else if (value is IConvertible) result = System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
				else return false;
				return true;
			}
			catch (Exception) { return false; }
		}

		internal static void LogException(Exception e) { Debug.LogException(e); }

		// Awake, Start, Update...: a method returning IEnumerator runs as a coroutine.
		internal static void CallMagic(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, false);
			if (m == null) return;
			IEnumerator e = Call(mb, m, null) as IEnumerator;
			// Any magic method that returns IEnumerator is started as a coroutine here, Update
			// included; Unity refuses Update, LateUpdate and FixedUpdate as coroutines and logs an
			// error instead.
			if (e != null) mb.StartRoutine(e, name);
		}

		internal static bool HasMagic(MonoBehaviour mb, string name) { return FindMethod(mb.GetType(), name, false) != null; }

		// SendMessage to one object: every script with the method, enabled or not; false when none has it.
		internal static bool Send(GameObject go, string name, object value)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), name, value != null);
				if (m == null) continue;
				received = true;
				IEnumerator e = Call(mb, m, value) as IEnumerator;
				if (e != null) mb.StartRoutine(e, name);
			}
			// Nothing is logged when no script has the method; Unity's SendMessage by default logs
			// a no-receiver error in that case.
			return received;
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float rate)
		{
			if (FindMethod(mb.GetType(), method, false) == null)
			{
				Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called.");
				return;
			}
			Invocation i = new Invocation();
			i.owner = mb;
			i.method = method;
			i.time = Time.time + delay;
			i.rate = rate;
			invokes.Add(i);
		}

		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			invokes.RemoveAll(delegate (Invocation i) { return i.owner == mb && (method == null || i.method == method); });
		}

		internal static bool IsInvoking(MonoBehaviour mb, string method)
		{
			foreach (Invocation i in invokes) if (i.owner == mb && (method == null || i.method == method)) return true;
			return false;
		}

		internal static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (Time.time < i.time || !i.owner.gameObject.activeInHierarchy || !invokes.Contains(i)) continue;
				if (i.rate < 0f) invokes.Remove(i);
				else
				{
					i.time += i.rate;
					if (i.time <= Time.time) i.time = Time.time + i.rate;
				}
				CallMagic(i.owner, i.method);
			}
		}

		internal static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
				if (c.Ready(endOfFrame)) c.Step();
			}
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			if ((object)obj == null) return;
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> p in destroyQueue.ToArray())
			{
				if (p.Value > Time.time) continue;
				destroyQueue.Remove(p);
				DestroyNow(p.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				List<GameObject> nodes = Subtree(go, true);
				foreach (GameObject n in nodes)
					foreach (Component c in n.components.ToArray()) if (c is MonoBehaviour) ((MonoBehaviour)c).Sleep();
				foreach (GameObject n in nodes)
					foreach (Component c in n.components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) CallMagic((MonoBehaviour)c, "OnDestroy");
				Transform p = go.transform.parentT;
				if (p != null) p.children.Remove(go.transform);
				else RemoveRoot(go);
				foreach (GameObject n in nodes) Kill(n);
			}
			else if (comp is Transform) Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
			else if (comp != null)
			{
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null)
				{
					mb.Sleep();
					if (mb.awoken) CallMagic(mb, "OnDestroy");
				}
				if (comp.go != null) comp.go.components.Remove(comp);
				KillComponent(comp);
			}
			else obj.destroyed = true;
		}

		static void Kill(GameObject go)
		{
			foreach (Component c in go.components) KillComponent(c);
			go.destroyed = true;
		}

		static void KillComponent(Component c)
		{
			c.destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			behaviours.Remove(mb);
			mb.StopAllCoroutines();
			CancelInvoke(mb, null);
		}

		// Object.Instantiate: a deep copy of the hierarchy; references inside it point to the copies.
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null || original.destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (src == null)
			{
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone;
			suspended++;
			try
			{
				clone = CloneTree(src, null, map);
				foreach (KeyValuePair<Object, Object> p in map)
					if (p.Key is Component && !(p.Key is Transform)) CopyFields((Component)p.Key, (Component)p.Value, map);
				clone.name = src.name + "(Clone)";
				clone.transform.localPosition = position.HasValue ? position.Value : src.transform.position;
				clone.transform.localRotation = rotation.HasValue ? rotation.Value : src.transform.rotation;
				if (src.isPrefab) Wiring.Wire(Subtree(clone, true));
			}
			finally { suspended--; }
			if (suspended == 0) Activate(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name);
			g.tag = src.tag;
			g.layer = src.layer;
			g.activeSelfValue = src.activeSelfValue;
			g.declared = src.declared;
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			if (parent != null)
			{
				RemoveRoot(g);
				g.transform.parentT = parent.transform;
				parent.transform.children.Add(g.transform);
			}
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(g, n);
				if (c is Behaviour) ((Behaviour)n).enabled = ((Behaviour)c).enabled;
				map[c] = n;
			}
			foreach (Transform t in src.transform.children) CloneTree(t.go, g, map);
			return g;
		}

		// Serialized fields (public or [SerializeField]) of scripts; every field of engine components.
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engine && !Wiring.IsSerialized(f)) continue;
					object v = f.GetValue(src);
					object copy;
					if (CopyValue(v, f.FieldType, map, out copy)) f.SetValue(dst, copy);
				}
			}
		}

		static bool CopyValue(object v, Type type, Dictionary<Object, Object> map, out object copy)
		{
			copy = v;
			// A struct is copied as a whole, so Object references held in a serializable struct
			// keep pointing at the original hierarchy, whereas Unity remaps them to the copies.
			if (v == null || v is string || type.IsValueType) return true;
			if (typeof(Delegate).IsAssignableFrom(type)) return false;
			Object o = v as Object;
			if (o != null)
			{
				Object m;
				if (map.TryGetValue(o, out m)) copy = m;
				return true;
			}
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				if (a.Rank == 1)
					for (int i = 0; i < a.Length; i++)
					{
						object e;
						if (CopyValue(a.GetValue(i), type.GetElementType() ?? typeof(object), map, out e)) a.SetValue(e, i);
					}
				copy = a;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)v)
				{
					object ce;
					CopyValue(e, type.GetGenericArguments()[0], map, out ce);
					list.Add(ce);
				}
				copy = list;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false))
			{
				// This copy is shallow: lists, arrays and Object references nested in the value
				// stay shared with the original and are not redirected to the clones, whereas
				// Unity's Instantiate copies such serialized data by value and remaps references
				// within the cloned hierarchy.
				copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
				return true;
			}
			return false;
		}
	}
}
