using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds, in code, the one scene the game's scripts expect, as the engine would load it: every
/// scene object is first made as a template (its fields set, as the Inspector would) and then
/// instantiated, so each script's Awake sees its Inspector values. Prefabs the scripts instantiate
/// are made with Engine.CreatePrefab. Art is left out: textures, materials and audio clips are
/// blank placeholders, and the screens are UIElementScript rectangles placed in screen fractions.
///
/// The lake: the water is the plane y = 0, seen from the main camera above and behind the throw
/// spot. Lane k (1..11) runs along x at z = (k - 1) * LaneSpacing between the waypoints on each
/// side; the stone waits at ThrowSpot, near the bottom middle of the screen.
/// </summary>
public static partial class SceneBuilder
{
	public const float LaneSpacing = 0.6f;
	public static readonly Vector3 ThrowSpot = new Vector3(0.0f, 0.8f, -4.0f);
	public static readonly Vector3 CameraPosition = new Vector3(0.0f, 5.0f, -9.0f);
	public static readonly Vector3 CameraAngles = new Vector3(28.0f, 0.0f, 0.0f);

	// The object types have no entry of their own for the obstacles; these types carry them.
	public const ObjectType RubberRingType = ObjectType.Log;
	public const ObjectType WhirlpoolType = ObjectType.IcebergSmall;
	public const ObjectType SplitterType = ObjectType.Mine;
	public const ObjectType BarrelRampType = ObjectType.Barrel;
	public const ObjectType FountainType = ObjectType.Boatallwithlog;

	static Texture2D s_buttonOn;
	static Texture2D s_buttonOff;
	static Texture2D s_panel;
	static Material s_material;

	public static void Build()
	{
		s_buttonOn = Tex("ButtonOn");
		s_buttonOff = Tex("ButtonOff");
		s_panel = Tex("Panel");
		s_material = new Material(Shader.Find("Custom/ObjectAboveWaterShader"));

		BuildPrefabs();
		BuildLibrary();

		BuildWorld();
		BuildManagers();
		BuildGame();
	}

	/// <summary>
	/// The camera, lights, water and the lane waypoints.
	/// </summary>
	static void BuildWorld()
	{
		GameObject camera = Prefab("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = CameraPosition;
		camera.transform.rotation = Quaternion.Euler(CameraAngles);
		Camera cam = camera.AddComponent<Camera>();
		cam.fieldOfView = 60.0f;
		Place(camera);

		GameObject light = Prefab("Directional light");
		light.transform.rotation = Quaternion.Euler(50.0f, -30.0f, 0.0f);
		light.AddComponent<Light>();
		Place(light);

		GameObject effectLight = Prefab("Effect light");
		effectLight.AddComponent<Light>();
		Place(effectLight);

		GameObject water = Prefab("Water");
		water.tag = "Water";
		water.AddComponent<MeshRenderer>().material = new Material(s_material);
		Place(water);

		// Odd lanes use Waypoint<lane> on the right and Waypoint<lane+1> on the left; even lanes
		// the "b" names of the lane below. LevelControllerScript moves them out to the screen edges.
		for (int lane = 1; lane <= 11; lane++)
		{
			string right = (lane % 2 == 1) ? "Waypoint" + lane : "Waypoint" + (lane - 1) + "b";
			string left = (lane % 2 == 1) ? "Waypoint" + (lane + 1) : "Waypoint" + lane + "b";
			Place(Marker(right, new Vector3(6.0f, 0.0f, LaneZ(lane))));
			Place(Marker(left, new Vector3(-6.0f, 0.0f, LaneZ(lane))));
		}

		// Birds come in from high on the far shore, perch on a post and fly off again.
		Place(IncidentalSpot(IncidentalType.Bird, new Vector3(-4.5f, 5.0f, 16.0f)));
		Place(IncidentalSpot(IncidentalType.Bird, new Vector3(4.5f, 5.0f, 16.0f)));
		Place(IncidentalSpot(IncidentalType.BirdWaypoint, new Vector3(2.5f, 3.0f, 12.0f)));
		Place(IncidentalSpot(IncidentalType.DragonFly, new Vector3(-3.0f, 1.0f, 2.0f)));
		Place(IncidentalSpot(IncidentalType.DragonFly, new Vector3(3.0f, 1.0f, 4.0f)));
	}

	public static float LaneZ(int lane)
	{
		return (lane - 1) * LaneSpacing;
	}

	static GameObject Marker(string name, Vector3 position)
	{
		GameObject go = Prefab(name);
		go.transform.position = position;
		go.AddComponent<MarkerScript>();
		return go;
	}

	static GameObject IncidentalSpot(IncidentalType type, Vector3 position)
	{
		GameObject go = Prefab(type + "Marker");
		go.transform.position = position;
		go.AddComponent<IncidentalMarker>().type = type;
		return go;
	}

	/// <summary>
	/// The singletons the scripts look up: UI, device, analytics, notices, store, fonts, game modes,
	/// scenery and incidentals.
	/// </summary>
	static void BuildManagers()
	{
		GameObject ui = Prefab("UIDrawController");
		UIDrawControllerScript draw = ui.AddComponent<UIDrawControllerScript>();
		draw.m_fontMap = new UIDrawControllerScript.FontMapEntry[]
		{
			FontMap(480.0f, 12, 16, 24),
			FontMap(960.0f, 16, 24, 32, 48),
		};
		Place(ui);

		GameObject fonts = Prefab("FontManager");
		FontManager fm = fonts.AddComponent<FontManager>();
		fm.m_fonts = new FontManager.FontRecord[] { new FontManager.FontRecord() };
		fm.m_fonts[0].name = "BasicWhiteUIFont";
		fm.m_fonts[0].height = 48;
		fm.m_fonts[0].font = new Font();
		fm.m_fonts[0].material = new Material(s_material);
		Place(fonts);

		GameObject device = Prefab("DeviceManager");
		DeviceManagerScript dm = device.AddComponent<DeviceManagerScript>();
		dm.overrideResolution = false;
		dm.m_aspectSettings = new DeviceManagerScript.AspectRatioSettings[]
		{
			Aspect(1.2f, 1.45f, new Vector3(0.0f, 5.5f, -10.0f), 55.0f),
			Aspect(1.45f, 1.9f, CameraPosition, 60.0f),
		};
		dm.m_defaultOptions = Quality(true);
		// The one device profile: screens about 960 x 640 get fewer trail particles.
		DeviceManagerScript.DeviceSettings profile = new DeviceManagerScript.DeviceSettings();
		profile.deviceModels = new string[0];
		profile.operatingSystems = new string[0];
		profile.processorType = new string[0];
		profile.gpuType = new string[0];
		DeviceManagerScript.ScreenResMatch res = new DeviceManagerScript.ScreenResMatch();
		res.width = Range(900, 1100);
		res.height = Range(600, 700);
		profile.screenResolutions = new DeviceManagerScript.ScreenResMatch[] { res };
		profile.options = Quality(true);
		profile.options.numTrailParticlesPercentage = 25;
		dm.m_deviceSettings = new DeviceManagerScript.DeviceSettings[] { profile };
		Place(device);

		Place(Single<AnalyticsManager>("AnalyticsManager"));

		GameObject notes = Prefab("NotificationManager");
		NotificationManager nm = notes.AddComponent<NotificationManager>();
		nm.m_messageBoxPrefab = s_messageBoxPrefab;
		nm.m_timeBetweenAdverts = 30.0f;
		Place(notes);

		GameObject store = Prefab("PurchasingManager");
		store.AddComponent<PurchasingManager>().m_priceTexts = new string[] { "$0.99", "$2.99", "$4.99", "$9.99" };
		Place(store);

		GameObject modes = Prefab("GameModeManager");
		GameModeManagerScript gm = modes.AddComponent<GameModeManagerScript>();
		gm.m_defaultGameModeName = "Classic";
		gm.m_gameModes = new GameModeManagerScript.GameMode[] { new GameModeManagerScript.GameMode() };
		gm.m_gameModes[0].name = "Classic";
		Place(modes);

		GameObject background = Prefab("BackgroundManager");
		background.AddComponent<BackgroundManagerScript>().m_wipePrefab = s_wipePrefab;
		Place(background);

		GameObject library = Prefab("BackgroundObjectLibrary");
		BackgroundObjectLibraryScript lib = library.AddComponent<BackgroundObjectLibraryScript>();
		lib.backgroundObjectList = s_library.ToArray();
		lib.backgroundObjectSetList = s_sets.ToArray();
		Place(library);

		GameObject atmosphere = Prefab("AtmosphereController");
		AtmosphereControllerScript acs = atmosphere.AddComponent<AtmosphereControllerScript>();
		acs.m_effectLightName = "Effect light";
		acs.m_atmosphereList = Atmospheres();
		atmosphere.AddComponent<AudioSource>();
		atmosphere.AddComponent<AudioSource>();
		Place(atmosphere);

		Place(Single<WaterShaderController>("WaterShaderController"));

		GameObject incidentals = Prefab("IncidentalManager");
		IncidentalManagerScript ims = incidentals.AddComponent<IncidentalManagerScript>();
		ims.m_allIncidentals = new IncidentalManagerScript.IncidentalTimeCollection[]
		{
			Incidentals("Day", s_birdPrefab, s_dragonflyPrefab),
			Incidentals("Evening", s_dragonflyPrefab),
		};
		Place(incidentals);

		GameObject frontend = Prefab("FrontendBoatController");
		FrontendBoatControllerScript fbc = frontend.AddComponent<FrontendBoatControllerScript>();
		fbc.m_timeBeforeDefaultBoats = 1.0f;
		fbc.m_defaultBoatEntry = Banner(0, Side.Random, "Skim the lake", "Tap Play", 1.5f, 2.5f, 4.0f, 7.0f);
		FrontendBoatControllerScript.ScriptedSequence credits = new FrontendBoatControllerScript.ScriptedSequence();
		credits.name = "credits";
		credits.timeBeforeStart = 0.5f;
		credits.entries = new FrontendBoatControllerScript.SequenceEntry[]
		{
			Banner(9, Side.Left, "Credits", "Thanks for playing", 2.5f, 2.5f, 1.5f, 1.5f),
			Banner(7, Side.Right, "Game design", "The original team", 2.5f, 2.5f, 1.5f, 1.5f),
			Banner(5, Side.Left, "Code", "The original team", 2.5f, 2.5f, 1.5f, 1.5f),
			Banner(3, Side.Right, "Art and sound", "The original team", 2.5f, 2.5f, 3.0f, 3.0f),
		};
		fbc.m_allSequences = new FrontendBoatControllerScript.ScriptedSequence[] { credits };
		Place(frontend);
	}

	static UIDrawControllerScript.FontMapEntry FontMap(float width, params int[] sizes)
	{
		UIDrawControllerScript.FontMapEntry entry = new UIDrawControllerScript.FontMapEntry();
		entry.widthResolution = width;
		entry.fonts = new UIDrawControllerScript.DynamicFont[sizes.Length];
		for (int i = 0; i < sizes.Length; i++)
		{
			entry.fonts[i] = new UIDrawControllerScript.DynamicFont();
			entry.fonts[i].size = sizes[i];
			entry.fonts[i].font = new Font();
			entry.fonts[i].font.name = "UIFont" + sizes[i];
		}
		return entry;
	}

	static DeviceManagerScript.AspectRatioSettings Aspect(float min, float max, Vector3 position, float fov)
	{
		DeviceManagerScript.AspectRatioSettings a = new DeviceManagerScript.AspectRatioSettings();
		a.ratioMin = min;
		a.ratioMax = max;
		a.camPosition = position;
		a.camRotation = CameraAngles;
		a.fov = fov;
		return a;
	}

	/// <summary>
	/// The water starts off: the tags of the water-on objects are removed. SetWaterOption swaps the
	/// "Wateron..." and "Offon..." entries.
	/// </summary>
	static DeviceManagerScript.DeviceOptions Quality(bool reflections)
	{
		DeviceManagerScript.DeviceOptions o = new DeviceManagerScript.DeviceOptions();
		o.useReflections = reflections;
		o.backgroundTagsToRemove = new string[] { "Wateronhigh", "Offonlower" };
		return o;
	}

	static DeviceManagerScript.RangeMatch Range(int min, int max)
	{
		DeviceManagerScript.RangeMatch r = new DeviceManagerScript.RangeMatch();
		r.min = min;
		r.max = max;
		return r;
	}

	static IncidentalManagerScript.IncidentalTimeCollection Incidentals(string name, params GameObject[] prefabs)
	{
		IncidentalManagerScript.IncidentalTimeCollection c = new IncidentalManagerScript.IncidentalTimeCollection();
		c.name = name;
		c.allIncidentals = new IncidentalManagerScript.IncidentalData[prefabs.Length];
		for (int i = 0; i < prefabs.Length; i++)
		{
			c.allIncidentals[i] = new IncidentalManagerScript.IncidentalData();
			c.allIncidentals[i].prefab = prefabs[i];
			c.allIncidentals[i].timeBetweenSpawnsMin = 3.0f;
			c.allIncidentals[i].timeBetweenSpawnsMax = 8.0f;
		}
		return c;
	}

	static FrontendBoatControllerScript.SequenceEntry Banner(int layer, Side side, string name, string extra,
		float speedMin, float speedMax, float spawnMin, float spawnMax)
	{
		FrontendBoatControllerScript.SequenceEntry e = new FrontendBoatControllerScript.SequenceEntry();
		e.layer = layer;
		e.type = ObjectType.BannerBoat;
		e.side = side;
		e.label = new FrontendBoatControllerScript.LabelObjectData();
		e.label.nameText = name;
		e.label.extraText = extra;
		e.speedMin = speedMin;
		e.speedMax = speedMax;
		e.boatSpawnTimeMin = spawnMin;
		e.boatSpawnTimeMax = spawnMax;
		return e;
	}

	// ---- small builders shared by the parts ----

	static GameObject Prefab(string name)
	{
		return Engine.CreatePrefab(name);
	}

	/// <summary>
	/// Puts a copy of the template into the scene under the template's own name, as the engine
	/// loads a scene object: fields first, then Awake and OnEnable.
	/// </summary>
	static GameObject Place(GameObject template)
	{
		GameObject go = (GameObject)Object.Instantiate(template);
		go.name = template.name;
		return go;
	}

	static GameObject Single<T>(string name) where T : Component
	{
		GameObject go = Prefab(name);
		go.AddComponent<T>();
		return go;
	}

	/// <summary>
	/// A child of a prefab object, at a local position.
	/// </summary>
	static GameObject Child(GameObject parent, string name, float x, float y)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0.0f);
		return go;
	}

	static Texture2D Tex(string name)
	{
		Texture2D t = new Texture2D(1, 1);
		t.name = name;
		return t;
	}

	/// <summary>
	/// A UI rectangle at (x, y) in screen fractions from the top left, w wide (fraction of the
	/// width) and h high (fraction of the height).
	/// </summary>
	static UIElementScript UI(GameObject go, float x, float y, float w, float h, string text, Texture texture)
	{
		go.transform.localPosition = new Vector3(x, y, 0.0f);
		UIElementScript ui = go.AddComponent<UIElementScript>();
		ui.m_keepAspectRatio = false;
		ui.m_size = new Vector2(w, h);
		ui.m_text = text;
		ui.m_texture = texture;
		return ui;
	}

	static UIElementScript Text(GameObject parent, string name, float x, float y, float w, float h, string text)
	{
		return UI(Child(parent, name, 0.0f, 0.0f), x, y, w, h, text, null);
	}

	/// <summary>
	/// A button object named after its button name, with its caption as text.
	/// </summary>
	static ObjectButtonScript Button(GameObject parent, string name, float x, float y, float w, float h, string caption)
	{
		GameObject go = (parent == null) ? Prefab(name) : Child(parent, name, 0.0f, 0.0f);
		UI(go, x, y, w, h, caption, s_buttonOn);
		ObjectButtonScript b = go.AddComponent<ObjectButtonScript>();
		b.m_buttonName = name;
		b.activeTexture = s_buttonOn;
		b.inActiveTexture = s_buttonOff;
		return b;
	}
}
