// Stand-ins for Unity's rendering, audio, animation, particle and light types. Nothing is drawn, played or
// animated: these hold the values the scripts set and read.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		internal static Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		/// <summary>A named placeholder (the same one for the same name).</summary>
		public static Shader Find(string name)
		{
			Shader s;
			// Any name gives a shader here, made and cached on first use. Unity's Shader.Find
			// returns null for a shader it cannot find.
			if (!s_shaders.TryGetValue(name, out s) || s == null) s_shaders[name] = s = new Shader { m_name = name };
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, object> m_props = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; m_name = shader != null ? shader.name : ""; }
		public Material(Material source) { shader = source.shader; m_props = new Dictionary<string, object>(source.m_props); m_name = source.name; }
		internal override Object CloneAsset() { return new Material(this); }

		T Get<T>(string name, T def) { object v; return m_props.TryGetValue(name, out v) && v is T t ? t : def; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		/// <summary>True for "_Color" and "_MainTex" and for anything set.</summary>
		public bool HasProperty(string name) { return name == "_Color" || name == "_MainTex" || m_props.ContainsKey(name); }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetColor(string name, Color c) { m_props[name] = c; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetFloat(string name, float f) { m_props[name] = f; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTexture(string name, Texture t) { m_props[name] = t; }
		public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_offset", Vector2.zero); }
		public void SetTextureOffset(string name, Vector2 v) { m_props[name + "_ST_offset"] = v; }
		/// <summary>
		/// Always returns true and sets nothing up. Unity activates the pass for the drawing that
		/// follows and can return false when the pass cannot be used.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	/// <summary>Immediate-mode drawing: does nothing.</summary>
	public static class GL
	{
		public const int QUADS = 7;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void TexCoord(Vector3 v) { }
		public static void Vertex3(float x, float y, float z) { }
	}

	public class Texture : Object
	{
		public int width, height;
		public Texture() { }
		public Texture(string name, int width, int height) { m_name = name; this.width = width; this.height = height; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(string name, int width, int height) : base(name, width, height) { }
	}

	public class Font : Object
	{
		public Material material;
		/// <summary>Pixel size of the placeholder font (used by GUIStyle.CalcSize when the style sets none).</summary>
		public int fontSize = 16;
		public Font() { }
		public Font(string name, int fontSize = 16) { m_name = name; this.fontSize = fontSize; }
	}

	public class Mesh : Object
	{
		public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[NonSerialized] bool m_instanced;
		/// <summary>The first read gives this filter its own copy of sharedMesh.</summary>
		public Mesh mesh
		{
			get
			{
				if (!m_instanced && sharedMesh != null) { sharedMesh = (Mesh)sharedMesh.CloneAsset(); sharedMesh.m_name += " Instance"; }
				m_instanced = true;
				return sharedMesh;
			}
			set { sharedMesh = value; m_instanced = true; }
		}
	}

	public class Renderer : Component
	{
		internal bool m_enabled = true;
		public Material[] sharedMaterials = new Material[0];
		[NonSerialized] bool m_instanced;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; m_instanced = false; }
		}

		/// <summary>
		/// The first read replaces the shared materials by per-renderer copies (a renderer with none gets a default
		/// material); setting uses the given material as this renderer's own.
		/// </summary>
		public Material material
		{
			get { return materials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterial = value; m_instanced = true; }
		}
		public Material[] materials
		{
			get
			{
				if (!m_instanced)
				{
					if (sharedMaterials.Length == 0) sharedMaterials = new[] { new Material((Shader)null) { m_name = "Default-Material" } };
					Material[] copies = new Material[sharedMaterials.Length];
					for (int i = 0; i < copies.Length; i++)
						if (sharedMaterials[i] != null) { copies[i] = new Material(sharedMaterials[i]); copies[i].m_name = sharedMaterials[i].name + " (Instance)"; }
					sharedMaterials = copies;
					m_instanced = true;
				}
				return (Material[])sharedMaterials.Clone();
			}
			set { sharedMaterials = (Material[])value.Clone(); m_instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public Color color = Color.white;
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
	}

	public class AudioClip : Object
	{
		/// <summary>Seconds; 0 = a clip that plays until stopped.</summary>
		public float length;
		public AudioClip() { }
		public AudioClip(string name, float length = 0f) { m_name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		/// <summary>Clips given to PlayOneShot, in order.</summary>
		[NonSerialized] public List<AudioClip> oneShots = new List<AudioClip>();
		[NonSerialized] bool m_playing;
		[NonSerialized] float m_playStart;

		/// <summary>True after Play until Stop, or until the clip's length has passed (looping or 0-length clips play on).</summary>
		public bool isPlaying
		{
			get
			{
				if (m_playing && !loop && clip != null && clip.length > 0f && Time.unscaledTime - m_playStart >= clip.length) m_playing = false;
				return m_playing;
			}
		}

		public void Play() { m_playing = true; m_playStart = Time.unscaledTime; }
		public void Stop() { m_playing = false; }
		public void PlayOneShot(AudioClip c) { oneShots.Add(c); }
		/// <summary>
		/// The volumeScale argument is ignored, and the clip is only appended to oneShots. Unity
		/// scales the one-shot's volume by this value.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) { oneShots.Add(c); }
	}

	public class AnimationClip : Object
	{
		public AnimationClip() { }
		public AnimationClip(string name) { m_name = name; }
	}

	[Serializable]
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public bool enabled;
	}

	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers, BasedOnClipBounds, BasedOnUserBounds }

	/// <summary>Holds clips and which one is playing; nothing is animated.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public AnimationCullingType cullingType = AnimationCullingType.AlwaysAnimate;
		List<AnimationState> m_states = new List<AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in m_states) if (s.name == name) return s;
				return null;
			}
		}
		public void AddClip(AnimationClip c, string name)
		{
			AnimationState s = this[name];
			if (s == null) m_states.Add(s = new AnimationState { name = name });
			s.clip = c;
		}

		public bool isPlaying { get { foreach (AnimationState s in m_states) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null && clip != null && clip.name == name) { AddClip(clip, name); s = this[name]; }
			if (s == null) return false;
			foreach (AnimationState o in m_states) o.enabled = false;
			s.enabled = true;
			return true;
		}
		public void Stop() { foreach (AnimationState s in m_states) s.enabled = false; }
		public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }
	}

	/// <summary>Holds its settings and a playing flag; no particles.</summary>
	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public float startLifetime = 5f;
		public float gravityModifier;
		[NonSerialized] bool m_playing;
		public bool isPlaying { get { return m_playing; } }
		public void Play() { m_playing = true; }
		public void Stop() { m_playing = false; }
	}

	/// <summary>Legacy particle emitter: holds its settings; no particles.</summary>
	public class ParticleEmitter : Component
	{
		internal bool m_enabled = true;
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool emit = true;
		public Vector3 worldVelocity;
	}
}
