/*
 * Builds the background object library. Each scenery, screen and popup template is registered
 * under its own name by Lib, and Set groups those names into the named sets; BuildManagers later
 * hands both lists to the library object. BuildLibrary must run after BuildPrefabs, because the
 * shop, results and bonus screens take s_coinShowerPrefab. It also needs s_panel and the button
 * textures from Build. Screen roots get a BackgroundObjectScript through ScreenRoot and carry
 * their pieces as children placed by Text and Button. Popups put their UIElementScript on the root
 * itself.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The background object library: the scenery, every screen the atmospheres bring on and every
/// popup LevelControllerScript brings on, plus the named sets of them. Screen roots sit at the
/// origin with their pieces at screen fractions (x from the left, y from the top); popup roots
/// are themselves the element. No two buttons of one screen overlap.
/// </summary>
public static partial class SceneBuilder
{
	/// <summary>
	/// Each entry's name is its prefab's name, and the sets below refer to entries by that name, so
	/// renaming a template means changing its Set too.
	/// </summary>
	static List<BackgroundObjectLibraryScript.BackgroundObjectData> s_library;
	static List<BackgroundObjectSetScript> s_sets;

	static void BuildLibrary()
	{
		s_library = new List<BackgroundObjectLibraryScript.BackgroundObjectData>();
		s_sets = new List<BackgroundObjectSetScript>();

		// The two lake entries are built the same way and differ only in name.
		Lib(Lake("LakeBackground"));
		Lib(Lake("EveningBackground"));

		Lib(Frontend("FrontendMenu", "Stone Skimmer"));
		Lib(Frontend("FrontendTutorialMenu", "Stone Skimmer - tap Play to learn"));
		// The arguments are the screen name, the name of its OK button and the body text.
		Lib(Tutorial("TutorialIntroText", "TutotialIntroOK", "Welcome to the lake! Skim stones across the water to sink the boats."));
		Lib(Tutorial("TutorialSkimStonesText", "TutorialSkimStonesOK", "Swipe up from the stone to throw it. Fast, low throws skim; slow ones sink."));
		Lib(Tutorial("TutorialCurlText", "TutorialUseCurlOK", "Bend your swipe to curl the stone. Sink 2 boats to finish the lesson."));
		Lib(Tutorial("TutorialAwardCoinsText", "TutorialAwardCoinsOK", "Well done! Here are some coins to spend."));
		Lib(Tutorial("TutorialUpgradesText", "TutorialUpgradesOK", "Spend coins on upgrades before each game."));
		// Built inline because this hint has only a text and no button.
		GameObject hint = ScreenRoot("TutorialSkimHint");
		Text(hint, "HintText", 0.5f, 0.1f, 0.8f, 0.08f, "Swipe up from the stone");
		Lib(hint);
		Lib(Upgrades("UpgradesScreen", false));
		Lib(Upgrades("TutorialUpgradesScreen", true));
		Lib(Shop());
		Lib(Options());
		Lib(Pause());
		Lib(GameOver());
		Lib(MissionResults());
		Lib(ScoreCountdown());
		Lib(CelebrateRank());
		Lib(ScoreSummary());

		// The popups are registered after the screens. No set below names any of them.
		BuildPopups();

		// Each set here holds exactly one entry. Only TutorialUpgradesText uses the same string
		// for the set and its entry.
		Set("Lake", "LakeBackground");
		Set("EveningLake", "EveningBackground");
		Set("Frontend", "FrontendMenu");
		Set("FrontendTutorial", "FrontendTutorialMenu");
		Set("TutorialIntro", "TutorialIntroText");
		Set("TutorialSkimStones", "TutorialSkimStonesText");
		Set("TutorialCurl", "TutorialCurlText");
		Set("TutorialSkimWave", "TutorialSkimHint");
		Set("TutorialAwardCoins", "TutorialAwardCoinsText");
		Set("TutorialUpgradesText", "TutorialUpgradesText");
		Set("TutorialUpgrades", "TutorialUpgradesScreen");
		Set("Upgrades", "UpgradesScreen");
		Set("Shop", "ShopScreen");
		Set("Options", "OptionsScreen");
		Set("Pause", "PauseScreen");
		Set("GameOver", "GameOverScreen");
		Set("ResultsMissions", "MissionResultsScreen");
		Set("ResultsCountdown", "ScoreCountdownScreen");
		Set("ResultsRank", "CelebrateRankScreen");
		Set("ResultsSummary", "ScoreSummaryScreen");
	}

	/// <summary>
	/// The popups LevelControllerScript (and the tutorial upgrades screen) bring on by name.
	/// </summary>
	static void BuildPopups()
	{
		// A top-left counter whose text starts at "0".
		GameObject money = Popup("MoneyUIPopup", 0.1f, 0.06f, 0.16f, 0.07f, "0");
		Lib(money);

		// The strikethrough texture is s_panel, and the popup draws in front with NormalFront.
		GameObject missionComplete = Popup("MissionCompleteUIPopup", 0.5f, 0.22f, 0.8f, 0.08f, "");
		UIElementScript mc = missionComplete.GetComponent<UIElementScript>();
		mc.m_strikethroughTexture = s_panel;
		mc.m_drawOrder = UIElementScript.DrawOrder.NormalFront;
		Lib(missionComplete);

		GameObject missionList = ScreenRoot("MissionListUIPopup");
		missionList.AddComponent<MissionListPopupScript>();
		Text(missionList, "MissionTitle", 0.5f, 0.3f, 0.4f, 0.06f, "Missions");
		// MissionLine1 to MissionLine3 sit at y 0.38, 0.46 and 0.54, below the title at 0.3. Each
		// 0.07 high line leaves a 0.01 gap to the next.
		for (int i = 1; i <= 3; i++)
		{
			Text(missionList, "MissionLine" + i, 0.5f, 0.3f + 0.08f * i, 0.8f, 0.07f, "").m_strikethroughTexture = s_panel;
		}
		Lib(missionList);

		// The bar is a child whose UI call sets a local position of (0, 0.04) under the score
		// root. Screen pieces, by contrast, hang from roots at the origin.
		GameObject score = Popup("InGameScoreUI", 0.5f, 0.06f, 0.2f, 0.07f, "0");
		GameObject bar = Child(score, "ProgressBar", 0.0f, 0.0f);
		UI(bar, 0.0f, 0.04f, 0.2f, 0.02f, "", s_panel);
		bar.AddComponent<ScoreProgressUIScript>();
		Lib(score);

		// The object is named InGamePauseButton but reports the button name "Pause".
		Lib(PopupButton("InGamePauseButton", "Pause", 0.93f, 0.08f, 0.1f, 0.09f, "II"));

		GameObject day = Popup("DayProgressUI", 0.5f, 0.14f, 0.06f, 0.06f, "");
		UIElementScript dial = day.GetComponent<UIElementScript>();
		dial.m_keepAspectRatio = true;
		dial.m_texture = s_panel;
		day.AddComponent<DayProgressUIScript>();
		// The label is a child at local (0, 0.067) under the dial, with no texture.
		UI(Child(day, "Text", 0.0f, 0.0f), 0.0f, 0.067f, 0.5f, 0.07f, "", null);
		Lib(day);

		Lib(Popup("BonusRoundUI", 0.5f, 0.25f, 0.4f, 0.1f, "Bonus round! Unlimited stones"));

		Lib(PopupButton("PreGameMissionPlayButton", "PreGameMissionPlayButton", 0.5f, 0.72f, 0.24f, 0.1f, "Play"));

		GameObject bonus = ScreenRoot("BonusRoundCompletePopup");
		BonusRoundCountupUIScript countup = bonus.AddComponent<BonusRoundCountupUIScript>();
		// The countup screen shares the one coin shower prefab with the shop and results screens.
		countup.m_coinShowerPrefab = s_coinShowerPrefab;
		Text(bonus, "BonusTitle", 0.5f, 0.3f, 0.5f, 0.08f, "Ducks sunk");
		Text(bonus, "BonusCountupText", 0.5f, 0.4f, 0.3f, 0.1f, "");
		Lib(bonus);

		GameObject missed = ScreenRoot("TutorialScreenStoneMissed");
		// Off to the left: it stays up until tapped, over whatever screen comes next.
		Text(missed, "MissedText", 0.2f, 0.47f, 0.36f, 0.08f, "Missed! Swipe faster and lower to skim.");
		// Spans x 0.02 to 0.14 and y 0.51 to 0.59, just below the message, which ends at y 0.51.
		Button(missed, "TutorialMissedStoneResume", 0.08f, 0.55f, 0.12f, 0.08f, "OK");
		Lib(missed);

		// Unlike InGamePauseButton, these two report their own object names: Skip as
		// SkipResultsButton and Play as "Play".
		Lib(PopupButton("SkipResultsButton", "SkipResultsButton", 0.88f, 0.9f, 0.16f, 0.09f, "Skip"));
		Lib(PopupButton("PlayButton", "Play", 0.5f, 0.88f, 0.2f, 0.09f, "Play"));
	}

	/// <summary>
	/// The lake scenery. Its water pieces are tagged for the water option: the "on" ones are
	/// removed while the water is off and the "off" ones while it is on.
	/// </summary>
	static GameObject Lake(string name)
	{
		GameObject lake = Prefab(name);
		BackgroundObjectScript bos = lake.AddComponent<BackgroundObjectScript>();
		Anim(bos);
		// Both offsets are set after Anim, because Anim replaces m_animIn and m_animOut with new
		// instances and would discard earlier values.
		bos.m_animIn.offsetToOffscreenPos = new Vector3(0.0f, -1.0f, 0.0f);
		bos.m_animOut.offsetToOffscreenPos = new Vector3(0.0f, -1.0f, 0.0f);
		// Quality's default removal list names Wateronhigh and Offonlower, the tags of
		// HighQualityWater and Ripples here. Shore is Untagged and appears in neither list.
		Scenery(lake, "HighQualityWater", "Wateronhigh");
		Scenery(lake, "LowQualityWater", "Wateronlow");
		Scenery(lake, "Ripples", "Offonlower");
		Scenery(lake, "StillWater", "Offonhigher");
		Scenery(lake, "Shore", "Untagged");
		return lake;
	}

	static void Scenery(GameObject parent, string name, string tag)
	{
		// The child is made at local (0, 0) and gets its own copy of the shared material.
		GameObject go = Child(parent, name, 0.0f, 0.0f);
		go.tag = tag;
		go.AddComponent<MeshRenderer>().material = new Material(s_material);
	}

	static GameObject Frontend(string name, string title)
	{
		GameObject menu = ScreenRoot(name);
		// Only the title overrides the font size, setting 48.
		Text(menu, "Title", 0.5f, 0.12f, 0.7f, 0.1f, title).m_fontSize = 48;
		// Play spans x 0.38 to 0.62. Shop (0.21 to 0.39) and Options (0.61 to 0.79) share a lower
		// row. Music sits at the top right, clear of the title's x range, which ends at 0.85.
		Button(menu, "Play", 0.5f, 0.62f, 0.24f, 0.1f, "Play");
		Button(menu, "Shop", 0.3f, 0.8f, 0.18f, 0.09f, "Shop");
		Button(menu, "Options", 0.7f, 0.8f, 0.18f, 0.09f, "Options");
		Button(menu, "MusicVolumeButton", 0.93f, 0.08f, 0.1f, 0.09f, "Music");
		return menu;
	}

	static GameObject Tutorial(string name, string okButton, string text)
	{
		GameObject screen = ScreenRoot(name);
		Text(screen, "TutorialText", 0.5f, 0.3f, 0.8f, 0.25f, text);
		// Every tutorial screen puts its OK button at the same spot, under a tall text block
		// spanning y 0.175 to 0.425.
		Button(screen, okButton, 0.5f, 0.75f, 0.2f, 0.1f, "OK");
		return screen;
	}

	/// <summary>
	/// Three rows of three choices (score multiplier, stone type, stone count), the coins left
	/// after them ("Total"), and Back and Play. The tutorial copy only lets the stone count be
	/// picked; its Play comes as the "PlayButton" popup.
	/// </summary>
	static GameObject Upgrades(string name, bool tutorial)
	{
		GameObject screen = ScreenRoot(name);
		UpgradesScreen us = screen.AddComponent<UpgradesScreen>();
		us.multiplierValues = new float[] { 1.0f, 2.0f, 3.0f };
		us.m_isTutorial = tutorial;
		// The tutorial turns off the multiplier and stone rows, so only the Bag row stays active.
		us.m_multiplierRowActive = !tutorial;
		us.m_stoneRowActive = !tutorial;

		Text(screen, "Title", 0.5f, 0.08f, 0.5f, 0.08f, tutorial ? "Buy a bigger bag: 3 stones" : "Upgrades");
		string[] rows = { "Score", "Stone", "Bag" };
		string[][] names =
		{
			new string[] { "Multiplier1", "Multiplier2", "Multiplier3" },
			new string[] { "Stone1Button", "Stone2Button", "Stone3Button" },
			new string[] { "NumStones1", "NumStones2", "NumStones3" },
		};
		// The prices come from the cost fields of the component just added. Nothing here sets
		// them, so they are whatever the component holds at build time.
		string[][] captions =
		{
			new string[] { "x1", "x2 (" + us.costOfMultipler2 + ")", "x3 (" + us.costOfMultipler3 + ")" },
			new string[] { "Plain", "Split 3 (" + us.costOfStoneType2 + ")", "Split 5 (" + us.costOfStoneType3 + ")" },
			new string[] { "1 stone", "3 stones (" + us.costOfNumStones2 + ")", "5 stones (" + us.costOfNumStones3 + ")" },
		};
		for (int r = 0; r < 3; r++)
		{
			// Rows sit at y 0.25, 0.42 and 0.59. Buttons are centred at x 0.38, 0.58 and 0.78; at
			// 0.18 wide they span 0.29 to 0.47, 0.49 to 0.67 and 0.69 to 0.87, leaving 0.02 gaps.
			float y = 0.25f + 0.17f * r;
			Text(screen, rows[r] + "Label", 0.14f, y, 0.16f, 0.08f, rows[r]);
			for (int c = 0; c < 3; c++)
			{
				Button(screen, names[r][c], 0.38f + 0.2f * c, y, 0.18f, 0.09f, captions[r][c]);
			}
		}
		if (tutorial)
		{
			// At (0.58, 0.59) the highlight sits on row 3, column 2, which is NumStones2 ("3
			// stones"), the choice the tutorial title names. At 0.2 by 0.11 it is slightly larger
			// than that 0.18 by 0.09 button, and it draws behind it in NormalBack.
			UI(Child(screen, "HighlightTexture", 0.0f, 0.0f), 0.58f, 0.59f, 0.2f, 0.11f, "", s_panel).m_drawOrder = UIElementScript.DrawOrder.NormalBack;
		}
		Text(screen, "CoinsLabel", 0.36f, 0.74f, 0.2f, 0.08f, "Coins left:");
		Text(screen, "Total", 0.56f, 0.74f, 0.2f, 0.08f, "");
		// Only the full screen gets Back and StartGame. The tutorial copy relies on the separate
		// PlayButton popup.
		if (!tutorial)
		{
			Button(screen, "UpgradesScreenBackToFrontendButton", 0.15f, 0.9f, 0.2f, 0.09f, "Back");
			Button(screen, "StartGame", 0.85f, 0.9f, 0.2f, 0.09f, "Play");
		}
		return screen;
	}

	/// <summary>
	/// Buy buttons in product order; each has its price and an "Owned" cover shown when disabled.
	/// </summary>
	static GameObject Shop()
	{
		GameObject screen = ScreenRoot("ShopScreen");
		ShopScreenScript shop = screen.AddComponent<ShopScreenScript>();
		shop.m_buttonNames = new string[] { "BuyCoins100", "BuyCoins500", "BuyCoins1500", "BuyUnlimited" };
		// Runs parallel to m_buttonNames. BuyUnlimited grants 0 coins through this array.
		shop.m_coinAmountPerButton = new int[] { 100, 500, 1500, 0 };
		shop.m_coinUISpawnerPrefab = s_coinShowerPrefab;
		shop.m_backButtonTexture = Tex("BackArrow");

		Text(screen, "Title", 0.5f, 0.12f, 0.5f, 0.1f, "Shop");
		string[] captions = { "100 coins", "500 coins", "1500 coins", "Unlimited coins" };
		// Buttons are centred at x 0.2, 0.4, 0.6 and 0.8. At 0.18 wide they leave 0.02 gaps.
		for (int i = 0; i < 4; i++)
		{
			GameObject button = Button(screen, shop.m_buttonNames[i], 0.2f + 0.2f * i, 0.4f, 0.18f, 0.12f, captions[i]).gameObject;
			UI(Child(button, "PriceText", 0.0f, 0.0f), 0.0f, 0.07f, 0.16f, 0.06f, "", null);
			// The Owned cover matches the button's 0.18 by 0.12 size and starts with its
			// UIElementScript disabled.
			UIElementScript owned = UI(Child(button, "Disabled", 0.0f, 0.0f), 0.0f, 0.0f, 0.18f, 0.12f, "Owned", s_panel);
			owned.m_drawOrder = UIElementScript.DrawOrder.NormalFront;
			owned.enabled = false;
		}
		Button(screen, "ShopDoneButton", 0.5f, 0.8f, 0.2f, 0.09f, "Done");
		return screen;
	}

	static GameObject Options()
	{
		GameObject screen = ScreenRoot("OptionsScreen");
		OptionsScreenScript options = screen.AddComponent<OptionsScreenScript>();
		options.waterButtonOnText = "Water effects: on";
		options.waterButtonOffText = "Water effects: off";
		Text(screen, "Title", 0.5f, 0.12f, 0.5f, 0.1f, "Options");
		// The caption starts empty. The on and off texts are stored on the options script.
		Button(screen, "ToggleWaterButton", 0.5f, 0.35f, 0.32f, 0.1f, "");
		Button(screen, "ShowCredits", 0.5f, 0.55f, 0.24f, 0.1f, "Credits");
		Button(screen, "LeaveOptionsScreen", 0.5f, 0.8f, 0.2f, 0.09f, "Back");
		return screen;
	}

	static GameObject Pause()
	{
		GameObject screen = ScreenRoot("PauseScreen");
		Text(screen, "Title", 0.5f, 0.15f, 0.5f, 0.1f, "Paused");
		Button(screen, "Resume", 0.25f, 0.8f, 0.18f, 0.09f, "Resume");
		Button(screen, "Retry", 0.5f, 0.8f, 0.18f, 0.09f, "Retry");
		Button(screen, "Quit", 0.75f, 0.8f, 0.18f, 0.09f, "Quit");
		return screen;
	}

	static GameObject GameOver()
	{
		GameObject screen = ScreenRoot("GameOverScreen");
		// The continue price is set here, and the button caption repeats 50 as literal text, so
		// the two must be changed together.
		screen.AddComponent<GameOverScreenScript>().m_numCoinsToContinue = 50;
		Text(screen, "Title", 0.5f, 0.25f, 0.6f, 0.1f, "Out of stones!");
		Button(screen, "GameOverContinueButton", 0.3f, 0.75f, 0.3f, 0.1f, "Continue (50 coins)");
		Button(screen, "GameOverFinishButton", 0.7f, 0.75f, 0.3f, 0.1f, "Finish");
		return screen;
	}

	static GameObject MissionResults()
	{
		GameObject screen = ScreenRoot("MissionResultsScreen");
		MissionResultsUIScript results = screen.AddComponent<MissionResultsUIScript>();
		results.m_coinUISpawnerPrefab = s_coinShowerPrefab;
		Text(screen, "Title", 0.5f, 0.15f, 0.5f, 0.1f, "Missions");
		for (int i = 1; i <= 3; i++)
		{
			// Mission1Text to Mission3Text sit at y 0.30, 0.42 and 0.54.
			Text(screen, "Mission" + i + "Text", 0.5f, 0.18f + 0.12f * i, 0.8f, 0.08f, "").m_strikethroughTexture = s_panel;
		}
		return screen;
	}

	static GameObject ScoreCountdown()
	{
		GameObject screen = ScreenRoot("ScoreCountdownScreen");
		ScoreCountdownUIScript countdown = screen.AddComponent<ScoreCountdownUIScript>();
		// A format string with two placeholders, {0} and {1}.
		countdown.m_scoreCountdownText = "Score: {0}  Left to bank: {1}";
		Text(screen, "Title", 0.5f, 0.15f, 0.5f, 0.1f, "Ranking up");
		Text(screen, "ScoreText", 0.5f, 0.3f, 0.8f, 0.08f, "");
		Text(screen, "RankText", 0.5f, 0.45f, 0.6f, 0.08f, "");
		GameObject bar = Child(screen, "ProgressBar", 0.0f, 0.0f);
		UI(bar, 0.5f, 0.6f, 0.5f, 0.04f, "", s_panel);
		bar.AddComponent<ScoreProgressUIScript>();
		return screen;
	}

	static GameObject CelebrateRank()
	{
		GameObject screen = ScreenRoot("CelebrateRankScreen");
		screen.AddComponent<CelebrateRankUIScript>().m_coinUISpawnerPrefab = s_coinShowerPrefab;
		Text(screen, "Title", 0.5f, 0.2f, 0.5f, 0.1f, "New rank!");
		Text(screen, "RankText", 0.5f, 0.4f, 0.6f, 0.1f, "");
		return screen;
	}

	static GameObject ScoreSummary()
	{
		GameObject screen = ScreenRoot("ScoreSummaryScreen");
		screen.AddComponent<ScoreResultsUIScript>().m_postToFacebookCompleteText = "Posted!";
		Text(screen, "Title", 0.5f, 0.1f, 0.5f, 0.08f, "Results");
		string[] lines = { "RankText", "ScoreText", "HighscoreText", "MissionsCompletedText", "Facebooktext" };
		for (int i = 0; i < lines.Length; i++)
		{
			// Five lines at y 0.25, 0.35, 0.45, 0.55 and 0.65, each 0.08 high.
			Text(screen, lines[i], 0.5f, 0.25f + 0.1f * i, 0.6f, 0.08f, "");
		}
		Button(screen, "PostToFacebookButton", 0.3f, 0.85f, 0.22f, 0.09f, "Share");
		Button(screen, "FinishResultsButton", 0.62f, 0.85f, 0.22f, 0.09f, "Continue");
		return screen;
	}

	// ---- helpers ----

	static GameObject ScreenRoot(string name)
	{
		// The root stays at the origin, so children placed at screen fractions keep those values
		// as their positions.
		GameObject go = Prefab(name);
		Anim(go.AddComponent<BackgroundObjectScript>());
		return go;
	}

	static void Anim(BackgroundObjectScript bos)
	{
		// Both parameter sets start as new default instances. Callers that customise them must do
		// so after this call.
		bos.m_animIn = new BackgroundObjectScript.AnimationParams();
		bos.m_animOut = new BackgroundObjectScript.AnimationParams();
	}

	static GameObject Popup(string name, float x, float y, float w, float h, string text)
	{
		GameObject go = ScreenRoot(name);
		// The root itself carries the UIElementScript with s_panel, so the popup is a single
		// element.
		UI(go, x, y, w, h, text, s_panel);
		return go;
	}

	static GameObject PopupButton(string name, string buttonName, float x, float y, float w, float h, string caption)
	{
		// With a null parent, Button makes a standalone prefab named name. m_buttonName is then
		// overwritten, so the object's name and its reported button name may differ.
		GameObject go = Button(null, name, x, y, w, h, caption).gameObject;
		go.GetComponent<ObjectButtonScript>().m_buttonName = buttonName;
		Anim(go.AddComponent<BackgroundObjectScript>());
		return go;
	}

	static void Lib(GameObject prefab)
	{
		BackgroundObjectLibraryScript.BackgroundObjectData data = new BackgroundObjectLibraryScript.BackgroundObjectData();
		// The entry takes the prefab's own name, which is the name given to Prefab or Button when
		// the template was made.
		data.name = prefab.name;
		data.backgroundObject = prefab;
		s_library.Add(data);
	}

	static void Set(string name, params string[] objects)
	{
		BackgroundObjectSetScript set = new BackgroundObjectSetScript();
		set.name = name;
		// The name array is stored as given. Names are not checked against the library here.
		set.backgroundObjectList = objects;
		s_sets.Add(set);
	}
}
