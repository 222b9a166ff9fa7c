/*
 * Both tests play until the stones are gone, then press the game over buttons and check the state,
 * the stored CoinTotal and the stones value after each press. The starting coins decide whether
 * the first button is Continue or Shop.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using State = LevelControllerScript.State;

/// <summary>
/// The game over screen once the stones are gone: Continue for coins, or Finish.
/// </summary>
public class GameOverTests
{
	[Fact]
	public void ContinueBuysAStoneBackAndFinishGoesToTheResults()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1), ("CoinTotal", 120));
		game.ToPlaying();
		game.ThrowAwayStones();
		game.Settle(3.0f);
		Assert.Contains("Out of stones!", game.VisibleTexts());
		Assert.Equal(new List<string> { "GameOverContinueButton", "GameOverFinishButton" }, game.VisibleButtons());

		game.Press("GameOverContinueButton");
		Assert.Equal(State.Playing, game.State());
		// The coins drop from 120 to 70, so one Continue costs 50. The second test starts with 49,
		// one short, and gets Shop in that slot.
		Assert.Equal(70, PlayerPrefs.GetInt("CoinTotal", 0));
		Assert.Equal("1", game.Values()["stones"]);
		Assert.NotNull(game.StoneOnScreen());

		game.ThrowAwayStones();
		game.Press("GameOverFinishButton");
		Assert.Equal(State.ResultsPageScoreSummary, game.State());
		Assert.True(game.WaitUntil(() => game.VisibleTexts().Contains("Score: 0"), 2.0f));
		// Finishing does not give back the coins spent on Continue.
		Assert.Equal(70, PlayerPrefs.GetInt("CoinTotal", 0));
		game.NoExceptions();
	}

	[Fact]
	public void WithoutTheCoinsContinueBecomesTheShopAndTheShopGoesBackToGameOver()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1), ("CoinTotal", 49));
		game.ToPlaying();
		game.ThrowAwayStones();
		game.Settle(3.0f);
		Assert.Equal(new List<string> { "Shop", "GameOverFinishButton" }, game.VisibleButtons());

		// To the shop and back, twice: each time a clean game over screen, the shop gone.
		for (int i = 0; i < 2; i++)
		{
			game.Press("Shop");
			Assert.Equal(State.ShopScreen, game.State());
			// Opening the shop spends nothing and gives no stone back. Done returns to the game
			// over state, not to play.
			Assert.Equal(49, PlayerPrefs.GetInt("CoinTotal", 0));
			Assert.Equal("0", game.Values()["stones"]);
			game.Press("ShopDoneButton");
			Assert.Equal(State.GameOverWithContinue, game.State());
			Assert.Equal(new List<string> { "Shop", "GameOverFinishButton" }, game.VisibleButtons());
			Assert.DoesNotContain("$0.99", game.VisibleTexts());
		}
		game.Press("GameOverFinishButton");
		Assert.Equal(State.ResultsPageScoreSummary, game.State());
		game.NoExceptions();
	}
}
