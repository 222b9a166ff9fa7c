/*
 * Checks what each game state brings on screen, through a started game session. It covers the
 * session's scenery summary, the root background sets that are on or coming on, the sky colour,
 * the directional light's intensity and the playing music source. Other tests follow a water swap
 * frame by frame behind the white out wipe, watch birds and dragonflies for a minute of frames,
 * and compare boat reflections with their boats. Assert.Same is used to tell an object that is
 * kept from one that is replaced.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneryTests
{
	/// <summary>
	/// Expected sky colours for the morning and midday states. Their blue channel is also the
	/// expected light intensity.
	/// </summary>
	static readonly Color Day = new Color(0.55f, 0.75f, 0.95f);
	static readonly Color Noon = new Color(0.5f, 0.8f, 1.0f);

	[Fact]
	public void EachStateBringsItsAtmosphereLightsMusicAndScenerySets()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		Assert.StartsWith("Frontend, music MenuMusic at 100%, LakeBackground", game.Scenery());
		Assert.Contains("FrontendMenu", Sets());
		Assert.Equal(Day, Camera.main.backgroundColor);

		game.ToPlaying();
		game.Wait(1.5f);
		Assert.StartsWith("SpringMorning, music DayMusic at 100%, LakeBackground", game.Scenery());
		Assert.DoesNotContain("FrontendMenu", Sets());
		// The morning light's intensity must equal Day's blue channel to 3 places.
		Assert.Equal(Day.b, MainLight().intensity, 3);

		// The next wave brings the midday light; the same music plays on.
		AudioSource music = Playing();
		// Waits up to 40 s for the wave to read Spring Afternoon, then 1.5 s more for its
		// atmosphere.
		Assert.True(game.WaitUntil(() => game.Values()["wave"] == "Spring Afternoon", 40.0f));
		game.Wait(1.5f);
		Assert.StartsWith("SpringMidday, music DayMusic at 100%", game.Scenery());
		Assert.Equal(Noon.b, MainLight().intensity, 3);
		Assert.Equal(Noon, Camera.main.backgroundColor);
		Assert.Same(music, Playing());
		game.NoExceptions();
	}

	[Fact]
	public void PauseKeepsTheGamesMusicAndLakeAndResumeBringsItsAtmosphereBack()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		game.ToPlaying();
		game.Wait(1.5f);
		// The lake object is held so that Assert.Same can show the pause screen keeps the same
		// lake instead of making a new one.
		Object lake = GameObject.Find("LakeBackground");
		game.Press("Pause");
		game.Wait(1.5f);
		Assert.StartsWith("PauseScreen, music DayMusic at 100%, LakeBackground", game.Scenery());
		Assert.Contains("PauseScreen", Sets());
		Assert.Same(lake, GameObject.Find("LakeBackground"));

		game.Press("Resume");
		game.Wait(1.5f);
		Assert.StartsWith("SpringMorning, music DayMusic at 100%, LakeBackground", game.Scenery());
		Assert.DoesNotContain("PauseScreen", Sets());
		game.NoExceptions();
	}

	[Fact]
	public void TheLakeIsSwappedOnlyBehindTheWipeWhoseStripsAreStaggeredWithinItsOwnTime()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		game.Press("Options");
		Assert.True(game.Tap("ToggleWaterButton"));
		WhiteOutScreenScript wipe = Object.FindObjectOfType(typeof(WhiteOutScreenScript)) as WhiteOutScreenScript;
		Assert.NotNull(wipe);
		BackgroundObjectScript root = wipe.GetComponent<BackgroundObjectScript>();
		// The animate in time of the wipe's root is read from the prefab, so the running wipe
		// cannot change it.
		float rootTime = Object.FindObjectOfType<BackgroundManagerScript>().m_wipePrefab.GetComponent<BackgroundObjectScript>().m_animIn.animTime;

		// The frame (since the wipe was made) each strip and the whole wipe were first fully on.
		Dictionary<string, int> onAt = new Dictionary<string, int>();
		int rootOnAt = -1;
		GameObject oldLake = GameObject.Find("LakeBackground");
		// Runs until the root and all four strips have been seen On, or for at most 59 frames.
		for (int frame = 1; frame < 60 && (rootOnAt < 0 || onAt.Count < 4); frame++)
		{
			game.Frame();
			foreach (BackgroundObjectScript strip in wipe.GetComponentsInChildren<BackgroundObjectScript>())
			{
				// Only the first frame each strip is On is recorded. The root is tracked
				// separately below.
				if (strip != root && strip.GetCurrentState() == BackgroundObjectScript.State.On && !onAt.ContainsKey(strip.name))
				{
					onAt[strip.name] = frame;
				}
			}
			if (rootOnAt < 0 && root.GetCurrentState() == BackgroundObjectScript.State.On)
			{
				rootOnAt = frame;
			}
			// On every frame the old lake must still be On unless the wipe fully covers the
			// screen.
			Assert.True(wipe.IsFullyOpen() || oldLake.GetComponent<BackgroundObjectScript>().GetCurrentState() == BackgroundObjectScript.State.On,
				"the lake went before the wipe covered the screen");
		}
		Assert.Equal(4, onAt.Count);
		// More than one distinct frame among the four means the strips were staggered.
		Assert.True(new HashSet<int>(onAt.Values).Count > 1, "the strips came on together");
		// Frames times FrameTime must reach rootTime: the root cannot be on before its own animate
		// in time has passed.
		Assert.True(rootOnAt * GameSession.FrameTime >= rootTime, "the wipe's root piece was on after " + rootOnAt + " frames");

		game.Settle(5.0f);
		// After settling, the wipe is destroyed and the high quality water is in the scenery.
		Assert.Null(Object.FindObjectOfType(typeof(WhiteOutScreenScript)));
		Assert.Contains("HighQualityWater", game.Scenery());
		game.NoExceptions();
	}

	[Fact]
	public void BirdsAndDragonfliesAppearAtTheirMarkersFacingTheOriginAndBirdsPerch()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		Dictionary<IncidentalType, List<Vector3>> markers = new Dictionary<IncidentalType, List<Vector3>>();
		// Markers are grouped by type so that each new incidental is checked only against the
		// positions for its own type.
		foreach (IncidentalMarker m in Object.FindObjectsOfType(typeof(IncidentalMarker)))
		{
			if (!markers.ContainsKey(m.type))
			{
				markers[m.type] = new List<Vector3>();
			}
			markers[m.type].Add(m.transform.position);
		}
		// The first bird waypoint marker is the perch a bird must reach.
		Vector3 perch = markers[IncidentalType.BirdWaypoint][0];

		HashSet<IncidentalBaseScript> seen = new HashSet<IncidentalBaseScript>();
		HashSet<IncidentalType> types = new HashSet<IncidentalType>();
		bool perched = false;
		// 60 s worth of frames at GameSession.FrameTime.
		for (int i = 0; i < 60.0f / GameSession.FrameTime; i++)
		{
			game.Frame();
			IncidentalBaseScript[] live = Object.FindObjectsOfType(typeof(IncidentalBaseScript)) as IncidentalBaseScript[];
			// No more than 5 incidentals may be alive on any frame.
			Assert.True(live.Length <= 5);
			foreach (IncidentalBaseScript inc in live)
			{
				// A bird counts as perched only when its position is exactly the waypoint.
				perched |= inc.m_type == IncidentalType.Bird && inc.transform.position == perch;
				if (seen.Add(inc))
				{
					// Just made: at a marker of its type, facing the origin.
					Vector3 p = inc.transform.position;
					Assert.Contains(p, markers[inc.m_type]);
					// Facing the origin means forward points along -p, within 1 degree.
					Assert.True(Vector3.Angle(inc.transform.forward, -p) < 1.0f, inc.m_type + " at " + p + " faces " + inc.transform.forward);
					types.Add(inc.m_type);
				}
			}
		}
		Assert.Contains(IncidentalType.Bird, types);
		Assert.Contains(IncidentalType.DragonFly, types);
		Assert.True(perched, "no bird perched on its waypoint");
		game.NoExceptions();
	}

	[Fact]
	public void ReflectionsMirrorTheirBoatsAndGoWithThem()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		game.ToPlaying();
		List<GameObject> reflections = new List<GameObject>();
		for (int i = 0; i < 4; i++)
		{
			game.Wait(2.0f);
			foreach (BoatScript boat in Object.FindObjectsOfType(typeof(BoatScript)))
			{
				GameObject r = boat.GetComponent<CreateReflectionForThisObjectScript>().GetReflectedObject();
				Assert.NotNull(r);
				Vector3 b = boat.transform.position;
				// The reflection keeps the boat's x and z, with y made non-positive, and its y
				// scale is negated.
				Assert.Equal(new Vector3(b.x, -Mathf.Abs(b.y), b.z), r.transform.position);
				Assert.Equal(-boat.transform.localScale.y, r.transform.localScale.y);
				reflections.Add(r);
			}
		}
		// Unity's == null is true for destroyed objects, so every collected reflection must be
		// destroyed within 30 s.
		Assert.True(game.WaitUntil(() => reflections.TrueForAll(r => r == null), 30.0f), "a reflection outlived its boat");
		game.NoExceptions();
	}

	static Light MainLight()
	{
		// Finds the object named Directional light and returns its Light component.
		return GameObject.Find("Directional light").light;
	}

	static AudioSource Playing()
	{
		// The first AudioSource on the atmosphere controller that is playing, or null when none
		// is.
		foreach (AudioSource s in Object.FindObjectOfType<AtmosphereControllerScript>().GetComponents<AudioSource>())
		{
			if (s.isPlaying)
			{
				return s;
			}
		}
		return null;
	}

	/// <summary>
	/// The scenery roots up or coming on.
	/// </summary>
	static List<string> Sets()
	{
		List<string> names = new List<string>();
		foreach (BackgroundObjectScript bos in Object.FindObjectsOfType(typeof(BackgroundObjectScript)))
		{
			BackgroundObjectScript.State s = bos.GetCurrentState();
			// Only root objects count, so child strips and pieces are left out. Sets moving off
			// count as gone.
			if (bos.transform.parent == null && (s == BackgroundObjectScript.State.On || s == BackgroundObjectScript.State.MovingOn))
			{
				names.Add(bos.name);
			}
		}
		return names;
	}
}
