using UnityEngine;
using Xunit;

/// <summary>
/// The first Play: the tutorial texts, the skim wave, the coin shower and the upgrade.
/// </summary>
public class TutorialTests
{
	[Fact]
	public void FirstPlayRunsTheTutorialShowersCoinsAndSavesTheFlag()
	{
		GameSession game = TestGame.Start();
		game.Press("Play");
		Assert.Equal(LevelControllerScript.State.TutorialIntroText, game.State());
		Assert.Contains("Welcome to the lake! Skim stones across the water to sink the boats.", game.VisibleTexts());
		game.Press("TutotialIntroOK");
		Assert.Contains("Swipe up from the stone to throw it. Fast, low throws skim; slow ones sink.", game.VisibleTexts());
		game.Press("TutorialSkimStonesOK");
		Assert.Contains("Bend your swipe to curl the stone. Sink 2 boats to finish the lesson.", game.VisibleTexts());
		game.Press("TutorialUseCurlOK");
		Assert.Equal("Tutorial Skim", game.Values()["wave"]);
		Assert.Equal(new[] { "[Easy] Sink 2 boats (0/2)" }, game.ActiveMissions());

		// The throws of the README's session: a miss, then two stones sinking a boat each.
		game.Wait(2.0f);
		game.Swipe(480, 202, 480, 450);
		game.Wait(3.0f);
		Assert.Contains("Missed! Swipe faster and lower to skim.", game.VisibleTexts());
		game.Press("TutorialMissedStoneResume");
		game.Wait(1.4f);
		game.Swipe(480, 202, 480, 450);
		game.Wait(4.4f);
		game.Swipe(480, 202, 480, 450);
		Assert.True(game.WaitUntil(() => game.State() == LevelControllerScript.State.TutorialAwardCoinsText, 5.0f), game.State().ToString());
		game.Settle(4.0f);
		Assert.Contains("Well done! Here are some coins to spend.", game.VisibleTexts());

		// The shower's coins fly on screen while they are credited.
		Assert.True(game.WaitUntil(() => CoinsDrawnOnScreen() > 0, 6.0f), "no coin of the shower drawn on screen");
		Assert.InRange(PlayerPrefs.GetInt("CoinTotal", 0), 1, 49);

		game.Press("TutorialAwardCoinsOK");
		Assert.Contains("Spend coins on upgrades before each game.", game.VisibleTexts());
		game.Press("TutorialUpgradesOK");
		Assert.Equal(LevelControllerScript.State.TutorialShopScreen, game.State());
		Assert.True(game.WaitUntil(() => PlayerPrefs.GetInt("CoinTotal", 0) == 50, 5.0f));

		// Only the bag of 3 stones can be picked here; then Play comes up.
		game.Press("NumStones3");
		game.Press("Multiplier2");
		Assert.Equal(new[] { "Multiplier1", "Multiplier2(off)", "Multiplier3(off)", "Stone1Button", "Stone2Button(off)", "Stone3Button(off)", "NumStones1", "NumStones2(off)", "NumStones3(off)" }, game.VisibleButtons());
		game.Press("NumStones2");
		Assert.Contains("10", game.VisibleTexts());
		game.Press("Play");

		Assert.Equal(LevelControllerScript.State.Start, game.State());
		Assert.Equal(10, PlayerPrefs.GetInt("CoinTotal", 0));
		Assert.Equal(3, game.Level.GetNumStonesLeft());
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialLevelPlayed", 0));
		game.NoExceptions();
	}

	/// <summary>
	/// The coin sprites drawn in the last frame at their place, with their centre on screen.
	/// </summary>
	static int CoinsDrawnOnScreen()
	{
		int count = 0;
		foreach (UIElementScript coin in Object.FindObjectsOfType(typeof(UIElementScript)))
		{
			Vector2 centre = new Vector2(coin.transform.position.x * Screen.width, coin.transform.position.y * Screen.height);
			bool onScreen = centre.x >= 0 && centre.x <= Screen.width && centre.y >= 0 && centre.y <= Screen.height;
			if (coin.name == "Coin(Clone)" && onScreen && GUI.Drawn.Exists(d => d.texture == coin.m_texture && Vector2.Distance(d.position.center, centre) < 1.0f))
			{
				count++;
			}
		}
		return count;
	}
}
