// Stand-in for UnityEngine.GameObject: name, tag, layer, activation and the component list.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool isPrefab;     // a Resources template: never in the scene, never awake
		internal bool declared;     // made by a scene or prefab definition (not by wiring)
		internal bool dontDestroy;
		Transform _transform;
		string _tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, new Type[0]) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			_transform = new Transform();
			_transform.go = this;
			this.components.Add(_transform);
			Lifecycle.AddRoot(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is kept here, while Unity rejects layers outside 0 to 31 with an error. A layer
		/// of 32 would make Physics' 1 &lt;&lt; layer test use layer 0's bit, since C# masks int
		/// shift counts to five bits.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any text is accepted and null or empty becomes Untagged; Unity throws for a tag not
		/// defined in the tag manager.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = string.IsNullOrEmpty(value) ? "Untagged" : value; } }

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!activeSelfValue || destroyed) return false;
				Transform p = _transform.parentT;
				return p == null ? !isPrefab : p.go.activeInHierarchy;
			}
		}

		// Active ignoring that the root is a Resources template (for GetComponentsInChildren on prefabs).
		internal bool activeInTree
		{
			get
			{
				if (!activeSelfValue) return false;
				Transform p = _transform.parentT;
				return p == null || p.go.activeInTree;
			}
		}

		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			Lifecycle.ChangeActivation(this, delegate { activeSelfValue = value; });
		}

		public void SetActiveRecursively(bool state)
		{
			Lifecycle.ChangeActivation(this, delegate
			{
				foreach (GameObject g in Lifecycle.Subtree(this, true)) g.activeSelfValue = state;
			});
		}

		/// <summary>
		/// Compares text only; Unity also reports an error for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string tag) { return _tag == tag; }

		public Component AddComponent(Type componentType) { return Lifecycle.AddComponent(this, componentType); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(Lifecycle.FindType(className)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type) return c;
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in components) if (type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		public T[] GetComponents<T>() where T : Component { return Lifecycle.Cast<T>(GetComponents(typeof(T))); }

		public Component GetComponentInChildren(Type type)
		{
			foreach (GameObject g in Lifecycle.Subtree(this, false))
			{
				Component c = g.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			foreach (GameObject g in Lifecycle.Subtree(this, includeInactive))
				foreach (Component c in g.components) if (type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return Lifecycle.Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Lifecycle.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject g in Lifecycle.Subtree(this, false))
				if (Lifecycle.Send(g, methodName, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver! (" + name + ")");
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// Any tag may be searched for here and no match gives null; Unity throws for a tag not
			// defined in the tag manager.
			foreach (GameObject g in Lifecycle.AllObjects(true)) if (g._tag == tag) return g;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject g in Lifecycle.AllObjects(true)) if (g._tag == tag) list.Add(g);
			return list.ToArray();
		}

		// A name, or a path "Root/child" (a leading "/" anchors it at a root); active objects only.
		public static GameObject Find(string name)
		{
			if (name.IndexOf('/') >= 0)
			{
				GameObject g = Engine.Find(name);
				return g != null && g.activeInHierarchy ? g : null;
			}
			foreach (GameObject g in Lifecycle.AllObjects(true)) if (g.name == name) return g;
			return null;
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
	}
}
