// Stand-in for Unity's immediate-mode GUI and GUI elements. Nothing is drawn: GUI.Label, GUI.DrawTexture,
// GUI.Button and GUILayout.Label/Button append a record to GUI.Drawn (cleared at the start of each OnGUI pass),
// which is how the driver and tests see the screen. Buttons return false (nothing clicks them).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		/// <summary>One drawn item: its rect as passed (GUI pixels, origin top-left), its text or texture, and GUI.matrix at the time.</summary>
		public class DrawRecord
		{
			public Rect position;
			public string text;
			public Texture texture;
			public Matrix4x4 matrix;
			public override string ToString() { return (text ?? (texture != null ? "[" + texture.name + "]" : "")) + " " + position; }
		}

		/// <summary>The records of the last OnGUI pass, in draw order.</summary>
		public static List<DrawRecord> Drawn = new List<DrawRecord>();

		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static int depth;
		public static bool enabled = true;
		public static bool changed;

		internal static void BeginPass()
		{
			Drawn.Clear();
			matrix = Matrix4x4.identity;
			color = backgroundColor = contentColor = Color.white;
			depth = 0;
			enabled = true;
		}
		internal static void Reset() { BeginPass(); }

		internal static void Record(Rect position, string text, Texture texture)
		{
			Drawn.Add(new DrawRecord { position = position, text = text, texture = texture, matrix = matrix });
		}

		public static void Label(Rect position, string text) { Record(position, text, null); }
		public static void Label(Rect position, string text, GUIStyle style) { Record(position, text, null); }
		public static void Label(Rect position, Texture image) { Record(position, null, image); }
		public static void Label(Rect position, GUIContent content) { Record(position, content.text, content.image); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Record(position, content.text, content.image); }
		public static void Box(Rect position, string text) { Record(position, text, null); }
		public static void DrawTexture(Rect position, Texture image) { Record(position, null, image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Record(position, null, image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { Record(position, null, image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { Record(position, null, image); }
		public static bool Button(Rect position, string text) { Record(position, text, null); return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { Record(position, text, null); return false; }
		public static bool Button(Rect position, Texture image) { Record(position, null, image); return false; }
		public static bool Button(Rect position, GUIContent content) { Record(position, content.text, content.image); return false; }
	}

	public class GUILayoutOption { }

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Record(new Rect(), text, null); }
		public static void Label(Texture image, params GUILayoutOption[] options) { GUI.Record(new Rect(), null, image); }
		public static bool Button(string text, params GUILayoutOption[] options) { GUI.Record(new Rect(), text, null); return false; }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
	}

	public static class GUIUtility
	{
		/// <summary>GUI.matrix = T(pivot) * R(angle about Z) * T(-pivot) * GUI.matrix, as Unity.</summary>
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector3 p = pivotPoint;
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			Vector3 p = pivotPoint;
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.identity, new Vector3(scale.x, scale.y, 1f)) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
		public static Vector2 ScreenToGUIPoint(Vector2 p) { return p; }
		public static Vector2 GUIToScreenPoint(Vector2 p) { return p; }
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public static GUIContent none { get { return new GUIContent(); } }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public bool wordWrap;
		public bool richText = true;
		public RectOffset padding = new RectOffset(), margin = new RectOffset(), border = new RectOffset();
		public float fixedWidth, fixedHeight;
		public string name = "";

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			normal = other.normal; hover = other.hover; active = other.active; font = other.font; fontSize = other.fontSize;
			fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap; richText = other.richText;
			padding = other.padding; margin = other.margin; border = other.border; name = other.name;
		}
		public static GUIStyle none { get { return new GUIStyle(); } }

		int PixelSize { get { return fontSize > 0 ? fontSize : font != null ? font.fontSize : 13; } }

		/// <summary>An estimate: 0.55 of the font size per character of the longest line, 1.2 per line.</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			string text = content != null && content.text != null ? content.text : "";
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string l in lines) if (l.Length > longest) longest = l.Length;
			float w = longest * PixelSize * 0.55f + padding.horizontal, h = lines.Length * PixelSize * 1.2f + padding.vertical;
			if (content != null && content.image != null) { w += content.image.width; h = Mathf.Max(h, content.image.height); }
			return new Vector2(w, h);
		}
		public float CalcHeight(GUIContent content, float width)
		{
			Vector2 s = CalcSize(content);
			int rows = wordWrap && width > 0f ? Mathf.Max(1, Mathf.CeilToInt(s.x / width)) : 1;
			return s.y * rows;
		}
	}

	/// <summary>Legacy screen-space element (GUIText / GUITexture): holds values, not drawn.</summary>
	public class GUIElement : Behaviour
	{
		public bool HitTest(Vector3 screenPosition) { return GetScreenRect().Contains(screenPosition); }
		public virtual Rect GetScreenRect() { return new Rect(); }
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public Font font;
		public Material material;
		public int fontSize;
		public FontStyle fontStyle;
		public Color color = Color.white;
		public TextAlignment alignment = TextAlignment.Left;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public Vector2 pixelOffset;
		public float lineSpacing = 1f;
		public float tabSize = 4f;
		public bool richText = true;
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		public RectOffset border = new RectOffset();
		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
		}
	}
}
