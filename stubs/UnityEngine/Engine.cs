// Stand-in engine core: the frame loop, message sending by name, prefabs, Instantiate, Destroy and the scene
// registry. Engine's public members (RunFrame, Reset, Quit, CreatePrefab, Exceptions) are the driver API that
// play/ and the tests use to do the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Exceptions thrown by scripts inside engine messages (caught, logged, the frame goes on).</summary>
		public static List<Exception> Exceptions = new List<Exception>();

		internal static List<GameObject> s_objects = new List<GameObject>();
		static List<Object> s_destroyQueue = new List<Object>();
		static List<KeyValuePair<Object, float>> s_timedDestroys = new List<KeyValuePair<Object, float>>();
		internal static List<Action> s_nextFrame = new List<Action>();
		static Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>
		/// One frame: Time, Input edges, queued plugin callbacks, Start (repeated while new behaviours appear),
		/// Update, physics, LateUpdate, OnGUI (draw records cleared first), then pending Destroys.
		/// </summary>
		public static void RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);
			Input.BeginFrame();
			if (s_nextFrame.Count > 0)
			{
				Action[] actions = s_nextFrame.ToArray();
				s_nextFrame.Clear();
				foreach (Action a in actions)
				{
					try { a(); } catch (Exception e) { Report(e); }
				}
			}
			RunStarts();
			RunPhase("Update");
			// Physics advances once per frame here, after Update, by the frame's own deltaTime,
			// and no FixedUpdate message is sent. Unity instead steps physics on the fixed
			// timestep (Time.fixedDeltaTime), zero or more times per frame, calling FixedUpdate
			// before each step, and its physics loop runs before Update.
			Physics.Step(Time.deltaTime);
			RunPhase("LateUpdate");
			GUI.BeginPass();
			// OnGUI reaches each running script once per frame here, after the draw records are
			// cleared. Unity calls OnGUI several times per frame, once for each GUI event such as
			// layout, repaint and input.
			RunPhase("OnGUI");
			ProcessDestroys();
		}

		/// <summary>As if the process restarted: every object gone (scene ones get OnDisable/OnDestroy), statics back to defaults.</summary>
		public static void Reset()
		{
			GameObject[] all = s_objects.ToArray();
			foreach (GameObject g in all)
				if (g.m_inScene && !g.m_destroyed)
					foreach (Component c in g.m_components.ToArray())
						if (c.m_enabledState) { c.m_enabledState = false; Send(c, "OnDisable", null); }
			foreach (GameObject g in all)
				if (g.m_inScene && !g.m_destroyed)
					foreach (Component c in g.m_components.ToArray())
						if (c.m_awoken) Send(c, "OnDestroy", null);
			foreach (GameObject g in s_objects.ToArray())
			{
				g.m_destroyed = true;
				foreach (Component c in g.m_components) c.m_destroyed = true;
			}
			s_objects.Clear();
			s_destroyQueue.Clear();
			s_timedDestroys.Clear();
			s_nextFrame.Clear();
			Physics.Reset();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			GUI.Reset();
			PlayerPrefs.Forget();
			Application.Reset();
			Handheld.vibrateCount = 0;
			Shader.s_shaders.Clear();
			Random.InitState(Environment.TickCount);
			FlurryAndroid.Reset();
			EtceteraAndroid.Reset();
			Debug.Messages.Clear();
			Exceptions.Clear();
		}

		/// <summary>As the application closes: OnApplicationQuit to every running script of the scene.</summary>
		public static void Quit() { RunPhase("OnApplicationQuit"); }

		/// <summary>A template root outside the scene: never found, updated or collided; AddComponent on it sends no messages.</summary>
		public static GameObject CreatePrefab(string name) { return new GameObject(name, false); }

		internal static void Report(Exception e)
		{
			Debug.LogException(e);
			Exceptions.Add(e);
		}

		// ---- messages ----

		/// <summary>The named method on the most-derived script class or its bases (private included), or null.</summary>
		internal static MethodInfo FindMessage(Type type, string name)
		{
			MethodInfo m;
			if (s_methods.TryGetValue((type, name), out m)) return m;
			m = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.GetParameters().Length > 1 || mi.IsGenericMethodDefinition) continue;
					if (m == null || mi.GetParameters().Length < m.GetParameters().Length) m = mi;
				}
				if (m != null) break;
			}
			s_methods[(type, name)] = m;
			return m;
		}

		/// <summary>Calls the message on a script if it has it; exceptions are reported. Returns whether it was found.</summary>
		internal static bool Send(Component c, string name, object arg)
		{
			if (!(c is MonoBehaviour)) return false;
			MethodInfo m = FindMessage(c.GetType(), name);
			if (m == null) return false;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object[] args = null;
				if (ps.Length == 1)
				{
					Type pt = ps[0].ParameterType;
					object a = arg;
					if (a == null) a = pt.IsValueType ? Activator.CreateInstance(pt) : null;
					else if (!pt.IsInstanceOfType(a) && a is IConvertible && typeof(IConvertible).IsAssignableFrom(pt)) a = Convert.ChangeType(a, pt);
					args = new[] { a };
				}
				m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e) { Report(e); }
			return true;
		}

		static bool Live(Component c)
		{
			return !c.m_destroyed && c.m_gameObject.m_inScene && !c.m_gameObject.m_destroyed && c.m_gameObject.activeInHierarchy;
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				List<MonoBehaviour> todo = new List<MonoBehaviour>();
				foreach (GameObject g in s_objects.ToArray())
				{
					if (!g.m_inScene || g.m_destroyed || !g.activeInHierarchy) continue;
					foreach (Component c in g.m_components)
						if (c is MonoBehaviour mb && !mb.m_started && mb.m_enabled && mb.m_awoken && !mb.m_destroyed) todo.Add(mb);
				}
				if (todo.Count == 0) return;
				foreach (MonoBehaviour mb in todo)
				{
					if (mb.m_started || !mb.m_enabled || !Live(mb)) continue;
					mb.m_started = true;
					Send(mb, "Start", null);
				}
			}
		}

		static void RunPhase(string message)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in s_objects.ToArray())
			{
				if (!g.m_inScene || g.m_destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.m_components)
					if (c is MonoBehaviour mb && mb.m_started && mb.m_enabled && !mb.m_destroyed && FindMessage(mb.GetType(), message) != null) list.Add(mb);
			}
			foreach (MonoBehaviour mb in list)
				if (mb.m_enabled && Live(mb)) Send(mb, message, null);
		}

		// ---- scene state ----

		internal static IEnumerable<Transform> Subtree(Transform root)
		{
			yield return root;
			foreach (Transform c in root.m_children.ToArray())
				foreach (Transform t in Subtree(c)) yield return t;
		}

		/// <summary>Active scene objects in creation order.</summary>
		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject g in s_objects.ToArray())
				if (g.m_inScene && !g.m_destroyed && g.activeInHierarchy) yield return g;
		}

		internal static void SetInScene(GameObject go, bool inScene)
		{
			foreach (Transform t in Subtree(go.m_transform)) t.m_gameObject.m_inScene = inScene;
			Refresh(go);
		}

		/// <summary>Brings every component under go to its due state: Awake once when first live, OnEnable/OnDisable on change.</summary>
		internal static void Refresh(GameObject go)
		{
			foreach (Transform t in Subtree(go.m_transform))
				foreach (Component c in t.m_gameObject.m_components.ToArray()) RefreshComponent(c);
		}

		internal static void RefreshComponent(Component c)
		{
			if (c.m_destroyed) return;
			if (!c.m_awoken && Live(c))
			{
				c.m_awoken = true;
				Send(c, "Awake", null);
			}
			bool want = c.m_awoken && Live(c) && c.IsEnabledFlag;
			if (want && !c.m_enabledState)
			{
				c.m_enabledState = true;
				Send(c, "OnEnable", null);
			}
			else if (!want && c.m_enabledState)
			{
				c.m_enabledState = false;
				Send(c, "OnDisable", null);
			}
		}

		internal static Object[] FindObjects(Type type, bool firstOnly)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject g in SceneObjects())
			{
				if (type.IsInstanceOfType(g)) l.Add(g);
				else foreach (Component c in g.m_components) if (type.IsInstanceOfType(c)) l.Add(c);
				if (firstOnly && l.Count > 0) break;
			}
			return Typed<Object>(type, l);
		}

		/// <summary>An array whose element type is the asked type when possible (so `as X[]` works).</summary>
		internal static T[] Typed<T>(Type type, IList items) where T : class
		{
			Type et = typeof(T).IsAssignableFrom(type) ? type : typeof(T);
			Array a = Array.CreateInstance(et, items.Count);
			items.CopyTo(a, 0);
			return (T[])a;
		}

		internal static Type TypeByName(string name)
		{
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = asm.GetType(name) ?? asm.GetType("UnityEngine." + name);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
			}
			throw new ArgumentException("No component type named " + name);
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			if ((object)obj == null || obj.m_destroyed) return;
			if (delay > 0f) s_timedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
			else s_destroyQueue.Add(obj);
		}

		static void ProcessDestroys()
		{
			for (int i = s_timedDestroys.Count - 1; i >= 0; i--)
				if (s_timedDestroys[i].Value <= Time.time)
				{
					s_destroyQueue.Add(s_timedDestroys[i].Key);
					s_timedDestroys.RemoveAt(i);
				}
			while (s_destroyQueue.Count > 0)
			{
				Object[] batch = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
			s_objects.RemoveAll(g => g.m_destroyed);
		}

		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.m_destroyed) return;
			if (o is GameObject go)
			{
				List<Transform> tree = new List<Transform>(Subtree(go.m_transform));
				foreach (Transform t in tree)
					foreach (Component c in t.m_gameObject.m_components.ToArray())
						if (c.m_enabledState) { c.m_enabledState = false; Send(c, "OnDisable", null); }
				foreach (Transform t in tree)
					foreach (Component c in t.m_gameObject.m_components.ToArray())
						if (c.m_awoken && !c.m_destroyed) Send(c, "OnDestroy", null);
				foreach (Transform t in tree)
				{
					t.m_gameObject.m_destroyed = true;
					foreach (Component c in t.m_gameObject.m_components) c.m_destroyed = true;
				}
				if (go.m_transform.m_parent != null) go.m_transform.m_parent.m_children.Remove(go.m_transform);
			}
			else if (o is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroying a Transform is not allowed; destroy the GameObject instead."); return; }
				if (c.m_enabledState) { c.m_enabledState = false; Send(c, "OnDisable", null); }
				if (c.m_awoken) Send(c, "OnDestroy", null);
				c.m_destroyed = true;
				c.m_gameObject.m_components.Remove(c);
			}
			else o.m_destroyed = true;
		}

		// ---- instantiate ----

		/// <summary>
		/// Deep copy of the object's tree into the scene: new component instances (constructors and field initialisers
		/// run), then serialized fields copied deep; references into the copied tree re-pointed; then Awake/OnEnable.
		/// </summary>
		internal static Object Instantiate(Object original, bool hasPose, Vector3 pos, Quaternion rot)
		{
			if ((object)original == null || original.m_destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if (src == null && original is Component oc) src = oc.m_gameObject;
			if (src == null) return original.CloneAsset();

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(src, null, map, pairs);
			root.m_name = src.name + "(Clone)";
			root.m_transform.m_localPosition = hasPose ? pos : src.m_transform.position;
			root.m_transform.m_localRotation = hasPose ? rot : src.m_transform.rotation;
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map, 0);
			SetInScene(root, true);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name, false);
			dst.m_tag = src.m_tag;
			dst.layer = src.layer;
			dst.m_activeSelf = src.m_activeSelf;
			map[src] = dst;
			map[src.m_transform] = dst.m_transform;
			Transform st = src.m_transform, dt = dst.m_transform;
			dt.m_localPosition = st.m_localPosition;
			dt.m_localRotation = st.m_localRotation;
			dt.m_localScale = st.m_localScale;
			if (parent != null) { dt.m_parent = parent; parent.m_children.Add(dt); }
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_gameObject = dst;
				dst.m_components.Add(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in st.m_children) CloneTree(child.m_gameObject, dt, map, pairs);
			return dst;
		}

		static readonly Type[] s_stopTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(object) };

		/// <summary>
		/// Engine types (namespace UnityEngine) copy all their fields except [NonSerialized] ones; scripts and
		/// [Serializable] classes copy public and [SerializeField] fields of types Unity serializes.
		/// </summary>
		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && Array.IndexOf(s_stopTypes, t) < 0; t = t.BaseType)
			{
				bool engine = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.IsLiteral) continue;
					if (!engine && ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || !UnitySerializable(f.FieldType))) continue;
					f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, depth));
				}
			}
			if (src is Behaviour sb) ((Behaviour)dst).m_enabled = sb.m_enabled;
		}

		/// <summary>
		/// As Unity's serializer: Objects inside the copied tree are re-pointed, others kept; arrays, List&lt;T&gt; and
		/// [Serializable] classes are copied deep; a null string, array, list or [Serializable] class comes out empty.
		/// </summary>
		static object CloneValue(object v, Type declared, Dictionary<object, object> map, int depth)
		{
			if (v == null)
			{
				if (declared == typeof(string)) return "";
				if (declared.IsArray && declared.GetArrayRank() == 1) return Array.CreateInstance(declared.GetElementType(), 0);
				if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(declared);
				if (!PlainSerializable(declared) || depth > 7) return null;
				v = Create(declared);
			}
			if (v is Object o)
			{
				object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array a && t.GetArrayRank() == 1)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), t.GetElementType(), map, depth), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(CloneValue(e, t.GetGenericArguments()[0], map, depth));
				return nl;
			}
			if (PlainSerializable(t))
			{
				if (depth > 7) return null;
				object n = Create(t);
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return v;
		}

		static object Create(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		static bool PlainSerializable(Type t)
		{
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
				&& !(t.Namespace ?? "").StartsWith("System");
		}

		static bool UnitySerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && UnitySerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return UnitySerializable(t.GetGenericArguments()[0]);
			if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
			return PlainSerializable(t);
		}
	}
}
