using System.Collections.Generic;
using UnityEngine;
using Xunit;
using State = LevelControllerScript.State;

/// <summary>
/// The results pages after a game: mission coins, the score banked into rank XP with the rank-up
/// coins, the rank celebration, the summary, Skip, and the rating prompt. The score is put in the
/// game's own way (LevelControllerScript.IncrementScore), as these pages, not the throwing, are
/// under test; the game is then ended by throwing the stones away.
/// </summary>
public class ResultsTests
{
	static readonly string Xp = "Stat:" + (int)StatId.TotalScore;

	/// <summary>
	/// A game with this XP and missions (Easy, Medium, Hard mission indices), scoring the given
	/// points, up to the Finish button of the game over screen.
	/// </summary>
	static GameSession GameOver(int xp, int score, int easy, params (string, int)[] prefs)
	{
		List<(string, int)> all = new List<(string, int)> { ("TutorialLevelPlayed", 1), (Xp, xp), ("ActiveMission:Easy", easy),
			("ActiveMission:Medium", 3), ("ActiveMission:Hard", 6) };
		all.AddRange(prefs);
		GameSession game = TestGame.Start(all.ToArray());
		game.ToPlaying();
		game.Level.IncrementScore(score);
		game.ThrowAwayStones();
		return game;
	}

	static void WaitFor(GameSession game, State state, float seconds)
	{
		Assert.True(game.WaitUntil(() => game.State() == state, seconds), "still " + game.State() + ", not " + state);
	}

	static void WaitToSee(GameSession game, string text)
	{
		Assert.True(game.WaitUntil(() => game.VisibleTexts().Contains(text), 2.0f), "'" + text + "' not shown: " + string.Join(" | ", game.VisibleTexts()));
	}

	/// <summary>
	/// The rank celebration screen up alone (the countdown before it gone), naming the rank.
	/// </summary>
	static void ShowsCelebration(GameSession game, string rank)
	{
		WaitToSee(game, "New rank!");
		game.Settle(3.0f);
		Assert.Contains(rank, game.VisibleTexts());
		Assert.DoesNotContain("Ranking up", game.VisibleTexts());
	}

	static void PressWhenShown(GameSession game, string button)
	{
		game.Settle(3.0f);
		game.WaitUntil(() => game.FindVisibleButton(button) != null, 3.0f);
		game.Press(button);
	}

	static int Coins()
	{
		return PlayerPrefs.GetInt("CoinTotal", 0);
	}

	[Fact]
	public void MissionCoinsThenScoreIntoRankThenCelebrationThenSummary()
	{
		// Easy mission 1: score 100 in a game (reward 20 at its first level).
		GameSession game = GameOver(150, 100, 1);
		game.Press("GameOverFinishButton");
		Assert.Equal(State.ResultsPageMissions, game.State());

		WaitFor(game, State.ResultsPageScoreCountup, 10.0f);
		Assert.Equal(20, Coins());
		WaitToSee(game, "Score: 100  Left to bank: 100");

		// 150 + 100 XP passes Pebble's 200: Skipper, worth Pebble's 50 coins.
		WaitFor(game, State.ResultsPageCelebrateRankUp, 15.0f);
		Assert.Equal(250, StatsManager.GetInstance().GetStatValue(StatId.TotalScore));
		ShowsCelebration(game, "Skipper");

		WaitFor(game, State.ResultsPageScoreSummary, 15.0f);
		Assert.Equal(70, Coins());
		Assert.Equal(250, PlayerPrefs.GetInt(Xp, 0));
		WaitToSee(game, "Missions: 1/40");
		Assert.Superset(new HashSet<string> { "Ranking: Skipper", "Score: 100", "Best Score: 100" }, new HashSet<string>(game.VisibleTexts()));
		Assert.Empty(game.NewRatingPrompts());

		PressWhenShown(game, "FinishResultsButton");
		Assert.Equal(State.Frontend, game.State());
		game.NoExceptions();
	}

	[Fact]
	public void AtTheTopRankTheCountdownFinishesAndPaysTheLastRankOnce()
	{
		// No mission done, so Finish goes straight to the countdown. Lake Legend, the last rank,
		// ends at 3000 XP and pays 300 coins.
		GameSession game = GameOver(2950, 100, 0);
		game.Press("GameOverFinishButton");
		Assert.Equal(State.ResultsPageScoreCountup, game.State());

		WaitFor(game, State.ResultsPageCelebrateRankUp, 15.0f);
		ShowsCelebration(game, "Lake Legend");
		WaitFor(game, State.ResultsPageScoreSummary, 15.0f);
		Assert.Equal(300, Coins());
		Assert.Equal(3050, PlayerPrefs.GetInt(Xp, 0));
		WaitToSee(game, "Ranking: Lake Legend");
		game.NoExceptions();
	}

	[Fact]
	public void SkippingTheMissionsBanksTheScoreAtOnceWithARankReachedExactly()
	{
		// 100 XP + 100 points lands exactly on Pebble's 200.
		GameSession game = GameOver(100, 100, 1);
		game.Press("GameOverFinishButton");
		game.Press("SkipResultsButton");

		WaitFor(game, State.ResultsPageScoreSummary, 5.0f);
		WaitToSee(game, "Ranking: Skipper");
		Assert.Equal(200, StatsManager.GetInstance().GetStatValue(StatId.TotalScore));
		Assert.Equal(20 + 50, Coins());
		game.NoExceptions();
	}

	[Fact]
	public void SkippingTheCountdownStillCelebratesTheNewRankAndKeepsTheXP()
	{
		// The Skip button is already up from the missions page, so it is tapped at once and gone
		// before the countdown's first step reaches the new rank.
		GameSession game = GameOver(150, 100, 1);
		game.Press("GameOverFinishButton");
		WaitFor(game, State.ResultsPageScoreCountup, 10.0f);
		Assert.True(game.Tap("SkipResultsButton"), game.LastMessage);

		WaitFor(game, State.ResultsPageCelebrateRankUp, 5.0f);
		ShowsCelebration(game, "Skipper");
		game.NoExceptions();

		// The skip banks up to the rank; the summary banks the rest, and keeps it.
		WaitFor(game, State.ResultsPageScoreSummary, 15.0f);
		WaitToSee(game, "Ranking: Skipper");
		Assert.Equal(250, StatsManager.GetInstance().GetStatValue(StatId.TotalScore));
		Assert.Equal(20 + 50, Coins());
		PressWhenShown(game, "FinishResultsButton");
		TestGame.Restart();
		Assert.Equal(250, StatsManager.GetInstance().GetStatValue(StatId.TotalScore));
	}

	[Fact]
	public void TheRatingPromptIsAskedFromTheThirdGameOn()
	{
		GameSession game = GameOver(0, 0, 0, ("Stat:" + (int)StatId.TotalNumGamesPlayed, 1));
		game.Press("GameOverFinishButton");
		Assert.Equal(State.ResultsPageScoreSummary, game.State());
		Assert.Empty(game.NewRatingPrompts());

		PressWhenShown(game, "FinishResultsButton");
		game.ToPlaying();
		game.ThrowAwayStones();
		game.Press("GameOverFinishButton");
		Assert.Equal(State.ResultsPageScoreSummary, game.State());
		Assert.Equal(new[] { "Enjoying the lake?" }, game.NewRatingPrompts());
		Assert.Equal(3, PlayerPrefs.GetInt("Stat:" + (int)StatId.TotalNumGamesPlayed, 0));
	}
}
