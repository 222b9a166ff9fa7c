/*
 * Builds the game's own manager objects and the data they run on. BuildGame makes the
 * object-reference, wave, mission, rank and level-controller objects in that order, fills each
 * from the helpers below and from the class's static prefab fields, then places it. Waves builds
 * the wave list through Wave and Lanes, AddMissions adds mission components through Mission, and
 * Atmospheres builds one atmosphere per type through Atmos and Steal. The helpers only create and
 * fill objects and keep no state between calls.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's own data: the level controller, the waves, the object references, the missions,
/// the ranks and the atmospheres.
///
/// Waves, in play order: "Spring Morning" (ends after 8 boats), "Spring Afternoon" (ends at 300
/// points, with a rubber ring and a whirlpool), "Spring Evening" (ends after 10 boats, with a
/// splitter, a fountain and a barrel ramp, on the evening lake) and "Bonus Round" (unlimited
/// stones, duck boats worth coins), then round again. "Tutorial Skim" is the first game's lesson.
/// </summary>
public static partial class SceneBuilder
{
	static void BuildGame()
	{
		GameObject references = Prefab("ObjectReferences");
		// ToArray copies the object types gathered so far, so a type added to s_objectTypes after
		// this line does not reach the reference list.
		references.AddComponent<ObjectReferenceScript>().m_objectTypeReferenceList = s_objectTypes.ToArray();
		Place(references);

		GameObject waves = Prefab("WaveManager");
		WaveManagerScript wm = waves.AddComponent<WaveManagerScript>();
		// Each name matches the m_name of one WaveScript from Waves; "Tutorial Skim" is in the
		// WaveListScript array but not in this list.
		wm.m_waveList = new string[] { "Spring Morning", "Spring Afternoon", "Spring Evening", "Bonus Round" };
		// Four entries, as many as m_waveList has.
		wm.m_bonusScores = new int[] { 100, 300, 600, 1000 };
		wm.m_warningPrefab = s_warningPrefab;
		wm.m_allowPointsToCaryOver = true;
		// An empty array rather than null, so the map starts with no entries.
		wm.m_nextSpawnObjectMapEntry = new WaveManagerScript.NextSpawnObjectMapEntry[0];
		// The weights add up to 100: 40 for yellow and 30 each for green and red. The "Red" name
		// here is the one the SinkRed mission's boatColourName matches.
		wm.m_boatColourList = new WaveManagerScript.BoatColour[]
		{
			Colour("Yellow", new Color(1.0f, 0.9f, 0.2f), 40),
			Colour("Green", new Color(0.2f, 0.8f, 0.2f), 30),
			Colour("Red", new Color(0.9f, 0.1f, 0.1f), 30),
		};
		waves.AddComponent<WaveListScript>().m_waveList = Waves();
		Place(waves);

		GameObject missions = Prefab("MissionManager");
		MissionManagerScript mm = missions.AddComponent<MissionManagerScript>();
		// numLevels is 5, and every per-level array in this file, the coin rewards and each
		// mission's targets, has five entries; keep them in step when changing it.
		mm.numLevels = 5;
		mm.m_CoinRewardForLevel = new int[] { 20, 40, 60, 80, 100 };
		AddMissions(missions);
		Place(missions);

		GameObject ranks = Prefab("RankManager");
		// The XP jumps double from rank to rank (200, 400, 800, 1600), and the coin rewards rise
		// with them.
		ranks.AddComponent<RankManagerScript>().m_rankList = new RankManagerScript.Rank[]
		{
			Rank("Pebble", 200, 50),
			Rank("Skipper", 400, 100),
			Rank("Ripple Maker", 800, 150),
			Rank("Lake Legend", 1600, 300),
		};
		Place(ranks);

		GameObject level = Prefab("LevelController");
		LevelControllerScript lc = level.AddComponent<LevelControllerScript>();
		lc.nutPrefab = s_stonePrefabs;
		lc.stoneCounterUIPrefab = s_stoneCounterPrefab;
		lc.scorePopupUIPrefab = s_scorePopupPrefab;
		lc.m_coinUISpawnerPrefab = s_coinShowerPrefab;
		lc.stoneHitNoBoatsEffectPrefab = s_missSplashPrefab;
		lc.m_scorePopupSpeedList = new float[] { 1.0f, 1.5f, 2.0f };
		lc.delayBeforeSpawningNewNut = 1.0f;
		lc.maxNumStones = 5;
		lc.timeOnIntroScreen = 1.5f;
		lc.m_numGamesToTriggerRating = 3;
		lc.m_rateThisAppTitle = "Enjoying the lake?";
		lc.m_rateThisAppBodyText = "Please take a moment to rate the game.";
		Place(level);
	}

	static WaveManagerScript.BoatColour Colour(string name, Color colour, int probability)
	{
		WaveManagerScript.BoatColour c = new WaveManagerScript.BoatColour();
		c.m_colourName = name;
		c.m_colour = colour;
		c.m_probability = probability;
		return c;
	}

	static RankManagerScript.Rank Rank(string name, int jump, int coins)
	{
		RankManagerScript.Rank r = new RankManagerScript.Rank();
		r.m_name = name;
		r.m_xpJump = jump;
		r.m_coinReward = coins;
		return r;
	}

	/// <summary>
	/// The tutorial comes last in the returned array, after the four waves that m_waveList names in
	/// play order.
	/// </summary>
	static WaveScript[] Waves()
	{
		WaveScript tutorial = Wave("Tutorial Skim", "Learn to skim", AtmosphereType.TutorialSkimStones, 1.0f, 1.5f,
			Lanes(3, ObjectType.BoatPaperLarge, 5, ObjectType.BoatPaperLarge, 7, ObjectType.BoatPaperLarge));
		// The tutorial gets no boat count or score target; instead it is flagged to finish once
		// all its missions are complete.
		tutorial.m_isTutotialWave = true;
		tutorial.m_finishWhenAllMissionsAreComplete = true;

		WaveScript morning = Wave("Spring Morning", "Day 1 - Morning", AtmosphereType.SpringMorning, 1.5f, 2.5f,
			Lanes(1, ObjectType.BoatPaperLarge, 3, ObjectType.BoatPaperMedium, 5, ObjectType.BoatWoodenLarge,
				7, ObjectType.BoatPaperSmall, 9, ObjectType.BoatWoodenMedium));
		morning.m_totalNumBoats = 8;
		// The chance of a bad boat rises through the day: 10 here, 20 in the afternoon, 25 in the
		// evening. The bonus round leaves it at whatever Wave sets, which is nothing.
		morning.m_probabilityOfBadBoat = 10;
		morning.m_timeBeforeDayProgress = 1.0f;

		WaveScript afternoon = Wave("Spring Afternoon", "Day 1 - Afternoon", AtmosphereType.SpringMidday, 1.5f, 2.5f,
			Lanes(1, ObjectType.BoatPaperMedium, 2, RubberRingType, 3, ObjectType.BoatWoodenSmall, 5, ObjectType.BoatPaper,
				6, WhirlpoolType, 7, ObjectType.BoatMetalLarge, 9, ObjectType.BoatWoodenMedium));
		afternoon.m_totalScore = 300;
		afternoon.m_probabilityOfBadBoat = 20;
		afternoon.m_timeBeforeDayProgress = 1.0f;

		// Lane 10 holds the barrel ramp, the highest lane any wave uses; lane 11 stays empty in
		// every wave.
		WaveScript evening = Wave("Spring Evening", "Day 1 - Evening", AtmosphereType.SpringEvening, 2.0f, 3.0f,
			Lanes(1, ObjectType.BoatWood, 3, ObjectType.BoatMetalMedium, 4, SplitterType, 5, ObjectType.BoatPaperSmall,
				7, ObjectType.Boatall, 8, FountainType, 9, ObjectType.BoatMetalSmall, 10, BarrelRampType));
		evening.m_totalNumBoats = 10;
		evening.m_probabilityOfBadBoat = 25;
		evening.m_timeBeforeDayProgress = 1.0f;

		WaveScript bonus = Wave("Bonus Round", "Bonus round", AtmosphereType.Bonus, 2.0f, 3.0f,
			Lanes(3, ObjectType.MoneyBoat, 5, ObjectType.MoneyBoat, 7, ObjectType.MoneyBoat, 9, ObjectType.MoneyBoat));
		// With unlimited stones, this wave ends on its total of 6 boats.
		bonus.m_unlimitedStones = true;
		bonus.m_totalNumBoats = 6;

		return new WaveScript[] { morning, afternoon, evening, bonus, tutorial };
	}

	/// <summary>
	/// Fills the fields all waves share: spawn delays of 0.5 to 4 seconds before the first boat and
	/// 0.5 to 2 between boats, one bad boat at a time with a 1.2 speed modifier, and empty
	/// moving-object and background-set lists. Callers then set the end condition and the bad-boat
	/// chance.
	/// </summary>
	static WaveScript Wave(string name, string title, AtmosphereType atmosphere, float minSpeed, float maxSpeed, ObjectType[] lanes)
	{
		WaveScript w = new WaveScript();
		w.m_name = name;
		w.m_title = title;
		w.m_atmosphereType = atmosphere;
		w.m_activeBoatRows = lanes;
		w.m_minBoatSpeed = minSpeed;
		w.m_maxBoatSpeed = maxSpeed;
		w.m_minStartSpawnDelay = 0.5f;
		w.m_maxStartSpawnDelay = 4.0f;
		w.m_minBoatSpawnDelay = 0.5f;
		w.m_maxBoatSpawnDelay = 2.0f;
		w.m_maxNumberOfBadBoatsActive = 1;
		w.m_badBoatSpeedModifier = 1.2f;
		w.m_movingObjectList = new MovingObjectScript[0];
		w.m_backgroundObjectSets = new string[0];
		return w;
	}

	/// <summary>
	/// The 11 lanes, empty but for the given (lane, type) pairs.
	/// </summary>
	static ObjectType[] Lanes(params object[] pairs)
	{
		// Eleven rows, one per lane, all set to Nothing first so that lanes not named stay empty.
		ObjectType[] rows = new ObjectType[11];
		for (int i = 0; i < rows.Length; i++)
		{
			rows[i] = ObjectType.Nothing;
		}
		for (int i = 0; i < pairs.Length; i += 2)
		{
			// Lanes are numbered from 1. For example, Lanes(3, X, 5, Y) sets rows[2] to X and
			// rows[4] to Y. A lane outside 1 to 11 throws IndexOutOfRangeException, an odd
			// argument count runs past the end of pairs, and a lane given twice keeps its last
			// type.
			rows[(int)pairs[i] - 1] = (ObjectType)pairs[i + 1];
		}
		return rows;
	}

	/// <summary>
	/// The missions, every mission script at least once, in component order, which gives their
	/// saved indices: 0 SinkBoats, 1 ReachScore, 2 SinkRed (Easy); 3 Combo, 4 Curl (kept across
	/// games), 5 SingleStone (Medium); 6 ReachWave, 7 SinkWooden (kept across games) (Hard); then
	/// the tutorial's own "TutorialSinkBoats". A game picks one per difficulty at random among the
	/// least completed, unless PlayerPrefs "ActiveMission:Easy" (Medium, Hard) names an index.
	/// </summary>
	static void AddMissions(GameObject go)
	{
		// The SinkBoats and TutorialSinkBoats missions share this one array, so a change to it
		// affects both. It holds the nine sized paper, wooden and metal boats, leaving out
		// BoatPaper, BoatWood, Boatall and MoneyBoat, which the waves also spawn.
		ObjectType[] boats =
		{
			ObjectType.BoatPaperSmall, ObjectType.BoatPaperMedium, ObjectType.BoatPaperLarge,
			ObjectType.BoatWoodenSmall, ObjectType.BoatWoodenMedium, ObjectType.BoatWoodenLarge,
			ObjectType.BoatMetalSmall, ObjectType.BoatMetalMedium, ObjectType.BoatMetalLarge,
		};

		// Reordering these Mission calls or inserting one shifts the saved indices listed above. A
		// stored ActiveMission index would then pick a different mission.
		MissionTotalBoatsSunkScript sink = Mission<MissionTotalBoatsSunkScript>(go, "SinkBoats", "Sink @ boats", MissionScript.Difficulty.Easy);
		sink.numBoatsToSinkForLevel = new int[] { 3, 5, 8, 12, 20 };
		sink.objectTypeList = boats;

		MissionReachScoreScript score = Mission<MissionReachScoreScript>(go, "ReachScore", "Score @ points in a game", MissionScript.Difficulty.Easy);
		score.targetScoreForLevel = new int[] { 100, 250, 500, 1000, 2000 };

		MissionSinkColouredBoatsScript red = Mission<MissionSinkColouredBoatsScript>(go, "SinkRed", "Sink @ red boats", MissionScript.Difficulty.Easy);
		red.targetAmountForLevel = new int[] { 2, 3, 5, 8, 12 };
		// Matches the "Red" entry of m_boatColourList set in BuildGame.
		red.boatColourName = "Red";

		MissionComboScript combo = Mission<MissionComboScript>(go, "Combo", "Two-boat throws: @", MissionScript.Difficulty.Medium);
		combo.targetNumCombosForLevel = new int[] { 1, 2, 3, 5, 8 };

		MissionSinkWithCurlScript curl = Mission<MissionSinkWithCurlScript>(go, "Curl", "Sink @ boats with a curled stone", MissionScript.Difficulty.Medium);
		curl.targetAmountForLevel = new int[] { 2, 4, 6, 10, 15 };
		curl.m_persistentAcrossGames = true;
		// Each mission kept across games names its own stat: the curl count here, the wooden-boat
		// count for SinkWooden below.
		curl.m_statId = StatId.MissionTotalNumBoatsSunkWithCurl;

		MissionScoreWithSingleStoneScript single = Mission<MissionScoreWithSingleStoneScript>(go, "SingleStone", "Score @ with one stone", MissionScript.Difficulty.Medium);
		single.targetAmountForLevel = new int[] { 50, 100, 200, 400, 800 };

		MissionReachWaveScript wave = Mission<MissionReachWaveScript>(go, "ReachWave", "Reach wave @", MissionScript.Difficulty.Hard);
		wave.targetWaveForLevel = new int[] { 2, 3, 4, 5, 6 };
		wave.startNumStones = 0;

		MissionTotalBoatsSunkScript wooden = Mission<MissionTotalBoatsSunkScript>(go, "SinkWooden", "Sink @ wooden boats in all", MissionScript.Difficulty.Hard);
		wooden.numBoatsToSinkForLevel = new int[] { 10, 20, 30, 50, 80 };
		wooden.objectTypeList = new ObjectType[] { ObjectType.BoatWoodenSmall, ObjectType.BoatWoodenMedium, ObjectType.BoatWoodenLarge };
		wooden.m_persistentAcrossGames = true;
		wooden.m_statId = StatId.MissionTotalNumWoodenBoatsSunk;

		MissionTotalBoatsSunkScript lesson = Mission<MissionTotalBoatsSunkScript>(go, "TutorialSinkBoats", "Sink @ boats", MissionScript.Difficulty.Easy);
		// The target is 2 at every level, so the lesson asks the same of any player.
		lesson.numBoatsToSinkForLevel = new int[] { 2, 2, 2, 2, 2 };
		lesson.objectTypeList = boats;
		lesson.m_isTutorialMission = true;
	}

	/// <summary>
	/// Adds the mission as a new component on go and sets its name, description and difficulty. The
	/// order of these calls is the component order that fixes each mission's index.
	/// </summary>
	static T Mission<T>(GameObject go, string name, string description, MissionScript.Difficulty difficulty) where T : MissionScript
	{
		T m = go.AddComponent<T>();
		m.m_name = name;
		m.m_description = description;
		m.m_diffcult = difficulty;
		return m;
	}

	/// <summary>
	/// One atmosphere per AtmosphereType that the level controller and the waves ask for. Menus
	/// keep the day lake; pause and game over keep whatever is up ("KeepCurrent"), game over less
	/// the shop that it may come back from ("-Shop").
	/// </summary>
	static Atmosphere[] Atmospheres()
	{
		Color day = new Color(0.55f, 0.75f, 0.95f);
		Color noon = new Color(0.5f, 0.8f, 1.0f);
		Color dusk = new Color(0.85f, 0.5f, 0.35f);
		AudioClip menuMusic = Clip("MenuMusic");
		AudioClip dayMusic = Clip("DayMusic");
		AudioClip eveningMusic = Clip("EveningMusic");
		AudioClip bonusMusic = Clip("BonusMusic");

		// In each Atmos call, the string after the music is the incidental collection and the rest
		// are background object sets. Each AtmosphereType appears once, 24 in all, including the
		// five that the waves use.
		return new Atmosphere[]
		{
			Atmos(AtmosphereType.Frontend, day, menuMusic, "Day", "Lake", "Frontend"),
			Atmos(AtmosphereType.FrontendTutorial, day, menuMusic, "Day", "Lake", "FrontendTutorial"),
			Atmos(AtmosphereType.UpgradesScreen, day, menuMusic, "Day", "Lake", "Upgrades"),
			Atmos(AtmosphereType.ShopScreen, day, menuMusic, "Day", "Lake", "Shop"),
			Atmos(AtmosphereType.OptionsScreen, day, menuMusic, "Day", "Lake", "Options"),
			Atmos(AtmosphereType.TutorialIntroText, day, menuMusic, "Day", "Lake", "TutorialIntro"),
			Atmos(AtmosphereType.TutorialSkimStonesText, day, menuMusic, "Day", "Lake", "TutorialSkimStones"),
			Atmos(AtmosphereType.TutorialCurlText, day, menuMusic, "Day", "Lake", "TutorialCurl"),
			Atmos(AtmosphereType.TutorialSkimStones, day, dayMusic, "Day", "Lake", "TutorialSkimWave"),
			Atmos(AtmosphereType.TutorialAwardCoinsText, day, menuMusic, "Day", "Lake", "TutorialAwardCoins"),
			Atmos(AtmosphereType.TutorialUpgradesText, day, menuMusic, "Day", "Lake", "TutorialUpgradesText"),
			Atmos(AtmosphereType.TutorialUpgrades, day, menuMusic, "Day", "Lake", "TutorialUpgrades"),
			Atmos(AtmosphereType.SpringMorning, day, dayMusic, "Day", "Lake"),
			Atmos(AtmosphereType.SpringMidday, noon, dayMusic, "Day", "Lake"),
			Atmos(AtmosphereType.SpringEvening, dusk, eveningMusic, "Evening", "EveningLake"),
			Atmos(AtmosphereType.Bonus, noon, bonusMusic, "Day", "Lake"),
			Steal(Atmos(AtmosphereType.PauseScreen, day, null, "", "KeepCurrent", "Pause")),
			Atmos(AtmosphereType.GameOver, day, menuMusic, "", "KeepCurrent", "-Shop", "GameOver"),
			Atmos(AtmosphereType.GameOverWithContinue, day, menuMusic, "", "KeepCurrent", "-Shop", "GameOver"),
			Atmos(AtmosphereType.ResultsPageStandard, day, menuMusic, "Day", "Lake"),
			Atmos(AtmosphereType.ResultsPageMission, day, menuMusic, "Day", "Lake", "ResultsMissions"),
			Atmos(AtmosphereType.ResultsPageScoreCountdown, day, menuMusic, "Day", "Lake", "ResultsCountdown"),
			Atmos(AtmosphereType.ResultsPageCelebrateRank, day, menuMusic, "Day", "Lake", "ResultsRank"),
			Atmos(AtmosphereType.ResultsPageScoreSummary, day, menuMusic, "Day", "Lake", "ResultsSummary"),
		};
	}

	static Atmosphere Atmos(AtmosphereType type, Color sky, AudioClip music, string incidentals, params string[] sets)
	{
		Atmosphere a = new Atmosphere();
		a.m_atmosphereType = type;
		a.m_skyColour = sky;
		// Color times a float scales alpha too. For example, the day sky (0.55, 0.75, 0.95, 1)
		// gives water of (0.33, 0.45, 0.57, 0.6).
		a.m_waterColour = sky * 0.6f;
		a.m_lightColour = Color.white;
		// The light follows the sky's blue: 0.95 by day, 1.0 at noon and 0.35 at dusk, so the
		// evening lake is the darkest.
		a.m_lightIntensity = sky.b;
		a.m_effectLightColour = sky;
		a.m_effectLightIntensity = 0.3f;
		a.m_backgroundMusic = music;
		a.m_musicCrossfadesInto = true;
		a.m_incidentalCollection = incidentals;
		a.m_backgroundPrefabs = new BackgroundObjectLibraryScript.BackgroundObjectData[0];
		a.m_windVelocity = Vector3.zero;
		a.m_backgroundObjectSetList = sets;
		return a;
	}

	/// <summary>
	/// The pause screen keeps the music and the lighting of the game under it.
	/// </summary>
	static Atmosphere Steal(Atmosphere a)
	{
		a.m_stealPreviousMusic = true;
		a.m_stealPreviousAtmosphereLighting = true;
		return a;
	}

	static AudioClip Clip(string name)
	{
		// A clip that only carries a name; this name is what GameSession.Scenery prints for
		// playing music.
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}
}
