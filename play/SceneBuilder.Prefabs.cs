/*
 * Builds the prefab templates that other scene objects are wired to, and the table that maps each
 * ObjectType to the prefabs a wave may spawn for it. BuildPrefabs fills the static prefab fields
 * in an order where later prefabs can refer to earlier ones. The stones exist before the splitter
 * obstacle takes the first of them, and the wake exists before any boat points at it.
 * BuildObjectTypes runs last and appends to s_objectTypes through AddType. Every renderer gets its
 * own copy of s_material, and the UI pieces use s_panel, so both must already be set when
 * BuildPrefabs runs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The prefabs the scripts instantiate: stones, boats, obstacles and their wakes, the menu banner
/// boat, UI pieces (score popup, stone counter, coins, warning, message box, wipe), the miss
/// splash and the incidental bird and dragonfly.
/// </summary>
public static partial class SceneBuilder
{
	/// <summary>
	/// Indexed in the order BuildPrefabs creates them: 0 is the default stone, 1 is Splitter3 and 2
	/// is Splitter5. The splitter obstacle reads index 0.
	/// </summary>
	static GameObject[] s_stonePrefabs;
	static GameObject s_wakePrefab;
	static GameObject s_warningPrefab;
	static GameObject s_scorePopupPrefab;
	static GameObject s_stoneCounterPrefab;
	static GameObject s_coinShowerPrefab;
	static GameObject s_missSplashPrefab;
	static GameObject s_messageBoxPrefab;
	static GameObject s_wipePrefab;
	static GameObject s_birdPrefab;
	static GameObject s_dragonflyPrefab;
	/// <summary>
	/// Filled only by AddType, which adds one entry per call. Each ObjectType below is added once,
	/// and every build starts from a new list.
	/// </summary>
	static List<ObjectTypeReferenceEntry> s_objectTypes;

	static void BuildPrefabs()
	{
		// Stones come first because BuildObjectTypes later gives the splitter s_stonePrefabs[0] as
		// its nutPrefab.
		s_stonePrefabs = new GameObject[]
		{
			Stone("Stone", NutScript.StoneType.Default),
			Stone("Splitter3Stone", NutScript.StoneType.Splitter3),
			Stone("Splitter5Stone", NutScript.StoneType.Splitter5),
		};

		s_wakePrefab = Prefab("Wake");
		s_wakePrefab.AddComponent<WakeScript>();

		s_warningPrefab = Prefab("BadBoatWarning");
		// The marker is 5% of the width and 5% of the height at the screen centre. It turns on
		// m_keepAspectRatio, which the UI helper leaves false.
		UI(s_warningPrefab, 0.5f, 0.5f, 0.05f, 0.05f, "!", s_panel).m_keepAspectRatio = true;
		s_warningPrefab.AddComponent<WarningTargetScript>();

		s_scorePopupPrefab = Prefab("ScorePopup");
		// Has no texture, so it is a text-only element whose text starts empty.
		UIElementScript popup = UI(s_scorePopupPrefab, 0.5f, 0.5f, 0.1f, 0.06f, "", null);
		popup.m_drawOrder = UIElementScript.DrawOrder.NormalFront;
		popup.m_fontSize = 32;
		s_scorePopupPrefab.AddComponent<ScorePopupScript>();

		s_stoneCounterPrefab = Prefab("StoneCounter");
		// Makes five slots named Stone1 to Stone5. Slot i is centred at x = 0.03 + 0.04 * i, so
		// Stone1 sits at 0.07 and Stone5 at 0.23. Each slot is 0.03 wide, leaving a 0.01 gap
		// between slots. At y 0.93, measured from the top, the row sits near the bottom of the
		// screen.
		for (int i = 1; i <= 5; i++)
		{
			UIElementScript stone = UI(Child(s_stoneCounterPrefab, "Stone" + i, 0.0f, 0.0f), 0.03f + 0.04f * i, 0.93f, 0.03f, 0.03f, "", s_panel);
			stone.m_keepAspectRatio = true;
		}

		// The coin is kept in no field. It is reached only through the coin shower's m_prefab.
		GameObject coin = Prefab("Coin");
		UIElementScript coinUI = UI(coin, 0.5f, 0.5f, 0.02f, 0.02f, "", s_panel);
		coinUI.m_keepAspectRatio = true;
		// The coin draws in the PostWipe order, the same layer the message box texts use.
		coinUI.m_drawOrder = UIElementScript.DrawOrder.PostWipe;
		s_coinShowerPrefab = Prefab("CoinShower");
		s_coinShowerPrefab.AddComponent<ParticleCounterScript>().m_prefab = coin;
		s_coinShowerPrefab.AddComponent<AudioSource>();

		s_missSplashPrefab = Prefab("MissSplash");
		// A copy of the shared material, so changing this object's material leaves s_material and
		// the other objects untouched.
		s_missSplashPrefab.AddComponent<MeshRenderer>().material = new Material(s_material);
		s_missSplashPrefab.AddComponent<WaterRippleScript>().lifeTime = 1.0f;

		s_messageBoxPrefab = MessageBox();
		s_wipePrefab = Wipe();

		s_birdPrefab = Prefab("Bird");
		IncidentalBirdScript bird = s_birdPrefab.AddComponent<IncidentalBirdScript>();
		bird.m_type = IncidentalType.Bird;
		bird.m_swoopAmplitudeMax = 2.0f;
		s_dragonflyPrefab = Prefab("Dragonfly");
		s_dragonflyPrefab.AddComponent<IncidentalDragonflyScript>().m_type = IncidentalType.DragonFly;
		// Adds an empty clip named Flap and makes it the default clip, so the Animation component
		// holds one clip under that name.
		AnimationClip flap = new AnimationClip();
		flap.name = "Flap";
		Animation animation = s_dragonflyPrefab.AddComponent<Animation>();
		animation.AddClip(flap, flap.name);
		animation.clip = flap;

		// Runs last because the object types use the stones, the wake prefab and the shared
		// material, all set before this point.
		BuildObjectTypes();
	}

	/// <summary>
	/// A stone waiting at the throw spot: falls under gravity once flicked, and touches boats
	/// through its small sphere.
	/// </summary>
	static GameObject Stone(string name, NutScript.StoneType type)
	{
		GameObject go = Prefab(name);
		// Every stone template already sits at ThrowSpot, so a copy starts at the throw spot.
		go.transform.position = ThrowSpot;
		NutScript nut = go.AddComponent<NutScript>();
		nut.m_stoneType = type;
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.useGravity = true;
		// A sphere of radius 0.15 is the stone's only collider.
		go.AddComponent<SphereCollider>().radius = 0.15f;
		return go;
	}

	/// <summary>
	/// Every object type the waves and the menu use, with its prefabs. Plain boats, coloured
	/// where the wave colours them; the bad boat (a frog) eats stones and cannot be sunk.
	/// </summary>
	static void BuildObjectTypes()
	{
		s_objectTypes = new List<ObjectTypeReferenceEntry>();

		string[] kinds = { "Paper", "Wooden", "Metal" };
		string[] sizes = { "Small", "Medium", "Large" };
		// lengths and points are indexed by size (small, medium, large), matching sizes[s].
		float[] lengths = { 0.8f, 1.1f, 1.4f };
		int[] points = { 30, 20, 10 };
		List<GameObject> all = new List<GameObject>();
		for (int k = 0; k < 3; k++)
		{
			List<GameObject> ofKind = new List<GameObject>();
			for (int s = 0; s < 3; s++)
			{
				ObjectType type = (ObjectType)System.Enum.Parse(typeof(ObjectType), "Boat" + kinds[k] + sizes[s]);
				// Points are points[s] * (k + 1). A small paper boat scores 30, a medium wooden
				// boat 20 * 2 = 40, and a large metal boat 10 * 3 = 30. Only the large metal boat
				// (k 2, s 2) has strength 2; the others have 1. Every boat here gives 1 coin.
				GameObject boat = Boat(kinds[k] + sizes[s] + "Boat", type, lengths[s], points[s] * (k + 1), 1, (k == 2 && s == 2) ? 2 : 1);
				// Only the paper boats (k 0) are marked as coloured.
				boat.GetComponent<BoatScript>().m_isColoured = (k == 0);
				AddType(type, boat);
				ofKind.Add(boat);
				all.Add(boat);
			}
			// Adds one entry per kind holding its three sizes. The type name is built from the
			// kind, except the wooden kind maps to "BoatWood" rather than "BoatWooden". Enum.Parse
			// throws if a built name has no ObjectType member.
			AddType((ObjectType)System.Enum.Parse(typeof(ObjectType), "Boat" + (k == 1 ? "Wood" : kinds[k])), ofKind.ToArray());
		}
		// Boatall holds all nine boats, in kind-then-size order.
		AddType(ObjectType.Boatall, all.ToArray());

		// The duck gives 10 points and 5 coins, and has strength 1.
		AddType(ObjectType.MoneyBoat, Boat("DuckBoat", ObjectType.MoneyBoat, 0.8f, 10, 5, 1));

		// The frog gives 0 points and 0 coins and has strength 0. Its model is a separate
		// FrogModel prefab.
		GameObject frog = Boat("FrogBoat", ObjectType.BadBoat, 1.0f, 0, 0, 0);
		frog.GetComponent<BoatScript>().model = Prefab("FrogModel");
		AddType(ObjectType.BadBoat, frog);

		GameObject ring = Obstacle("RubberRing", 0.8f);
		ring.AddComponent<RubberRingScript>().destroysNut = false;
		// Finish finds the script through GetComponent<GameObjectScript>, so it must run after the
		// obstacle's script is added.
		AddType(RubberRingType, Finish(ring, RubberRingType));

		GameObject whirlpool = Obstacle("Whirlpool", 1.0f);
		// Scaled by 2 in x and z, so the 1.0 by 1.0 box collider covers 2 by 2 in world units.
		whirlpool.transform.localScale = new Vector3(2.0f, 1.0f, 2.0f);
		whirlpool.AddComponent<WhirlpoolScript>().destroysNut = false;
		AddType(WhirlpoolType, Finish(whirlpool, WhirlpoolType));

		GameObject fountain = Obstacle("Fountain", 0.8f);
		FountainScript fs = fountain.AddComponent<FountainScript>();
		fs.destroysNut = false;
		// A single wave setting: it starts up, stays up 3 s, goes down for 2 s, and moves at speed
		// 1 both ways.
		FountainScript.WaveSettings up = new FountainScript.WaveSettings();
		up.startUp = true;
		up.timeUp = 3.0f;
		up.timeDown = 2.0f;
		up.speedUp = 1.0f;
		up.speedDown = 1.0f;
		fs.m_waveSettings = new FountainScript.WaveSettings[] { up };
		// Kinematic and without gravity, so physics never moves the fountain.
		Rigidbody body = fountain.AddComponent<Rigidbody>();
		body.useGravity = false;
		body.isKinematic = true;
		AddType(FountainType, Finish(fountain, FountainType));

		GameObject splitter = Obstacle("Splitter", 0.6f);
		SplitterScript split = splitter.AddComponent<SplitterScript>();
		split.nutPrefab = s_stonePrefabs[0];
		split.m_blastRadius = 2.5f;
		split.m_splitAngle = 30.0f;
		AddType(SplitterType, Finish(splitter, SplitterType));

		GameObject barrel = Obstacle("BarrelRamp", 0.7f);
		barrel.AddComponent<BarrelRampScript>().strength = 1;
		AddType(BarrelRampType, Finish(barrel, BarrelRampType));

		GameObject banner = Prefab("BannerBoat");
		BannerBoatScript bb = banner.AddComponent<BannerBoatScript>();
		// The name text sits 1.0 above the banner's origin and the extra text 0.7 above it.
		bb.m_nameText = Child(banner, "NameText", 0.0f, 1.0f).AddComponent<TextMesh>();
		bb.m_extraText = Child(banner, "ExtraText", 0.0f, 0.7f).AddComponent<TextMesh>();
		AddType(ObjectType.BannerBoat, banner);
	}

	/// <summary>
	/// params lets callers pass either one prefab or an array. The array reference is stored in the
	/// entry as given.
	/// </summary>
	static void AddType(ObjectType type, params GameObject[] prefabs)
	{
		ObjectTypeReferenceEntry entry = new ObjectTypeReferenceEntry();
		entry.m_objectType = type;
		entry.m_prefabs = prefabs;
		s_objectTypes.Add(entry);
	}

	/// <summary>
	/// A boat of the given length along its lane, with a wake, a reflection and a gentle bob.
	/// Strength 0 cannot be sunk.
	/// </summary>
	static GameObject Boat(string name, ObjectType type, float length, int points, int coins, int strength)
	{
		GameObject go = Prefab(name);
		BoatScript boat = go.AddComponent<BoatScript>();
		boat.m_objectType = type;
		boat.numPointsForSinking = points;
		boat.numCoinsForSinking = coins;
		boat.strength = strength;
		boat.destroysNut = false;
		boat.m_wakePrefab = s_wakePrefab;
		boat.m_sinkSpeed = 1.0f;
		// Two waypoint slots, both left null here.
		boat.wayPointMovement.wayPoints = new GameObject[2];
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.center = new Vector3(0.0f, 0.3f, 0.0f);
		// The length runs along x. The box is 0.8 high and centred 0.3 up, so it spans y from -0.1
		// to 0.7.
		box.size = new Vector3(length, 0.8f, 0.5f);
		go.AddComponent<MeshRenderer>().material = new Material(s_material);
		go.AddComponent<CreateReflectionForThisObjectScript>();
		ObjectWaterMotionScript bob = go.AddComponent<ObjectWaterMotionScript>();
		bob.m_amplitude = 0.03f;
		bob.m_period = 2.0f;
		return go;
	}

	/// <summary>
	/// An obstacle's object and trigger collider; its script is added by the caller.
	/// </summary>
	static GameObject Obstacle(string name, float size)
	{
		GameObject go = Prefab(name);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.center = new Vector3(0.0f, 0.2f, 0.0f);
		// The footprint is size by size. Centred 0.2 up and 0.6 high, the box spans y from -0.1 to
		// 0.5.
		box.size = new Vector3(size, 0.6f, size);
		go.AddComponent<MeshRenderer>().material = new Material(s_material);
		return go;
	}

	/// <summary>
	/// Sets an obstacle's type, a fixed orientation and two null waypoint slots, then returns the
	/// same object so the call can feed AddType directly.
	/// </summary>
	static GameObject Finish(GameObject go, ObjectType type)
	{
		GameObjectScript gos = go.GetComponent<GameObjectScript>();
		gos.m_objectType = type;
		gos.m_fixedOrientation = true;
		gos.wayPointMovement.wayPoints = new GameObject[2];
		return go;
	}

	/// <summary>
	/// The notification manager's box: title, body and the accept and cancel buttons, drawn above
	/// everything.
	/// </summary>
	static GameObject MessageBox()
	{
		GameObject box = ScreenRoot("MessageBox");
		box.AddComponent<MessageBoxScript>();
		// Between the rows of the screens it can come over (menu, upgrades, game over).
		UIElementScript panel = UI(Child(box, "bgmask", 0.0f, 0.0f), 0.5f, 0.4f, 0.7f, 0.36f, "", s_panel);
		// Three layers by draw order: the panel in PostWipeBack, the texts in PostWipe and the
		// buttons in PostWipeFront.
		panel.m_drawOrder = UIElementScript.DrawOrder.PostWipeBack;
		Text(box, "MessageBoxTitle", 0.5f, 0.28f, 0.6f, 0.08f, "").m_drawOrder = UIElementScript.DrawOrder.PostWipe;
		Text(box, "MessageBoxBody", 0.5f, 0.39f, 0.6f, 0.12f, "").m_drawOrder = UIElementScript.DrawOrder.PostWipe;
		// Accept is centred at 0.5 and Cancel at 0.72. At 0.16 wide they span 0.42 to 0.58 and
		// 0.64 to 0.80, leaving a gap between them.
		Button(box, "AcceptButton", 0.5f, 0.51f, 0.16f, 0.06f, "OK").GetComponent<UIElementScript>().m_drawOrder = UIElementScript.DrawOrder.PostWipeFront;
		Button(box, "CancelButton", 0.72f, 0.51f, 0.16f, 0.06f, "Cancel").GetComponent<UIElementScript>().m_drawOrder = UIElementScript.DrawOrder.PostWipeFront;
		return box;
	}

	/// <summary>
	/// The scenery wipe: four strips that drop in to cover the screen, then leave.
	/// </summary>
	static GameObject Wipe()
	{
		GameObject wipe = ScreenRoot("ScreenWipe");
		WhiteOutScreenScript w = wipe.AddComponent<WhiteOutScreenScript>();
		w.m_randomChildTimingMax = 0.5f;
		// The in and out offsets are equal and opposite, 1.2 along y.
		w.m_offsetIn = new Vector3(0.0f, -1.2f, 0.0f);
		w.m_offsetOut = new Vector3(0.0f, 1.2f, 0.0f);
		// Four strips, each a quarter of the width and the full height, centred at 0.125, 0.375,
		// 0.625 and 0.875. Together they cover the width edge to edge.
		for (int i = 0; i < 4; i++)
		{
			GameObject strip = Child(wipe, "WipeStrip" + i, 0.0f, 0.0f);
			UI(strip, 0.125f + 0.25f * i, 0.5f, 0.25f, 1.0f, "", s_panel).m_drawOrder = UIElementScript.DrawOrder.Wipe;
			// Each strip gets its own BackgroundObjectScript with fresh in and out animation
			// parameters.
			Anim(strip.AddComponent<BackgroundObjectScript>());
		}
		return wipe;
	}
}
