/*
 * Drives the upgrades screen through TestGame sessions, each starting from a fresh PlayerPrefs
 * file with the tutorial flag set and a chosen coin total. CoinsLeft reads the balance from the
 * text after "Coins left:", so each test follows the running balance as picks change. The saved
 * CoinTotal changes only on StartGame, and the started game then shows the chosen stone count,
 * stone type and multiplier.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The upgrades screen before each game: what the picks cost, when Play turns into Shop, and the
/// game they start.
/// </summary>
public class UpgradesTests
{
	[Fact]
	public void PicksCostCoinsAndPlayStartsWithTheChosenStones()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1), ("CoinTotal", 150));
		game.Press("Play");
		Assert.Equal(LevelControllerScript.State.UpgradesScreen, game.State());
		Assert.Equal("150", CoinsLeft(game));

		game.Press("Multiplier2");
		// Multiplier2 costs 40, so 150 - 40 = 110; Stone2Button then takes another 40, leaving 70.
		Assert.Equal("110", CoinsLeft(game));
		game.Press("Stone2Button");
		Assert.Equal("70", CoinsLeft(game));
		game.Press("NumStones3");
		// NumStones3 costs 100, taking 70 below zero to -30, so StartGame leaves the visible
		// buttons and the list holds "Shop(off)".
		Assert.Equal("-30", CoinsLeft(game));
		Assert.Contains("Shop(off)", game.VisibleButtons());
		Assert.DoesNotContain("StartGame", game.VisibleButtons());
		game.Press("NumStones2");
		// Picking NumStones2 replaces NumStones3 rather than adding to it: it costs 40, so 70 - 40
		// = 30.
		Assert.Equal("30", CoinsLeft(game));

		game.Press("StartGame");
		Assert.Equal(LevelControllerScript.State.Start, game.State());
		Assert.Equal(30, PlayerPrefs.GetInt("CoinTotal", 0));
		Assert.Equal(3, game.ActiveMissions().Count);
		Assert.Contains("Missions", game.VisibleTexts());
		game.Press("PreGameMissionPlayButton");
		Assert.Equal(LevelControllerScript.State.Intro, game.State());
		Assert.True(game.WaitUntil(() => game.State() == LevelControllerScript.State.Playing, 5.0f));

		// The NumStones2 pick gives 3 stones, Stone2Button a Splitter3 stone and Multiplier2 a
		// score multiplier of 2.
		Assert.Equal(3, game.Level.GetNumStonesLeft());
		Assert.Equal(NutScript.StoneType.Splitter3, game.WaitingStone().GetComponent<NutScript>().m_stoneType);
		Assert.Equal(2.0f, LevelControllerScript.mUpgrades.mScoreMultipler);
		game.NoExceptions();
	}

	[Fact]
	public void OnlyPlayChargesAndItNeedsNoMoreThanTheCoinsHeld()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1), ("CoinTotal", 40));
		game.Press("Play");

		// Over the coins held, the Shop that Play became opens the shop and starts nothing; the
		// pick is still there on coming back.
		game.Press("Multiplier3");
		// Multiplier3 costs 100, so 40 - 100 = -60.
		Assert.Equal("-60", CoinsLeft(game));
		game.Press("Shop");
		Assert.Equal(LevelControllerScript.State.ShopScreen, game.State());
		game.Press("ShopDoneButton");
		Assert.Equal(LevelControllerScript.State.UpgradesScreen, game.State());
		Assert.Equal("-60", CoinsLeft(game));

		// Back to the menu charges nothing and forgets the picks.
		game.Press("UpgradesScreenBackToFrontendButton");
		Assert.Equal(LevelControllerScript.State.Frontend, game.State());
		Assert.Equal(40, PlayerPrefs.GetInt("CoinTotal", 0));
		game.Press("Play");
		Assert.Equal("40", CoinsLeft(game));
		// The "(off)" suffix shows that Multiplier3 is no longer picked after the trip back to the
		// menu.
		Assert.Contains("Multiplier3(off)", game.VisibleButtons());

		// Exactly the coins held still plays, leaving none.
		game.Press("Stone2Button");
		Assert.Equal("0", CoinsLeft(game));
		game.Press("StartGame");
		Assert.Equal(LevelControllerScript.State.Start, game.State());
		// The default of -1 makes a missing key fail this check instead of reading as 0.
		Assert.Equal(0, PlayerPrefs.GetInt("CoinTotal", -1));
		game.NoExceptions();
	}

	[Fact]
	public void UnlimitedCoinsShowAsInfinityPickTheTopUpgradesAndStore99999()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1), ("UnlimitedCoins", 1), ("CoinTotal", 5));
		Assert.Equal("∞", game.Values()["coins"]);

		game.Press("Play");
		Assert.Equal("∞", CoinsLeft(game));
		List<string> buttons = game.VisibleButtons();
		// Dropping the "(off)" buttons and the back button leaves only the picked button of each
		// row and StartGame.
		Assert.Equal(new[] { "Multiplier3", "Stone3Button", "NumStones3", "StartGame" }, buttons.FindAll(b => !b.EndsWith("(off)") && b != "UpgradesScreenBackToFrontendButton"));

		game.Press("StartGame");
		Assert.Equal(LevelControllerScript.State.Start, game.State());
		Assert.Equal(99999, PlayerPrefs.GetInt("CoinTotal", 0));
		// With NumStones3 picked, the game starts with 5 stones.
		Assert.Equal(5, game.Level.GetNumStonesLeft());
		game.NoExceptions();
	}

	/// <summary>
	/// The total shown after "Coins left:".
	/// </summary>
	static string CoinsLeft(GameSession game)
	{
		List<string> texts = game.VisibleTexts();
		// IndexOf takes the first "Coins left:" label; the assert keeps texts[label + 1] in range
		// and prints every visible text when it fails.
		int label = texts.IndexOf("Coins left:");
		Assert.True(label >= 0 && label + 1 < texts.Count, string.Join(" | ", texts));
		return texts[label + 1];
	}
}
