// Stand-in for Unity's Time, Input, Screen, Application, Handheld, SystemInfo, Debug and KeyCode, with the
// setters that play/ and the tests use to feed the game its touches, tilt and screen (Input.Set*, Screen.SetResolution).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>Scaled game time: advances by Time.deltaTime each frame.</summary>
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// Advances only by the step the driver passes to Advance, not by wall-clock time as in
		/// Unity.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
			frameCount++;
		}

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	/// <summary>Fed by the driver (Set* calls); Down/Up edges hold for the one frame after the held state changed.</summary>
	public static class Input
	{
		static Vector3 s_mouse;
		static Vector3 s_acceleration = new Vector3(0, 0, -1);
		static bool[] s_held = new bool[3], s_prevHeld = new bool[3], s_down = new bool[3], s_up = new bool[3];
		static HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_prevKeys = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>();

		public static void SetMousePosition(Vector3 screenPixels) { s_mouse = screenPixels; }
		public static void SetMouseButton(int button, bool held) { s_held[button] = held; }
		public static void SetAcceleration(Vector3 a) { s_acceleration = a; }
		public static void SetKey(KeyCode key, bool held) { if (held) s_keys.Add(key); else s_keys.Remove(key); }

		internal static void BeginFrame()
		{
			for (int i = 0; i < 3; i++)
			{
				s_down[i] = s_held[i] && !s_prevHeld[i];
				s_up[i] = !s_held[i] && s_prevHeld[i];
				s_prevHeld[i] = s_held[i];
			}
			s_keysDown.Clear();
			foreach (KeyCode k in s_keys) if (!s_prevKeys.Contains(k)) s_keysDown.Add(k);
			s_prevKeys = new HashSet<KeyCode>(s_keys);
		}

		internal static void Reset()
		{
			s_mouse = Vector3.zero;
			s_acceleration = new Vector3(0, 0, -1);
			for (int i = 0; i < 3; i++) s_held[i] = s_prevHeld[i] = s_down[i] = s_up[i] = false;
			s_keys.Clear(); s_prevKeys.Clear(); s_keysDown.Clear();
		}

		/// <summary>Pixels, origin bottom-left.</summary>
		public static Vector3 mousePosition { get { return s_mouse; } }
		public static Vector3 acceleration { get { return s_acceleration; } }
		public static bool GetMouseButton(int button) { return s_prevHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return s_down[button]; }
		public static bool GetMouseButtonUp(int button) { return s_up[button]; }
		public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 960;
		public static int height { get; private set; } = 640;

		/// <summary>
		/// The fullscreen flag is ignored and the new size shows at once, whereas Unity applies a
		/// resolution change only after the current frame ends.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
		}
		/// <summary>Only the current resolution.</summary>
		public static Resolution[] resolutions { get { return new[] { new Resolution { width = width, height = height, refreshRate = 60 } }; } }

		internal static void Reset() { SetResolution(960, 640, true); }
	}

	public static class Application
	{
		/// <summary>The last LoadLevel(int) request (one scene here: nothing is reloaded).</summary>
		public static int loadedLevel { get; private set; }
		/// <summary>The last LoadLevel(string) request, else null.</summary>
		public static string loadedLevelName { get; private set; }
		/// <summary>
		/// Always one here, unlike Unity, which counts the scenes in the build.
		/// </summary>
		public static int levelCount { get { return 1; } }
		/// <summary>URLs given to OpenURL, in order.</summary>
		public static List<string> OpenedURLs = new List<string>();

		public static void LoadLevel(int index) { loadedLevel = index; }
		public static void LoadLevel(string name) { loadedLevelName = name; }
		public static void OpenURL(string url) { OpenedURLs.Add(url); }

		internal static void Reset() { loadedLevel = 0; loadedLevelName = null; OpenedURLs.Clear(); }
	}

	public static class Handheld
	{
		/// <summary>How many times Vibrate was called.</summary>
		public static int vibrateCount;
		public static void Vibrate() { vibrateCount++; }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Fixed strings here, unlike Unity, which reports the real device.
		/// </summary>
		public static string deviceModel { get { return "Stand-in Device"; } }
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
		public static string processorType { get { return "stand-in CPU"; } }
		public static string graphicsDeviceName { get { return "stand-in GPU"; } }
	}

	/// <summary>Nothing is printed: lines are kept in Messages (last 500), prefixed "Log: ", "Warning: ", "Error: " or "Exception: ".</summary>
	public static class Debug
	{
		public static List<string> Messages = new List<string>();

		static void Add(string line)
		{
			Messages.Add(line);
			if (Messages.Count > 500) Messages.RemoveRange(0, Messages.Count - 500);
		}
		public static void Log(object message) { Add("Log: " + message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Add("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Add("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Add("Exception: " + e); }
		public static void LogException(Exception e, Object context) { LogException(e); }
		/// <summary>
		/// Both overloads do nothing here, whereas Unity draws the line in the editor views.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32
	}
}
