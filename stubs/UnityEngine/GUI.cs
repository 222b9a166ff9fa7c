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
		public static int depth;

		internal static void BeginPass()
		{
			Drawn.Clear();
			matrix = Matrix4x4.identity;
			color = Color.white;
			depth = 0;
		}
		internal static void Reset() { BeginPass(); }

		internal static void Record(Rect position, string text, Texture texture)
		{
			Drawn.Add(new DrawRecord { position = position, text = text, texture = texture, matrix = matrix });
		}

		public static void Label(Rect position, string text) { Record(position, text, null); }
		public static void Label(Rect position, string text, GUIStyle style) { Record(position, text, null); }
		public static void DrawTexture(Rect position, Texture image) { Record(position, null, image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Record(position, null, image); }
		public static bool Button(Rect position, string text) { Record(position, text, null); return false; }
	}

	public class GUILayoutOption { }

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Record(new Rect(), text, null); }
		public static bool Button(string text, params GUILayoutOption[] options) { GUI.Record(new Rect(), text, null); return false; }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
	}

	public static class GUIUtility
	{
		/// <summary>GUI.matrix = T(pivot) * R(angle about Z) * T(-pivot) * GUI.matrix, as Unity.</summary>
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector3 p = pivotPoint;
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}

	public class GUIContent
	{
		public string text = "";
		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public Font font;
		public int fontSize;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public bool wordWrap;

		int PixelSize { get { return fontSize > 0 ? fontSize : font != null ? font.fontSize : 13; } }

		/// <summary>An estimate: 0.55 of the font size per character of the longest line, 1.2 per line.</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			string text = content.text ?? "";
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string l in lines) if (l.Length > longest) longest = l.Length;
			float w = longest * PixelSize * 0.55f, h = lines.Length * PixelSize * 1.2f;
			return new Vector2(w, h);
		}
	}

	/// <summary>Legacy screen-space element (GUIText / GUITexture): holds values, not drawn.</summary>
	public class GUIElement : Behaviour { }

	public class GUIText : GUIElement
	{
		public string text = "";
		public Font font;
		public Material material;
		public int fontSize;
		public Color color = Color.white;
		public TextAlignment alignment = TextAlignment.Left;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public Vector2 pixelOffset;
		public float lineSpacing = 1f;
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}
}
