// Stand-in for Unity's Object, GameObject, Component, Behaviour and MonoBehaviour, plus the attributes the
// scripts use. Fake null: a destroyed object compares equal to null and is false in `if (obj)`.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		internal int m_id = ++s_nextId;
		internal bool m_destroyed;
		internal string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o == null ? m_destroyed : ReferenceEquals(this, o); }
		public override int GetHashCode() { return m_id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Copies a non-scene object (material, texture...); GameObjects and Components go through Engine.</summary>
		internal virtual Object CloneAsset()
		{
			Object o = (Object)MemberwiseClone();
			o.m_id = ++s_nextId;
			return o;
		}

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, false, Vector3.zero, Quaternion.identity); }

		/// <summary>Carried out at the end of the frame (Engine.RunFrame).</summary>
		public static void Destroy(Object obj) { Engine.QueueDestroy(obj, -1f); }
		public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = Engine.FindObjects(type, true);
			return all.Length > 0 ? all[0] : null;
		}
		/// <summary>Only active scene objects; the array's element type is the asked type, so `as X[]` works.</summary>
		public static Object[] FindObjectsOfType(Type type) { return Engine.FindObjects(type, false); }
		/// <summary>Old API: scene objects of the type, inactive ones included.</summary>
		public static Object[] FindSceneObjectsOfType(Type type)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject g in Engine.s_objects.ToArray())
			{
				if (!g.m_inScene || g.m_destroyed) continue;
				if (type.IsInstanceOfType(g)) l.Add(g);
				else foreach (Component c in g.m_components) if (type.IsInstanceOfType(c)) l.Add(c);
			}
			return Engine.Typed<Object>(type, l);
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_inScene;
		internal string m_tag = "Untagged";

		/// <summary>
		/// Any int is kept as the layer here, while Unity accepts only 0 to 31 and logs an error
		/// for other values.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object", true) { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool inScene)
		{
			m_name = name;
			m_inScene = inScene;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Engine.s_objects.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is taken as a tag here, whereas Unity throws a UnityException when a tag that
		/// is not defined in the tag manager is set.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		public bool CompareTag(string t) { return m_tag == t; }

		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get { return m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.activeInHierarchy); }
		}
		/// <summary>Old API: get = activeInHierarchy, set = SetActive.</summary>
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			Engine.Refresh(this);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			Engine.RefreshComponent(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(Engine.TypeByName(className)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components) if (c.GetType().Name == type) return c;
			return null;
		}
		public Component[] GetComponents(Type type) { return Engine.Typed<Component>(type, Collect(type, false, true)); }
		public T[] GetComponents<T>() where T : Component { return (T[])GetComponents(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			List<Component> l = Collect(type, true, false);
			return l.Count > 0 ? l[0] : null;
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Engine.Typed<Component>(type, Collect(type, true, includeInactive)); }
		public T[] GetComponentsInChildren<T>() where T : Component { return (T[])GetComponentsInChildren(typeof(T), false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return (T[])GetComponentsInChildren(typeof(T), includeInactive); }
		/// <summary>
		/// Components on inactive objects are returned here as well, while Unity's
		/// GetComponentInParent without includeInactive returns only components on active
		/// GameObjects.
		/// </summary>
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				Component c = t.m_gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() where T : Component { return (T)GetComponentInParent(typeof(T)); }

		List<Component> Collect(Type type, bool children, bool includeInactive)
		{
			List<Component> l = new List<Component>();
			IEnumerable<Transform> ts = children ? Engine.Subtree(m_transform) : new[] { m_transform };
			foreach (Transform t in ts)
			{
				if (children && !includeInactive && !t.m_gameObject.activeInHierarchy) continue;
				foreach (Component c in t.m_gameObject.m_components) if (type.IsInstanceOfType(c)) l.Add(c);
			}
			return l;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		/// <summary>Calls the named method (private ones too) on every MonoBehaviour here; a parameterless method ignores the value.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (Component c in m_components.ToArray())
				if (!c.m_destroyed && Engine.Send(c, methodName, value)) found = true;
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>First active scene object with this name; a name with '/' is a path ("/a/b" from a root).</summary>
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				bool rooted = name.StartsWith("/");
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject g in Engine.SceneObjects())
					if ((!rooted || g.m_transform.m_parent == null) && g.name == parts[0])
					{
						Transform t = g.m_transform.Find(parts[1]);
						if (t != null && t.m_gameObject.activeInHierarchy) return t.m_gameObject;
					}
				return null;
			}
			foreach (GameObject g in Engine.SceneObjects()) if (g.name == name) return g;
			return null;
		}
		/// <summary>
		/// A tag that is not defined just gives null in this stub, unlike Unity, which throws a
		/// UnityException for it.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject g in Engine.SceneObjects()) if (g.m_tag == tag) return g;
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives an empty array here, where Unity throws a
		/// UnityException.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject g in Engine.SceneObjects()) if (g.m_tag == tag) l.Add(g);
			return l.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken, m_enabledState, m_started;
		internal int m_createdFrame = Time.frameCount;

		/// <summary>
		/// There is no destroyed check, so after Destroy this still returns the object, whereas
		/// Unity throws a MissingReferenceException on a destroyed component.
		/// </summary>
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.m_transform; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public bool CompareTag(string t) { return m_gameObject.CompareTag(t); }
		internal virtual bool IsEnabledFlag { get { return true; } }

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return m_gameObject.GetComponents(type); }
		public T[] GetComponents<T>() where T : Component { return m_gameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return m_gameObject.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return m_gameObject.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return m_gameObject.GetComponentInParent(type); }
		public T GetComponentInParent<T>() where T : Component { return m_gameObject.GetComponentInParent<T>(); }

		public Renderer renderer { get { return m_gameObject.renderer; } }
		public Rigidbody rigidbody { get { return m_gameObject.rigidbody; } }
		public Collider collider { get { return m_gameObject.collider; } }
		public AudioSource audio { get { return m_gameObject.audio; } }
		public Light light { get { return m_gameObject.light; } }
		public Camera camera { get { return m_gameObject.camera; } }
		public Animation animation { get { return m_gameObject.animation; } }
		public GUIText guiText { get { return m_gameObject.guiText; } }
		public GUITexture guiTexture { get { return m_gameObject.guiTexture; } }
		public ParticleSystem particleSystem { get { return m_gameObject.particleSystem; } }
		public ParticleEmitter particleEmitter { get { return m_gameObject.particleEmitter; } }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		internal override bool IsEnabledFlag { get { return m_enabled; } }
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (m_gameObject != null) Engine.RefreshComponent(this);
			}
		}
	}

	/// <summary>Scripts: the engine sends Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy and the physics messages by name.</summary>
	public class MonoBehaviour : Behaviour { }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	/// <summary>
	/// The menu name is dropped here, while Unity's attribute keeps it in componentMenu.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
