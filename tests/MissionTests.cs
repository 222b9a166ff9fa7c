using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using State = LevelControllerScript.State;

/// <summary>
/// Missions: three a game, one per difficulty, counting what the player does, and paid when done.
/// Boats are sunk by aimed throws; a test picks its missions through PlayerPrefs
/// "ActiveMission:Easy" (Medium, Hard), whose indices SceneBuilder.Game.cs lists.
/// </summary>
public class MissionTests
{
	/// <summary>
	/// PathX only tells a zero bend from a non-zero one, so its curled line is the one for this
	/// value.
	/// </summary>
	const float Curl = 40.0f;

	/// <summary>
	/// Where a stone thrown straight up (or curled by a bend of Curl) crosses the lane at depth z.
	/// </summary>
	static float PathX(float z, float bend)
	{
		// When curled, the path drifts with depth: at z 2 it crosses at 0.28 + 0.5 = 0.78.
		return (bend == 0.0f) ? 0.0f : 0.28f + 0.25f * z;
	}

	/// <summary>
	/// Waits for the stone and for the given number of wanted boats (and no other) to be where the
	/// stone will cross their lanes, throws, and lets the stone finish. Returns the stone's hits.
	/// </summary>
	static List<NutScript.HitRecord> ThrowAt(GameSession game, Func<BoatScript, bool> wanted, int boats = 1, float bend = 0.0f)
	{
		// Holds each object's x from the previous frame. An object first seen this frame has no
		// entry, so it is judged from the next frame.
		Dictionary<GameObjectScript, float> lastX = new Dictionary<GameObjectScript, float>();
		for (int i = 0; i < 120.0f / GameSession.FrameTime; i++)
		{
			Vector3? stone = game.StoneOnScreen();
			int onPath = 0;
			bool othersOnPath = false;
			foreach (GameObjectScript gos in UnityEngine.Object.FindObjectsOfType(typeof(GameObjectScript)))
			{
				Vector3 p = gos.transform.position;
				float x;
				if (!(gos is NutScript) && lastX.TryGetValue(gos, out x))
				{
					// The stone reaches depth z about 22 + 4.6 z frames after the swipe starts.
					float at = p.x + (p.x - x) * (22.0f + 4.6f * p.z) - PathX(p.z, bend);
					// A boat at x 1.0 and z 5, moving -0.02 a frame, is extrapolated 45 frames to
					// 0.1. On a straight path that is within 0.4, so it counts. Anything not
					// counted that lies within 0.9 blocks the throw, including a wanted boat
					// between 0.4 and 0.9.
					bool wantedHere = gos is BoatScript && wanted((BoatScript)gos) && Mathf.Abs(at) < 0.4f;
					onPath += wantedHere ? 1 : 0;
					othersOnPath |= !wantedHere && Mathf.Abs(at) < 0.9f;
				}
				lastX[gos] = p.x;
			}
			// onPath must equal boats exactly, so more wanted boats on the path than asked for
			// also waits another frame.
			if (stone.HasValue && game.State() == State.Playing && onPath == boats && !othersOnPath)
			{
				// The swipe starts on the stone and ends 250 higher in y over 0.3 s, with the bend
				// passed through.
				game.Swipe(stone.Value.x, stone.Value.y, stone.Value.x, stone.Value.y + 250.0f, 0.3f, bend);
				// The stone is found straight after the swipe. Its hit list is read through this
				// reference even after the wait sees it compare equal to null, and Cast expects
				// every entry to be a HitRecord.
				NutScript thrown = (NutScript)UnityEngine.Object.FindObjectOfType(typeof(NutScript));
				game.WaitUntil(() => thrown == null, 4.0f);
				return thrown.m_hitList.Cast<NutScript.HitRecord>().ToList();
			}
			game.Frame();
		}
		Assert.Fail("no chance to throw at the boats wanted\n" + game.Show());
		return null;
	}

	/// <summary>
	/// The texts drawn with a strike-through bar across them.
	/// </summary>
	static List<string> StruckThrough()
	{
		List<string> struck = new List<string>();
		foreach (GUI.DrawRecord bar in GUI.Drawn)
		{
			// A bar is a textured rect under 5 high and over 20 wide. Each text whose rect holds
			// the bar's centre counts, so a text under two bars is listed twice.
			if (bar.texture != null && bar.position.height < 5.0f && bar.position.width > 20.0f)
			{
				struck.AddRange(GUI.Drawn.FindAll(text => text.text != null && text.position.Contains(bar.position.center)).Select(text => text.text));
			}
		}
		return struck;
	}

	static bool Wooden(BoatScript boat)
	{
		return boat.m_objectType == ObjectType.BoatWoodenSmall || boat.m_objectType == ObjectType.BoatWoodenMedium
			|| boat.m_objectType == ObjectType.BoatWoodenLarge;
	}

	static bool Good(BoatScript boat)
	{
		return boat.m_objectType != ObjectType.BadBoat;
	}

	[Fact]
	public void ThreeMissionsOnePerDifficultyCountSunkBoatsAndPayWhenDone()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		game.Press("Play");
		game.Press("StartGame");
		// These default lines match what the later tests get from ActiveMission:Medium 3 and
		// ActiveMission:Hard 7.
		Assert.Equal(new List<string> { "[Easy] Sink 3 boats (0/3)", "[Medium] Two-boat throws: 1 (0/1)", "[Hard] Sink 10 wooden boats in all (0/10)" },
			game.ActiveMissions());
		Assert.Contains("Sink 3 boats (0/3)", game.VisibleTexts());

		game.Press("PreGameMissionPlayButton");
		// One throw can sink more than one boat, so sunk may pass 3 while the line caps its count
		// at the target. For example, from 2, a throw that sinks two reads 3/3.
		for (int sunk = 0; sunk < 3; )
		{
			sunk += ThrowAt(game, Good).FindAll(hit => hit.m_wasSunk).Count;
			Assert.StartsWith("[Easy] Sink 3 boats (" + Math.Min(sunk, 3) + "/3)", game.ActiveMissions()[0]);
		}
		Assert.Equal("[Easy] Sink 3 boats (3/3) (done)", game.ActiveMissions()[0]);
		Assert.Contains("Sink 3 boats (3/3)", game.VisibleTexts());
		Assert.Equal(1, PlayerPrefs.GetInt("MissionComplete0:0", 0));

		game.ThrowAwayStones();
		game.Press("GameOverFinishButton");
		Assert.Equal(State.ResultsPageMissions, game.State());
		Assert.True(game.WaitUntil(() => game.State() != State.ResultsPageMissions, 10.0f));
		Assert.Equal(20, PlayerPrefs.GetInt("CoinTotal", 0));
		game.NoExceptions();
	}

	[Fact]
	public void RedBoatsWoodenBoatsAndTwoBoatThrowsCountForTheirMissions()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1), ("ActiveMission:Easy", 2), ("ActiveMission:Medium", 3), ("ActiveMission:Hard", 7));
		game.ToPlaying();

		List<NutScript.HitRecord> hits = ThrowAt(game, Wooden);
		Assert.True(hits.Count == 1 && hits[0].m_wasSunk);
		Assert.Equal(new List<string> { "[Easy] Sink 2 red boats (0/2)", "[Medium] Two-boat throws: 1 (0/1)", "[Hard] Sink 10 wooden boats in all (1/10)" },
			game.ActiveMissions());

		hits = ThrowAt(game, boat => boat.m_colourName == "Red");
		Assert.True(hits.Count == 1 && hits[0].m_wasSunk);
		Assert.Equal(new List<string> { "[Easy] Sink 2 red boats (1/2)", "[Medium] Two-boat throws: 1 (0/1)", "[Hard] Sink 10 wooden boats in all (1/10)" },
			game.ActiveMissions());

		hits = ThrowAt(game, Good, 2);
		Assert.True(hits.Count == 2 && hits.TrueForAll(hit => hit.m_wasSunk));
		Assert.Equal("[Medium] Two-boat throws: 1 (1/1) (done)", game.ActiveMissions()[1]);
		game.NoExceptions();
	}

	[Fact]
	public void ScoreCurledThrowsAndWavesCountForTheirMissions()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1), ("ActiveMission:Easy", 1), ("ActiveMission:Medium", 4), ("ActiveMission:Hard", 6));
		game.ToPlaying();
		// Wave 1 already counts when play starts, so the wave mission begins at 1/2.
		Assert.Equal("[Hard] Reach wave 2 (1/2)", game.ActiveMissions()[2]);

		List<NutScript.HitRecord> hits = ThrowAt(game, Good);
		Assert.True(hits.Count == 1 && hits[0].m_wasSunk);
		// The points for a sunk boat are not fixed here, so the expected line takes the score from
		// the level.
		Assert.Equal(new List<string> { "[Easy] Score 100 points in a game (" + game.Level.GetScore() + "/100)",
			"[Medium] Sink 2 boats with a curled stone (0/2)", "[Hard] Reach wave 2 (1/2)" }, game.ActiveMissions());

		// The straight throw above left the curled count at 0; only this bent throw moves it.
		hits = ThrowAt(game, Good, 1, Curl);
		Assert.True(hits.Count == 1 && hits[0].m_wasSunk);
		Assert.Equal("[Medium] Sink 2 boats with a curled stone (1/2)", game.ActiveMissions()[1]);

		Assert.True(game.WaitUntil(() => game.Values()["wave"] == "Spring Afternoon", 60.0f));
		Assert.Equal("[Hard] Reach wave 2 (2/2) (done)", game.ActiveMissions()[2]);
		game.NoExceptions();
	}

	[Fact]
	public void ALoneMissionIsStruckThroughOnItsOwnLineAndPaid()
	{
		// Every level of Medium mission 3 and Hard mission 6 done once: no level is left to play.
		List<(string, int)> prefs = new List<(string, int)> { ("TutorialLevelPlayed", 1), ("ActiveMission:Easy", 1), ("ActiveMission:Medium", 3), ("ActiveMission:Hard", 6) };
		for (int level = 0; level < 5; level++)
		{
			prefs.Add(("MissionComplete3:" + level, 1));
			prefs.Add(("MissionComplete6:" + level, 1));
		}
		GameSession game = TestGame.Start(prefs.ToArray());
		game.ToPlaying();
		Assert.Equal(new List<string> { "[Easy] Score 100 points in a game (0/100)" }, game.ActiveMissions());

		// The score is put in the game's own way: the results, not the throwing, are under test.
		game.Level.IncrementScore(100);
		game.ThrowAwayStones();
		game.Press("GameOverFinishButton");
		Assert.True(game.WaitUntil(() => StruckThrough().Contains("Score 100 points in a game (100/100)"), 5.0f), string.Join(" | ", StruckThrough()));
		Assert.True(game.WaitUntil(() => game.State() != State.ResultsPageMissions, 10.0f));
		Assert.Equal(20, PlayerPrefs.GetInt("CoinTotal", 0));
		game.NoExceptions();
	}

	[Fact]
	public void ADifficultyWhoseMissionsAreAllLockedIsLeftOutOfTheGame()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		foreach (MissionScript mission in UnityEngine.Object.FindObjectsOfType(typeof(MissionScript)))
		{
			// Before the game starts, every Hard mission is set to unlock only after 10 games
			// played. The assertion below expects none of them to be offered.
			if (mission.m_diffcult == MissionScript.Difficulty.Hard)
			{
				mission.m_unlockOnThisStat = StatId.TotalNumGamesPlayed;
				mission.m_unlockOnThisStatValue = 10;
			}
		}
		game.ToPlaying();
		Assert.Equal(new List<string> { "[Easy] Sink 3 boats (0/3)", "[Medium] Two-boat throws: 1 (0/1)" }, game.ActiveMissions());
		game.NoExceptions();
	}

	[Fact]
	public void AKeptMissionCarriesItsCountIntoTheNextGame()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1), ("ActiveMission:Easy", 0), ("ActiveMission:Medium", 3));
		game.ToPlaying();
		Assert.Equal("[Hard] Sink 10 wooden boats in all (0/10)", game.ActiveMissions()[2]);
		// Hard had no pref, so the game chose 7 and stored it.
		Assert.Equal(7, PlayerPrefs.GetInt("ActiveMission:Hard", -1));

		ThrowAt(game, Wooden);
		Assert.Equal("[Hard] Sink 10 wooden boats in all (1/10)", game.ActiveMissions()[2]);
		game.ThrowAwayStones();
		game.Press("GameOverFinishButton");
		Assert.True(game.WaitUntil(() => game.State() == State.ResultsPageScoreSummary, 30.0f));
		game.Settle(3.0f);
		game.Press("FinishResultsButton");

		game.ToPlaying();
		// The second game shows the kept mission at 1/10 rather than starting it again at 0/10.
		Assert.Equal("[Hard] Sink 10 wooden boats in all (1/10)", game.ActiveMissions()[2]);
		game.NoExceptions();
	}
}
