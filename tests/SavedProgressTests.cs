using UnityEngine;
using Xunit;

/// <summary>
/// What a game leaves in PlayerPrefs is there again when the game is started anew.
/// </summary>
public class SavedProgressTests
{
	[Fact]
	public void CoinsStatsMissionsAndTheTutorialFlagSurviveARestart()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1), ("CoinTotal", 100));
		game.Press("Play");
		game.Press("NumStones2");
		game.Press("StartGame");
		game.Press("PreGameMissionPlayButton");
		Assert.True(game.WaitUntil(() => game.State() == LevelControllerScript.State.Playing, 5.0f));

		// A throw that sinks a wooden boat, then slow throws that sink at once until game over.
		game.Wait(3.0f);
		game.Swipe(480, 202, 480, 450);
		game.Wait(3.0f);
		Assert.Contains("[Hard] Sink 10 wooden boats in all (1/10)", game.ActiveMissions());
		for (int i = 0; i < 6 && game.State() == LevelControllerScript.State.Playing; i++)
		{
			game.WaitUntil(() => game.StoneOnScreen() != null, 5.0f);
			game.Swipe(480, 202, 480, 352, 0.5f);
			game.Wait(2.0f);
		}
		game.Press("GameOverFinishButton");
		Assert.True(game.WaitUntil(() => game.State() == LevelControllerScript.State.ResultsPageScoreSummary, 20.0f));
		game.Settle(4.0f);
		game.Press("FinishResultsButton");
		Assert.Equal(LevelControllerScript.State.Frontend, game.State());

		game = TestGame.Restart();
		Assert.Equal("60", game.Values()["coins"]);
		Assert.Equal("20", game.Values()["xp"]);
		Assert.Equal("20", game.Values()["best"]);
		Assert.Equal(1, StatsManager.GetInstance().GetStatValue(StatId.TotalNumGamesPlayed));
		Assert.Equal(1, StatsManager.GetInstance().GetStatValue(StatId.TotalNumBoatsSunkEver));

		// The tutorial is not offered again, and the next game carries on the same long mission.
		Assert.Contains("Stone Skimmer", game.VisibleTexts());
		game.Press("Play");
		Assert.Equal(LevelControllerScript.State.UpgradesScreen, game.State());
		game.Press("StartGame");
		Assert.Contains("[Hard] Sink 10 wooden boats in all (1/10)", game.ActiveMissions());
		game.NoExceptions();
	}
}
