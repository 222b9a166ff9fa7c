using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using State = LevelControllerScript.State;

/// <summary>
/// Stones thrown at the boats and obstacles of the waves, by real swipes aimed ahead of the
/// moving boats with a small model of a quick throw's flight.
/// </summary>
public class SkimTests
{
	const float Dt = GameSession.FrameTime;

	/// <summary>
	/// Job 5: a quick straight swipe flies straight and skims until the stone slows down, a bent
	/// one curls it, and a short one throws it so steeply that it sinks where it lands.
	/// </summary>
	[Fact]
	public void SwipeThrowsStraightOrCurledAndTheStoneSkimsOrSinks()
	{
		GameSession game = StartPlaying(0, "NumStones3");

		ThrowWhen(game, (h, at) => h.Count == 0, 30.0f, 0);
		List<Vector3[]> straight = Flight(game);
		Assert.All(straight, s => Assert.Equal(0.0f, s[0].x, 2));
		Assert.True(Bounces(straight) >= 3);
		Assert.True(straight[straight.Count - 1][0].z > 5.0f);
		Assert.True(Flat(straight[straight.Count - 1][1]) < 2.0f);

		foreach (float bend in new float[] { 60.0f, -60.0f })
		{
			ThrowWhen(game, (h, at) => h.Count == 0, 30.0f, 0, bend);
			List<Vector3[]> curled = Flight(game);
			Vector3 first = curled[0][1], last = curled[curled.Count - 1][1];
			float turn = Mathf.Atan2(last.x, last.z) - Mathf.Atan2(first.x, first.z);
			Assert.True(Mathf.Abs(first.x) < 0.3f && Bounces(curled) >= 3);
			// A swipe bowed to the left ends turning right, and curls the stone right.
			Assert.True(turn * Mathf.Sign(bend) > 0.3f, "turned by " + turn);
		}

		Assert.True(game.WaitUntil(() => Waiting(game) != null, 3.0f));
		Vector3 at = game.StoneOnScreen().Value;
		game.Swipe(at.x, at.y, at.x, at.y + 125.0f);
		List<Vector3[]> steep = Flight(game);
		Assert.Equal(0, Bounces(steep));
		Assert.InRange(Flat(steep[steep.Count - 1][1]), 2.0f, 3.0f);
		Assert.Equal(1, game.Level.GetNumStonesLeft());
		game.NoExceptions();
	}

	/// <summary>
	/// Job 6 and the hit order: a frog eats the stone, costing it; a stone passing through two
	/// boats sinks both for points x (boats it hit before + 1) x the x2 upgrade, with "xN" popups
	/// and the wave's coins, its first hit bringing the next stone at once; a miss costs a stone.
	/// </summary>
	[Fact]
	public void StonesSinkBoatsForPointsTimesHitsTimesMultiplierAndMissesCostStones()
	{
		GameSession game = StartPlaying(0, "Multiplier2", "NumStones2");
		Assert.Equal(3, game.Level.GetNumStonesLeft());

		List<GameObjectScript> frog = ThrowWhen(game, (h, at) => h.Count > 0 && h[0].m_objectType == ObjectType.BadBoat);
		NutScript eaten = Stones()[0];
		Gone(game, eaten);
		Assert.InRange(eaten.transform.position.z, frog[0].transform.position.z - 0.8f, frog[0].transform.position.z + 0.3f);
		Assert.False(frog[0].GetIsDestroyed());
		Assert.Equal(2, game.Level.GetNumStonesLeft());

		List<GameObjectScript> pair = ThrowWhen(game, (h, at) => h.Count == 2 && IsBoat(h[0]) && IsBoat(h[1]));
		NutScript stone = Stones()[0];
		BoatScript first = (BoatScript)pair[0], second = (BoatScript)pair[1];
		Gone(game, first);
		Assert.Equal(first.numPointsForSinking * 1 * 2, game.Level.GetScore());
		Assert.NotNull(Waiting(game));
		Gone(game, second);
		int score = first.numPointsForSinking * 1 * 2 + second.numPointsForSinking * 2 * 2;
		Assert.Equal(score, game.Level.GetScore());
		game.Frame();
		Assert.Contains("x1", game.VisibleTexts());
		Assert.Contains("x2", game.VisibleTexts());
		Assert.Equal(1 * 1 + 1 * 2, (int)Field(Field(game.Level, "m_currentWave"), "m_numCoinsAwarded"));

		int stones = game.Level.GetNumStonesLeft();
		Gone(game, stone);
		ThrowWhen(game, (h, at) => h.Count == 0);
		NutScript missed = Stones()[0];
		Gone(game, missed);
		Assert.Equal(stones - 1, game.Level.GetNumStonesLeft());
		Assert.Equal(score, game.Level.GetScore());
		game.NoExceptions();
	}

	/// <summary>
	/// Job 7: a Stone2Button stone that sinks a boat splits into 3, a Stone3Button one into 5, fanned
	/// out by their split angles, none splitting again.
	/// </summary>
	[Fact]
	public void SplitterStonesSplitIntoThreeOrFivePiecesWhenTheySinkABoat()
	{
		foreach ((string upgrade, NutScript.StoneType type) in new[] { ("Stone2Button", NutScript.StoneType.Splitter3), ("Stone3Button", NutScript.StoneType.Splitter5) })
		{
			GameSession game = StartPlaying(0, upgrade);
			Assert.Equal(type, Waiting(game).m_stoneType);
			List<GameObjectScript> hit = ThrowWhen(game, (h, at) => h.Count == 1 && IsBoat(h[0]));
			NutScript stone = Stones()[0];
			float a = (type == NutScript.StoneType.Splitter3) ? stone.m_splitter3AngleD : stone.m_splitter5AngleD;
			float[] wanted = (type == NutScript.StoneType.Splitter3) ? new float[] { -a, 0.0f, a } : new float[] { -2.0f * a, -a, 0.0f, a, 2.0f * a };
			Gone(game, hit[0]);
			game.Frame();

			List<NutScript> flying = Stones();
			List<float> fan = flying.ConvertAll(n => Heading(n.rigidbody.velocity) - Heading(stone.rigidbody.velocity));
			fan.Sort();
			Assert.Equal(wanted.Length, fan.Count);
			for (int i = 0; i < wanted.Length; i++)
			{
				Assert.Equal(wanted[i], fan[i], 0);
			}
			Assert.All(flying, n => Assert.Equal(NutScript.StoneType.Default, n.m_stoneType));
			game.NoExceptions();
		}
	}

	/// <summary>
	/// Job 8: the morning's boats start on their lanes, of the lane's type or a frog (hidden by
	/// its "!" warning at first), paper ones coloured; a boat that crosses is replaced; after 8
	/// the afternoon follows, its title on the day-progress popup, with its ring and whirlpool.
	/// </summary>
	[Fact]
	public void WavesSpawnBoatsOnTheirLanesThatCrossAndRespawnUntilTheNextWave()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		game.Press("Play");
		Assert.True(game.Tap("StartGame"));
		WaveManagerScript waves = game.Level.m_waveManager;
		WaveScript morning = waves.GetCurrentWave();
		Dictionary<int, BoatScript> lanes = new Dictionary<int, BoatScript>();
		foreach (BoatScript boat in Floating())
		{
			lanes.Add(boat.m_layerNumber, boat);
			ObjectType type = morning.m_activeBoatRows[boat.m_layerNumber - 1];
			Assert.True(boat.m_objectType == type || boat.m_objectType == ObjectType.BadBoat);
			Assert.Equal(boat.m_isColoured, waves.m_boatColourList.Any(c => c.m_colourName == boat.m_colourName));
		}
		Assert.Equal(5, lanes.Count);
		BoatScript frog = (BoatScript)Floating().Find(b => b.m_objectType == ObjectType.BadBoat);
		Assert.True(game.WaitUntil(() => game.VisibleTexts().Contains("!"), 1.0f));
		Assert.False(frog.renderer.enabled);

		game.Settle(4.0f);
		game.Press("PreGameMissionPlayButton");
		Assert.True(game.WaitUntil(() => game.State() == State.Playing, 5.0f));
		Assert.True(frog.renderer.enabled);
		Assert.DoesNotContain("!", game.VisibleTexts());

		Assert.True(game.WaitUntil(() => waves.GetNumBoatsThatReachedOtherSide() > 0, 20.0f));
		int crossed = lanes.Single(kv => kv.Value == null).Key;
		Assert.Contains(Floating(), b => b.m_layerNumber == crossed);

		Assert.True(game.WaitUntil(() => game.State() != State.Playing, 40.0f));
		Assert.Equal(State.WaitingForLevelComplete, game.State());
		Assert.Equal(morning.m_totalNumBoats, waves.GetNumBoatsThatReachedOtherSide());
		Assert.True(game.WaitUntil(() => game.VisibleTexts().Contains("Day 1 - Afternoon"), 3.0f));
		Assert.Equal("Spring Afternoon", waves.GetCurrentWave().m_name);
		Assert.True(game.WaitUntil(() => game.State() == State.Playing, 5.0f));
		Assert.Contains(Floating(), g => g is RubberRingScript && g.m_layerNumber == 2);
		Assert.Contains(Floating(), g => g is WhirlpoolScript && g.m_layerNumber == 6);
		game.NoExceptions();
	}

	/// <summary>
	/// Job 9: with x3, a hit below 100 points earns no stone, the one taking the score to 100 adds
	/// one, the next none; the best score stays when a later game (Retry) scores less, and after
	/// a restart.
	/// </summary>
	[Fact]
	public void BonusStoneAtTheScoreThresholdAndTheBestScoreIsKept()
	{
		GameSession game = StartPlaying(0, "Multiplier3");
		ThrowWhen(game, (h, at) => h.Count == 1 && IsBoat(h[0]) && Points(h[0]) * 3 < 100);
		Assert.True(game.WaitUntil(() => game.Level.GetScore() > 0, 3.0f));
		Assert.Equal(1, game.Level.GetNumStonesLeft());
		int score = game.Level.GetScore();
		ThrowWhen(game, (h, at) => h.Count == 1 && IsBoat(h[0]) && score + Points(h[0]) * 3 >= 100);
		Assert.True(game.WaitUntil(() => game.Level.GetScore() > score, 3.0f));
		Assert.Equal(2, game.Level.GetNumStonesLeft());
		score = game.Level.GetScore();
		ThrowWhen(game, (h, at) => h.Count == 1 && IsBoat(h[0]) && score + Points(h[0]) * 3 < 300);
		Assert.True(game.WaitUntil(() => game.Level.GetScore() > score, 3.0f));
		Assert.Equal(2, game.Level.GetNumStonesLeft());
		int best = game.Level.GetScore();
		Assert.Equal(best.ToString(), game.Values()["best"]);

		game.Press("Pause");
		game.Press("Retry");
		game.Press("PreGameMissionPlayButton");
		Assert.True(game.WaitUntil(() => game.State() == State.Playing, 5.0f));
		Assert.Equal(0, game.Level.GetScore());
		ThrowWhen(game, (h, at) => h.Count == 1 && IsBoat(h[0]) && Points(h[0]) * 3 < best);
		Assert.True(game.WaitUntil(() => game.Level.GetScore() > 0, 3.0f));
		Assert.Equal(best.ToString(), game.Values()["best"]);

		game.Press("Pause");
		game.Press("Quit");
		game = TestGame.Restart();
		Assert.Equal(best.ToString(), game.Values()["best"]);
		game.NoExceptions();
	}

	/// <summary>
	/// Job 8, the bonus wave (by the game's start-wave switch): a miss costs nothing, under "∞";
	/// ducks pay 5 coins x the stone's hits, credited in full by the count-up (4 ducks parked in a
	/// row and sunk by one stone make 5 + 10 + 15 + 20 = 50, so each shower coin carries 2).
	/// </summary>
	[Fact]
	public void BonusWaveHasUnlimitedStonesAndCountsUpTheDuckCoins()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		WaveManagerScript.SetOverrideStartWave(3);
		game.ToPlaying();
		WaveManagerScript waves = game.Level.m_waveManager;
		Assert.Contains("∞", game.VisibleTexts());

		ThrowWhen(game, (h, at) => h.Count == 0, 5.0f, 0);
		NutScript missed = Stones()[0];
		Gone(game, missed);
		Assert.True(game.WaitUntil(() => Waiting(game) != null, 0.3f));
		Assert.Equal(1, game.Level.GetNumStonesLeft());

		Dictionary<int, float> speeds = new Dictionary<int, float>();
		Assert.True(game.WaitUntil(() =>
		{
			foreach (BoatScript duck in UnityEngine.Object.FindObjectsOfType(typeof(BoatScript)))
			{
				if (Mathf.Abs(duck.transform.position.x) < 0.25f && !speeds.ContainsKey(duck.m_layerNumber))
				{
					speeds[duck.m_layerNumber] = duck.wayPointMovement.m_speed;
					duck.wayPointMovement.m_speed = 0.0f;
				}
			}
			return speeds.Count == 4;
		}, 20.0f));
		ThrowWhen(game, (h, at) => h.Count == 4, 1.0f, 0);
		Assert.True(game.WaitUntil(() => waves.GetNumBoatsSunkThisWave() == 4, 3.0f));
		Assert.Equal(5 + 10 + 15 + 20, (int)Field(Field(game.Level, "m_currentWave"), "m_numCoinsAwarded"));

		foreach (BoatScript duck in UnityEngine.Object.FindObjectsOfType(typeof(BoatScript)))
		{
			duck.wayPointMovement.m_speed = speeds[duck.m_layerNumber];
		}
		Assert.True(game.WaitUntil(() => game.State() == State.LevelCompleteBonusRoundCountup, 20.0f));
		Assert.Equal(2, waves.GetNumBoatsThatReachedOtherSide());
		Assert.True(game.WaitUntil(() => game.VisibleTexts().Contains("Ducks sunk"), 3.0f));
		Assert.True(game.WaitUntil(() => game.State() == State.LevelComplete, 20.0f));
		Assert.Equal(50, GameDataScript.GetInstance().GetNumCoins());
		Assert.Equal("Spring Morning", waves.GetCurrentWave().m_name);
		game.NoExceptions();
	}

	/// <summary>
	/// Job 10: the afternoon's rubber ring turns the stone by its bounce angle and its whirlpool
	/// pushes it along the line from its centre; the evening's fountain throws it up at 45
	/// degrees at the same speed, and its splitter blasts the boats near it (sunk, no points) and
	/// splits the stone in two halves flying on at its speed.
	/// </summary>
	[Fact]
	public void ObstaclesDeflectBendLiftOrBlast()
	{
		GameSession game = StartPlaying(1, "NumStones3");
		RubberRingScript ring = (RubberRingScript)Floating().Find(g => g is RubberRingScript);
		ThrowWhen(game, (h, at) => h.Count == 1 && h[0] == ring);
		List<Vector3[]> flight = Flight(game, ring);
		int i = Kick(flight);
		Assert.Equal(ring.m_bounceAngleD, Mathf.Abs(Heading(flight[i][1]) - Heading(flight[i - 1][1])), 1);
		Assert.Equal(Flat(flight[i - 1][1]), Flat(flight[i][1]), 2);

		GameObjectScript pool = Floating().Find(g => g is WhirlpoolScript);
		ThrowWhen(game, (h, at) => h.Count == 1 && h[0] == pool);
		flight = Flight(game, pool);
		i = Kick(flight);
		Vector3 push = flight[i][1] - flight[i - 1][1], outward = flight[i][0] - flight[i][2];
		Assert.Equal(0.0f, Mathf.Sin((Heading(push) - Heading(outward)) * Mathf.Deg2Rad), 2);

		game = StartPlaying(2, "NumStones3");
		List<GameObjectScript> lift = ThrowWhen(game, (h, at) => h.Count == 1 && h[0] is FountainScript);
		flight = Flight(game, lift[0]);
		i = Kick(flight);
		Assert.Equal(45.0f, Mathf.Atan2(flight[i][1].y, Flat(flight[i][1])) * Mathf.Rad2Deg, 1);
		Assert.Equal((flight[i - 1][1] + Physics.gravity * Dt).magnitude, flight[i][1].magnitude, 2);

		List<GameObjectScript> blast = ThrowWhen(game, (h, at) => h.Count == 1 && h[0] is SplitterScript
			&& Floating().Exists(g => IsBoat(g) && Vector3.Distance(at(g), at(h[0])) < 2.2f), 20.0f);
		SplitterScript splitter = (SplitterScript)blast[0];
		WaveManagerScript waves = game.Level.m_waveManager;
		int sunk = waves.GetNumBoatsSunkThisWave();
		List<NutScript> thrown = Stones();
		float speed = 0.0f;
		List<GameObjectScript> near = new List<GameObjectScript>();
		for (int f = 0; f < 60 && !splitter.GetIsDestroyed(); f++)
		{
			near = Floating().FindAll(g => IsBoat(g) && Vector3.Distance(g.transform.position, splitter.transform.position) < splitter.m_blastRadius - 0.1f);
			speed = Flat(thrown[0].rigidbody.velocity);
			game.Frame();
		}
		Assert.NotEmpty(near);
		Assert.All(near, g => Assert.True(g.GetIsDestroyed()));
		Assert.True(waves.GetNumBoatsSunkThisWave() - sunk >= near.Count);
		Assert.Equal(0, game.Level.GetScore());

		// Its two halves fly on at the stone's speed, and are counted in and out of the lake.
		game.Frame();
		List<NutScript> halves = Stones().FindAll(n => !thrown.Contains(n));
		Assert.Equal(2, halves.Count);
		Assert.All(halves, h => Assert.Equal(speed, Flat(h.rigidbody.velocity), 1));
		Assert.True(game.WaitUntil(() => Stones().Count == 0, 10.0f));
		Assert.Equal(0, game.Level.GetCurrentSessionData().m_numStonesInScene);
		game.NoExceptions();
	}

	/// <summary>
	/// Rule: a first stone only dents a strength-2 boat, yet counts the hit (the next boat it
	/// sinks scores x2) and earns the next stone; a second stone sinks it for its points.
	/// </summary>
	[Fact]
	public void StrongBoatNeedsTwoStonesAndTheDentCountsAsAHit()
	{
		GameSession game = StartPlaying(1, "NumStones2");
		List<GameObjectScript> hits = ThrowWhen(game, (h, at) => h.Count == 2 && IsBoat(h[0]) && h[0].strength == 2 && IsBoat(h[1]));
		BoatScript metal = (BoatScript)hits[0], next = (BoatScript)hits[1];
		NutScript first = Stones()[0];
		Assert.True(game.WaitUntil(() => first.GetNumBoatsHit() == 1, 3.0f));
		Assert.False(metal.GetIsDestroyed());
		Assert.Equal(1, metal.GetHealth());
		Assert.Equal(0, game.Level.GetScore());
		Assert.NotNull(Waiting(game));
		Gone(game, next);
		Assert.Equal(next.numPointsForSinking * 2, game.Level.GetScore());

		int score = game.Level.GetScore();
		ThrowWhen(game, (h, at) => h.Count == 1 && h[0] == metal);
		Gone(game, metal);
		Assert.Equal(score + metal.numPointsForSinking, game.Level.GetScore());
		game.NoExceptions();
	}

	/// <summary>
	/// Rule: a boat sunk by one stone ignores a second touching it in the same step (the waiting
	/// stone set down on it as the thrown one arrives): sunk and scored once.
	/// </summary>
	[Fact]
	public void SunkBoatIgnoresASecondStoneInTheSameStep()
	{
		GameSession game = StartPlaying(0, "NumStones2");
		List<GameObjectScript> hits = ThrowWhen(game, (h, at) => h.Count == 1 && IsBoat(h[0]) && h[0].m_layerNumber == 9);
		BoatScript boat = (BoatScript)hits[0];
		NutScript thrown = Stones()[0];
		Assert.True(game.WaitUntil(() => Waiting(game) != null, 1.5f));
		NutScript laid = Waiting(game);
		// Round all lanes to the end of the boat's lane away from the thrown stone.
		float lane = boat.transform.position.z;
		float side = -Mathf.Sign(thrown.transform.position.x - boat.transform.position.x);
		foreach (Vector3 p in new[] { new Vector3(side * 30.0f, 0.3f, -4.0f), new Vector3(side * 30.0f, 0.3f, lane) })
		{
			laid.transform.position = p;
			game.Frame();
		}
		Assert.False(boat.GetIsDestroyed());
		Vector3 last = boat.transform.position;
		for (int i = 0; i < 30 && !boat.GetIsDestroyed(); i++)
		{
			Bounds path = thrown.collider.bounds;
			path.Encapsulate(thrown.collider.bounds.max + thrown.rigidbody.velocity * Dt);
			path.Encapsulate(thrown.collider.bounds.min + thrown.rigidbody.velocity * Dt);
			Bounds box = boat.collider.bounds;
			box.center += boat.transform.position - last;
			last = boat.transform.position;
			if (path.Intersects(box))
			{
				laid.transform.position = new Vector3(box.center.x + side * 0.4f, 0.3f, lane);
			}
			game.Frame();
		}
		Assert.True(boat.GetIsDestroyed());
		Assert.Equal(1, thrown.GetNumBoatsHit() + laid.GetNumBoatsHit());
		Assert.Equal(boat.numPointsForSinking, game.Level.GetScore());
		Assert.Equal(1, game.Level.m_waveManager.GetNumBoatsSunkThisWave());
		game.NoExceptions();
	}

	// ---- helpers ----

	/// <summary>
	/// A fresh game of a player who has done the tutorial, with 500 coins, starting at the given
	/// wave (the game's own start-wave switch) with the given upgrades picked, up to Playing.
	/// </summary>
	static GameSession StartPlaying(int wave, params string[] upgrades)
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1), ("CoinTotal", 500));
		WaveManagerScript.SetOverrideStartWave(wave);
		game.Press("Play");
		foreach (string upgrade in upgrades)
		{
			game.Press(upgrade);
		}
		game.Press("StartGame");
		game.Press("PreGameMissionPlayButton");
		Assert.True(game.WaitUntil(() => game.State() == State.Playing, 5.0f));
		return game;
	}

	// Boats and obstacles on the water.
	static List<GameObjectScript> Floating()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(GameObjectScript)).Cast<GameObjectScript>()
			.Where(g => !(g is NutScript) && !g.GetIsDestroyed()).ToList();
	}

	// The stones in flight.
	static List<NutScript> Stones()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(NutScript)).Cast<NutScript>()
			.Where(n => !n.GetIsDestroyed() && !n.rigidbody.IsSleeping()).ToList();
	}

	static NutScript Waiting(GameSession game)
	{
		GameObject stone = game.WaitingStone();
		return stone != null ? stone.GetComponent<NutScript>() : null;
	}

	/// <summary>
	/// A quick swipe (300 pixels) throwing the stone along dir on the water, or null when it would
	/// slant enough to drag the stone sideways.
	/// </summary>
	static Vector3[] SwipeFor(Vector3 stone, Vector3 dir)
	{
		Vector3 c = Camera.main.transform.position, from = Camera.main.WorldToScreenPoint(stone), to = from;
		for (float length = 4.0f; (to - from).magnitude < 300.0f && length < 40.0f; length += 0.5f)
		{
			to = Camera.main.WorldToScreenPoint(c + (stone - c) * (c.y / (c.y - stone.y)) + dir * length);
		}
		bool steady = to.y > from.y && Mathf.Abs(to.x - from.x) < (to.y - from.y) * 0.45f;
		return steady ? new Vector3[] { from, to } : null;
	}

	/// <summary>
	/// How far a quick throw's stone has gone after each frame: 10 units a second from the stone's
	/// height, bouncing until it would slow below 2.
	/// </summary>
	static List<float> Glide(float height)
	{
		List<float> gone = new List<float>();
		float y = height, vy = 0.0f, speed = 10.0f, distance = 0.0f;
		while (gone.Count < 90)
		{
			if (y <= 0.1f && vy < 0.0f)
			{
				if (speed * 0.7f < 2.0f)
				{
					break;
				}
				speed *= 0.7f;
				vy = -vy * 0.8f;
			}
			vy -= 9.81f * Dt;
			y += vy * Dt;
			distance += speed * Dt;
			gone.Add(distance);
		}
		return gone;
	}

	/// <summary>
	/// What a quick throw along dir will pass within margin of, in order, up to the first that
	/// ends the stone (a frog, or an obstacle that destroys stones); objects are their bounds' centre, extents and step a frame (x and z), and
	/// the stone leaves 11 frames after the swipe starts.
	/// </summary>
	static List<GameObjectScript> Predict(Vector3 stone, Vector3 dir, List<float> gone, List<(GameObjectScript gos, float[] box)> objects, float margin, out int first)
	{
		List<(int, GameObjectScript)> hits = new List<(int, GameObjectScript)>();
		foreach ((GameObjectScript gos, float[] box) in objects)
		{
			for (int n = 0; n < gone.Count; n++)
			{
				float z = stone.z + dir.z * gone[n] - box[1] - box[5] * (11 + n);
				if (z > box[3] + margin)
				{
					break;
				}
				if (z > -box[3] - margin && Math.Abs(stone.x + dir.x * gone[n] - box[0] - box[4] * (11 + n)) < box[2] + margin)
				{
					hits.Add((n, gos));
					break;
				}
			}
		}
		hits.Sort((p, q) => p.Item1.CompareTo(q.Item1));
		first = (hits.Count > 0) ? hits[0].Item1 : 0;
		int end = hits.FindIndex(h => h.Item2 is BoatScript ? !IsBoat(h.Item2) : h.Item2.GetDestroysNut());
		return hits.GetRange(0, (end < 0) ? hits.Count : end + 1).ConvertAll(h => h.Item2);
	}

	/// <summary>
	/// Runs frames until a quick throw in some direction (the straightest first) would hit what
	/// wanted accepts (the objects in order; at tells where an object will be at the first hit)
	/// and pass well clear of the rest, then makes it; returns the objects it should hit. Fails if
	/// no such throw came up within maxSeconds, while Playing.
	/// </summary>
	static List<GameObjectScript> ThrowWhen(GameSession game, Func<List<GameObjectScript>, Func<GameObjectScript, Vector3>, bool> wanted, float maxSeconds = 30.0f, int maxAngle = 30, float bend = 0.0f)
	{
		Dictionary<GameObjectScript, Vector3> last = new Dictionary<GameObjectScript, Vector3>();
		for (int i = 0; i < maxSeconds / Dt; i++)
		{
			List<(GameObjectScript, float[])> objects = new List<(GameObjectScript, float[])>();
			bool known = true;
			foreach (GameObjectScript gos in Floating())
			{
				known &= last.ContainsKey(gos);
				Vector3 step = last.ContainsKey(gos) ? gos.transform.position - last[gos] : Vector3.zero;
				last[gos] = gos.transform.position;
				Bounds b = gos.collider.bounds;
				objects.Add((gos, new float[] { b.center.x, b.center.z, b.extents.x, b.extents.z, step.x, step.z }));
			}
			if (game.State() != State.Playing)
			{
				break;
			}
			NutScript stone = Waiting(game);
			if (known && stone != null)
			{
				Vector3 s = stone.transform.position;
				List<float> gone = Glide(s.y);
				for (int a = 0; a <= maxAngle; a++)
				{
					float angle = (a % 2 == 0 ? a : -a - 1) * Mathf.Deg2Rad;
					Vector3 dir = new Vector3(Mathf.Sin(angle), 0.0f, Mathf.Cos(angle));
					List<GameObjectScript> hits = Predict(s, dir, gone, objects, 0.0f, out int first);
					Func<GameObjectScript, Vector3> at = g =>
					{
						float[] box = objects.Find(o => o.Item1 == g).Item2;
						return new Vector3(box[0] + box[4] * (11 + first), 0.0f, box[1] + box[5] * (11 + first));
					};
					List<GameObjectScript> near = wanted(hits, at) ? Predict(s, dir, gone, objects, 0.5f, out int _) : null;
					Vector3[] swipe = (near != null && near.Count == hits.Count && near.TrueForAll(hits.Contains)) ? SwipeFor(s, dir) : null;
					if (swipe != null)
					{
						game.Swipe(swipe[0].x, swipe[0].y, swipe[1].x, swipe[1].y, 0.3f, bend);
						return hits;
					}
				}
			}
			game.Frame();
		}
		Assert.Fail("no such throw came up");
		return null;
	}

	/// <summary>
	/// The thrown stone's position and velocity, and the watched object's position, each frame
	/// until the stone is gone.
	/// </summary>
	static List<Vector3[]> Flight(GameSession game, GameObjectScript watch = null)
	{
		NutScript stone = Stones()[0];
		List<Vector3[]> samples = new List<Vector3[]>();
		for (int i = 0; i < 150 && !stone.GetIsDestroyed(); i++)
		{
			Vector3 at = (watch != null) ? watch.transform.position : Vector3.zero;
			samples.Add(new Vector3[] { stone.transform.position, stone.rigidbody.velocity, at });
			game.Frame();
		}
		Assert.True(stone.GetIsDestroyed());
		return samples;
	}

	/// <summary>
	/// The first frame whose velocity neither gravity nor a water bounce (restitution 0.7 along,
	/// 0.8 up) explains: where something knocked the stone.
	/// </summary>
	static int Kick(List<Vector3[]> flight)
	{
		Vector3 g = Physics.gravity * Dt;
		for (int i = 1; i < flight.Count; i++)
		{
			Vector3 v = flight[i - 1][1], now = flight[i][1];
			Vector3 bounced = new Vector3(v.x * 0.7f, -v.y * 0.8f, v.z * 0.7f);
			if ((now - v - g).magnitude > 0.01f && (now - bounced - g).magnitude > 0.01f)
			{
				return i;
			}
		}
		Assert.Fail("nothing knocked the stone");
		return -1;
	}

	static void Gone(GameSession game, GameObjectScript gos)
	{
		Assert.True(game.WaitUntil(() => gos.GetIsDestroyed(), 3.0f), gos.name + " stays");
	}

	static int Bounces(List<Vector3[]> flight)
	{
		return Enumerable.Range(1, flight.Count - 1).Count(i => flight[i - 1][1].y < 0.0f && flight[i][1].y > 0.0f);
	}

	static float Heading(Vector3 v)
	{
		return Mathf.Atan2(v.x, v.z) * Mathf.Rad2Deg;
	}

	static int Points(GameObjectScript boat)
	{
		return ((BoatScript)boat).numPointsForSinking;
	}

	static float Flat(Vector3 v)
	{
		return new Vector2(v.x, v.z).magnitude;
	}

	static bool IsBoat(GameObjectScript gos)
	{
		return gos is BoatScript && gos.m_objectType != ObjectType.BadBoat;
	}

	static object Field(object o, string name)
	{
		return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);
	}
}
