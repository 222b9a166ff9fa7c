// Stand-in for Unity's Camera: a perspective projection with real maths. Screen points are pixels
// from the bottom-left; z is the depth along the camera's forward. No rendering.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>Vertical field of view in degrees.</summary>
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		/// <summary>Viewport rectangle in normalised screen coordinates.</summary>
		public Rect rect = new Rect(0, 0, 1, 1);
		internal float m_aspect = -1f;

		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }
		public float far { get { return farClipPlane; } set { farClipPlane = value; } }
		/// <summary>Screen.width / Screen.height (of the viewport) unless set.</summary>
		public float aspect { get { return m_aspect > 0f ? m_aspect : (float)pixelWidth / pixelHeight; } set { m_aspect = value; } }
		public int pixelWidth { get { return Mathf.RoundToInt(Screen.width * rect.width); } }
		public int pixelHeight { get { return Mathf.RoundToInt(Screen.height * rect.height); } }
		public Rect pixelRect { get { return new Rect(Screen.width * rect.x, Screen.height * rect.y, pixelWidth, pixelHeight); } }

		/// <summary>The enabled camera tagged "MainCamera" on an active scene object.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Engine.SceneObjects())
					if (g.m_tag == "MainCamera")
						foreach (Component c in g.m_components)
							if (c is Camera cam && cam.m_enabled) return cam;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }
		// Half height of the view at depth 1.
		float HalfHeight { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		Vector3 ToCamera(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		Vector3 FromCamera(Vector3 local) { return transform.position + transform.rotation * local; }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = ToCamera(p);
			float h = HalfHeight, w = h * aspect;
			float d = l.z == 0f ? 1f : l.z;
			return new Vector3((l.x / (d * w) + 1f) * 0.5f, (l.y / (d * h) + 1f) * 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight, w = h * aspect;
			return FromCamera(new Vector3((v.x * 2f - 1f) * w * v.z, (v.y * 2f - 1f) * h * v.z, v.z));
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }

		/// <summary>Pixels from the bottom-left; z = depth along the camera's forward.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		/// <summary>s.z is the depth along the camera's forward.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }

		/// <summary>From the near plane through the pixel.</summary>
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
	}
}
