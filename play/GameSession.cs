using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// One run of the game as a player sees it: the scene built by SceneBuilder, frames at a fixed
/// step with Random seeded the same way each time, and the player's touches fed through Input
/// (tap a visible button, swipe, wait). Used by play's Program and by the tests.
/// </summary>
public class GameSession
{
	public const float FrameTime = 1.0f / 30.0f;
	public const int Seed = 1234;
	public const int Width = 960;
	public const int Height = 640;

	/// <summary>
	/// Why the last Tap did nothing, or null.
	/// </summary>
	public string LastMessage;

	int m_exceptionsSeen;
	int m_reviewsSeen;

	static Dictionary<FieldInfo, object> s_statics;

	/// <summary>
	/// Starts the game as a fresh process would, on a screen of the given size, and runs it until
	/// the menu is up. Returns false if the menu did not come up within 10 seconds.
	/// </summary>
	public bool Start(int width = Width, int height = Height)
	{
		ResetGameStatics();
		Engine.Reset();
		Random.InitState(Seed);
		Screen.SetResolution(width, height, true);
		SceneBuilder.Build();
		m_exceptionsSeen = 0;
		m_reviewsSeen = 0;

		for (int i = 0; i < 10 / FrameTime; i++)
		{
			Frame();
			LevelControllerScript level = Level;
			if (level != null && level.GetCurrentState() == LevelControllerScript.State.Frontend && FindVisibleButton("Play") != null)
			{
				Settle(3.0f);
				return true;
			}
		}
		return false;
	}

	public void Frame()
	{
		Engine.RunFrame(FrameTime);
	}

	public void Wait(float seconds)
	{
		int frames = Mathf.RoundToInt(seconds / FrameTime);
		for (int i = 0; i < frames; i++)
		{
			Frame();
		}
	}

	/// <summary>
	/// Runs frames until no screen or popup is sliding and no wipe is up (at most maxSeconds).
	/// </summary>
	public void Settle(float maxSeconds)
	{
		int quietFrames = 0;
		for (int i = 0; i < maxSeconds / FrameTime && quietFrames < 2; i++)
		{
			Frame();
			quietFrames = IsQuiet() ? quietFrames + 1 : 0;
		}
	}

	bool IsQuiet()
	{
		if (Object.FindObjectOfType(typeof(WhiteOutScreenScript)) != null)
		{
			return false;
		}
		foreach (BackgroundObjectScript bos in Object.FindObjectsOfType(typeof(BackgroundObjectScript)))
		{
			BackgroundObjectScript.State s = bos.GetCurrentState();
			if (s == BackgroundObjectScript.State.MovingOn || s == BackgroundObjectScript.State.MovingOff)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Touches down and up on the centre of the visible button of that name, once it has stopped
	/// moving and can be pressed (waiting at most 3 seconds for that). Returns false, with
	/// LastMessage saying why, when no visible button has that name; nothing is run then.
	/// </summary>
	public bool Tap(string name)
	{
		LastMessage = null;
		ObjectButtonScript button = FindVisibleButton(name);
		if (button == null)
		{
			LastMessage = "no visible button named '" + name + "'";
			return false;
		}

		Rect last = ButtonRect(button);
		for (int i = 0; i < 3.0f / FrameTime; i++)
		{
			NotificationManager notes = Object.FindObjectOfType(typeof(NotificationManager)) as NotificationManager;
			bool waiting = notes != null && notes.IsShowingWaitingProgress();
			if (button.m_active > 0 && !waiting && i > 0 && ButtonRect(button) == last)
			{
				break;
			}
			last = ButtonRect(button);
			Frame();
			if (button == null || !IsVisible(button))
			{
				LastMessage = "button '" + name + "' went away before it could be pressed";
				return false;
			}
		}

		Vector2 centre = ButtonRect(button).center;
		Input.SetMousePosition(new Vector3(centre.x, Screen.height - centre.y, 0.0f));
		Input.SetMouseButton(0, true);
		Frame();
		Frame();
		Input.SetMouseButton(0, false);
		Frame();
		return true;
	}

	/// <summary>
	/// Drags from (x0, y0) to (x1, y1), screen pixels from the bottom left, over the given time,
	/// then lifts. bend bows the path sideways by that many pixels at its middle (a curved swipe;
	/// positive bows to the left of the direction of the drag).
	/// </summary>
	public void Swipe(float x0, float y0, float x1, float y1, float seconds = 0.3f, float bend = 0.0f)
	{
		int steps = Mathf.Max(2, Mathf.RoundToInt(seconds / FrameTime));
		Vector2 from = new Vector2(x0, y0);
		Vector2 to = new Vector2(x1, y1);
		Vector2 dir = (to - from).normalized;
		Vector2 left = new Vector2(-dir.y, dir.x);

		Input.SetMousePosition(new Vector3(x0, y0, 0.0f));
		Input.SetMouseButton(0, true);
		Frame();
		for (int i = 1; i <= steps; i++)
		{
			float t = (float)i / steps;
			Vector2 p = Vector2.Lerp(from, to, t) + left * (bend * Mathf.Sin(Mathf.PI * t));
			Input.SetMousePosition(new Vector3(p.x, p.y, 0.0f));
			Frame();
		}
		Input.SetMouseButton(0, false);
		Frame();
	}

	/// <summary>
	/// Engine.Exceptions thrown since the last call.
	/// </summary>
	public List<string> NewExceptions()
	{
		List<string> list = new List<string>();
		for (; m_exceptionsSeen < Engine.Exceptions.Count; m_exceptionsSeen++)
		{
			System.Exception e = Engine.Exceptions[m_exceptionsSeen];
			list.Add(e.GetType().Name + ": " + e.Message + " " + FirstFrame(e));
		}
		return list;
	}

	/// <summary>
	/// Rating prompts asked of the rating stand-in since the last call.
	/// </summary>
	public List<string> NewRatingPrompts()
	{
		List<string> list = new List<string>();
		for (; m_reviewsSeen < EtceteraAndroid.ReviewRequests.Count; m_reviewsSeen++)
		{
			list.Add(EtceteraAndroid.ReviewRequests[m_reviewsSeen].title);
		}
		return list;
	}

	/// <summary>
	/// Closes the game as the application would (the engine sends OnApplicationQuit to the scripts);
	/// returns the analytics calls that this led to.
	/// </summary>
	public List<string> Quit()
	{
		int first = FlurryAndroid.Calls.Count;
		Engine.Quit();
		return AnalyticsCallsFrom(first);
	}

	/// <summary>
	/// The analytics calls recorded from index first on, as Show prints them.
	/// </summary>
	static List<string> AnalyticsCallsFrom(int first)
	{
		List<string> list = new List<string>();
		for (int i = first; i < FlurryAndroid.Calls.Count; i++)
		{
			list.Add(FlurryAndroid.Calls[i].ToString());
		}
		return list;
	}

	static string FirstFrame(System.Exception e)
	{
		string trace = e.StackTrace ?? "";
		int end = trace.IndexOf('\n');
		return (end < 0 ? trace : trace.Substring(0, end)).Trim();
	}

	// ---- what the player sees ----

	public LevelControllerScript Level
	{
		get { return LevelControllerScript.GetInstance(); }
	}

	/// <summary>
	/// The visible button of that name, or null.
	/// </summary>
	public ObjectButtonScript FindVisibleButton(string name)
	{
		foreach (ObjectButtonScript b in Object.FindObjectsOfType(typeof(ObjectButtonScript)))
		{
			if (b.m_buttonName == name && IsVisible(b))
			{
				return b;
			}
		}
		return null;
	}

	/// <summary>
	/// The names of the buttons drawn in the last frame with their centre on screen, in reading
	/// order (top to bottom, left to right); one drawn with its inactive texture is marked "(off)".
	/// </summary>
	public List<string> VisibleButtons()
	{
		List<KeyValuePair<Rect, string>> found = new List<KeyValuePair<Rect, string>>();
		foreach (ObjectButtonScript b in Object.FindObjectsOfType(typeof(ObjectButtonScript)))
		{
			if (IsVisible(b))
			{
				UIElementScript ui = b.GetComponent<UIElementScript>();
				bool off = b.inActiveTexture != null && b.inActiveTexture != b.activeTexture && ui.m_texture == b.inActiveTexture;
				found.Add(new KeyValuePair<Rect, string>(ButtonRect(b), b.m_buttonName + (off ? "(off)" : "")));
			}
		}
		return InReadingOrder(found);
	}

	/// <summary>
	/// The texts drawn in the last frame with their centre on screen, in reading order, each once.
	/// </summary>
	public List<string> VisibleTexts()
	{
		List<KeyValuePair<Rect, string>> found = new List<KeyValuePair<Rect, string>>();
		foreach (GUI.DrawRecord d in GUI.Drawn)
		{
			if (!string.IsNullOrEmpty(d.text) && OnScreen(d.position.center))
			{
				found.Add(new KeyValuePair<Rect, string>(d.position, d.text));
			}
		}
		List<string> texts = new List<string>();
		foreach (string t in InReadingOrder(found))
		{
			if (!texts.Contains(t))
			{
				texts.Add(t);
			}
		}
		return texts;
	}

	static List<string> InReadingOrder(List<KeyValuePair<Rect, string>> items)
	{
		items.Sort((a, b) =>
		{
			int row = Mathf.RoundToInt(a.Key.center.y / 20.0f).CompareTo(Mathf.RoundToInt(b.Key.center.y / 20.0f));
			return (row != 0) ? row : a.Key.center.x.CompareTo(b.Key.center.x);
		});
		List<string> list = new List<string>();
		foreach (KeyValuePair<Rect, string> item in items)
		{
			list.Add(item.Value);
		}
		return list;
	}

	/// <summary>
	/// The active missions as "[difficulty] text", with "(done)" once complete.
	/// </summary>
	public List<string> ActiveMissions()
	{
		List<string> list = new List<string>();
		MissionManagerScript mm = MissionManagerScript.GetInstance();
		if (mm == null)
		{
			return list;
		}
		ArrayList active = (ArrayList)Field(mm, "m_activeMissions");
		foreach (object lam in active)
		{
			MissionScript mission = (MissionScript)Field(lam, "m_mission");
			int level = (int)Field(lam, "m_levelNum");
			bool done = (bool)Field(lam, "m_isComplete");
			list.Add("[" + mission.m_diffcult + "] " + mission.GetDescription(level) + (done ? " (done)" : ""));
		}
		return list;
	}

	/// <summary>
	/// The game's state, score, stones, coins, rank, XP and wave as name/value pairs.
	/// </summary>
	public Dictionary<string, string> Values()
	{
		Dictionary<string, string> v = new Dictionary<string, string>();
		LevelControllerScript level = Level;
		if (level == null)
		{
			return v;
		}
		int xp = StatsManager.GetInstance().GetStatValue(StatId.TotalScore);
		RankManagerScript ranks = RankManagerScript.Get();
		v["state"] = level.GetCurrentState().ToString();
		v["score"] = level.GetScore().ToString();
		v["stones"] = level.GetNumStonesLeft().ToString();
		v["coins"] = GameDataScript.GetInstance().GetNumCoinsString();
		v["rank"] = (ranks != null) ? ranks.GetCurrentRank(xp).m_name : "";
		v["xp"] = xp.ToString();
		v["best"] = StatsManager.GetInstance().GetStatValue(StatId.HighestScoreInASingleGame).ToString();
		WaveScript wave = (level.m_waveManager != null) ? level.m_waveManager.GetCurrentWave() : null;
		v["wave"] = (wave != null) ? wave.m_name : "";
		v["music"] = GameDataScript.GetInstance().GetMusicVolumePercentage() + "%";
		return v;
	}

	/// <summary>
	/// The stone waiting to be thrown, or null.
	/// </summary>
	public GameObject WaitingStone()
	{
		return (Level != null) ? Level.GetCurrentSessionData().m_inactiveStone : null;
	}

	/// <summary>
	/// Where the stone waiting to be thrown is on screen (pixels from the bottom left), or null.
	/// </summary>
	public Vector3? StoneOnScreen()
	{
		GameObject stone = WaitingStone();
		if (stone == null)
		{
			return null;
		}
		return Camera.main.WorldToScreenPoint(stone.transform.position);
	}

	/// <summary>
	/// Everything Show prints: values, the stone, missions, texts, buttons and the boats and
	/// obstacles on the water with their lane, position and place on screen.
	/// </summary>
	public string Show()
	{
		StringBuilder sb = new StringBuilder();
		Dictionary<string, string> v = Values();
		foreach (KeyValuePair<string, string> kv in v)
		{
			sb.Append(kv.Key).Append(": ").Append(kv.Value).Append("  ");
		}
		sb.AppendLine();
		Vector3? stone = StoneOnScreen();
		if (stone.HasValue)
		{
			sb.AppendLine("stone to throw at: " + Mathf.RoundToInt(stone.Value.x) + " " + Mathf.RoundToInt(stone.Value.y));
		}
		foreach (string m in ActiveMissions())
		{
			sb.AppendLine("mission: " + m);
		}
		sb.AppendLine("scenery: " + Scenery());
		sb.AppendLine("texts: " + string.Join(" | ", VisibleTexts()));
		sb.AppendLine("buttons: " + string.Join(" ", VisibleButtons()));
		int calls = FlurryAndroid.Calls.Count;
		sb.AppendLine("analytics (last of " + calls + "): " + string.Join(" ", AnalyticsCallsFrom(Mathf.Max(0, calls - 4))));
		foreach (BannerBoatScript banner in Object.FindObjectsOfType(typeof(BannerBoatScript)))
		{
			string label = (banner.m_nameText != null) ? banner.m_nameText.text + " / " + banner.m_extraText.text : "";
			sb.AppendLine("banner boat '" + label + "' at " + Vec(banner.transform.position));
		}
		foreach (IncidentalBaseScript incidental in Object.FindObjectsOfType(typeof(IncidentalBaseScript)))
		{
			sb.AppendLine(incidental.m_type + " at " + Vec(incidental.transform.position));
		}
		GameObject waiting = WaitingStone();
		foreach (GameObjectScript gos in Object.FindObjectsOfType(typeof(GameObjectScript)))
		{
			if (gos is NutScript && gos.gameObject != waiting && !gos.rigidbody.IsSleeping())
			{
				sb.AppendLine("stone in flight at " + Vec(gos.transform.position) + " velocity " + Vec(gos.rigidbody.velocity));
			}
			if (gos is NutScript)
			{
				continue;
			}
			BoatScript boat = gos as BoatScript;
			Vector3 s = Camera.main.WorldToScreenPoint(gos.transform.position);
			sb.Append(boat != null ? "boat " : "obstacle ").Append(gos.name);
			if (boat != null && boat.m_colourName != "")
			{
				sb.Append(" (").Append(boat.m_colourName).Append(")");
			}
			sb.Append(" lane ").Append(gos.m_layerNumber).Append(" at ").Append(Vec(gos.transform.position));
			sb.Append(" screen ").Append(Mathf.RoundToInt(s.x)).Append(" ").Append(Mathf.RoundToInt(s.y)).AppendLine();
		}
		return sb.ToString().TrimEnd();
	}

	/// <summary>
	/// The atmosphere, its music (and volume), and the scenery objects up, with the water pieces
	/// the water option leaves.
	/// </summary>
	public string Scenery()
	{
		AtmosphereControllerScript atmosphere = Object.FindObjectOfType(typeof(AtmosphereControllerScript)) as AtmosphereControllerScript;
		if (atmosphere == null)
		{
			return "";
		}
		StringBuilder sb = new StringBuilder(atmosphere.GetCurrentAtmosphere().m_atmosphereType.ToString());
		foreach (AudioSource source in atmosphere.GetComponents<AudioSource>())
		{
			if (source.isPlaying && source.clip != null)
			{
				sb.Append(", music ").Append(source.clip.name).Append(" at ").Append(Mathf.RoundToInt(source.volume * 100)).Append("%");
			}
		}
		if (Object.FindObjectOfType(typeof(WhiteOutScreenScript)) != null)
		{
			sb.Append(", screen wipe up");
		}
		foreach (BackgroundObjectScript bos in Object.FindObjectsOfType(typeof(BackgroundObjectScript)))
		{
			if (bos.name.Contains("Background") && bos.transform.parent == null)
			{
				sb.Append(", ").Append(bos.name).Append(" (");
				for (int i = 0; i < bos.transform.childCount; i++)
				{
					sb.Append(i > 0 ? " " : "").Append(bos.transform.GetChild(i).name);
				}
				sb.Append(")");
			}
		}
		return sb.ToString();
	}

	static string Vec(Vector3 p)
	{
		return "(" + p.x.ToString("0.0") + ", " + p.y.ToString("0.0") + ", " + p.z.ToString("0.0") + ")";
	}

	// ---- helpers ----

	bool IsVisible(ObjectButtonScript b)
	{
		if (b == null || !b.gameObject.active)
		{
			return false;
		}
		UIElementScript ui = b.GetComponent<UIElementScript>();
		return ui != null && DrawIndex(ui) >= 0 && OnScreen(ButtonRect(b).center);
	}

	/// <summary>
	/// The index of the element's first record in the last GUI pass (its texture at its rectangle
	/// or its text at its text rectangle), or -1 when it was not drawn.
	/// </summary>
	static int DrawIndex(UIElementScript ui)
	{
		Rect rect = (Rect)Field(ui, "m_rect");
		Rect textRect = (Rect)Field(ui, "m_textRect");
		for (int i = 0; i < GUI.Drawn.Count; i++)
		{
			Rect p = GUI.Drawn[i].position;
			if (p == rect || (p == textRect && GUI.Drawn[i].text == ui.m_text))
			{
				return i;
			}
		}
		return -1;
	}

	static Rect ButtonRect(ObjectButtonScript b)
	{
		return (Rect)Field(b.GetComponent<UIElementScript>(), "m_rect");
	}

	static bool OnScreen(Vector2 p)
	{
		return p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
	}

	static object Field(object o, string name)
	{
		return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
	}

	/// <summary>
	/// Puts the game's static fields back to their values at first start, as a new process would
	/// have them (singleton caches, the pause time scale, the upgrade choice).
	/// </summary>
	static void ResetGameStatics()
	{
		bool first = s_statics == null;
		if (first)
		{
			s_statics = new Dictionary<FieldInfo, object>();
		}
		foreach (System.Type t in typeof(LevelControllerScript).Assembly.GetTypes())
		{
			if (t.ContainsGenericParameters || t.Name.Contains("<"))
			{
				continue;
			}
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsLiteral || f.IsInitOnly || f.Name.Contains("<"))
				{
					continue;
				}
				if (first)
				{
					s_statics[f] = f.GetValue(null);
				}
				else
				{
					f.SetValue(null, s_statics[f]);
				}
			}
		}
		LevelControllerScript.mUpgrades = new LevelControllerScript.Upgrades();
	}
}
