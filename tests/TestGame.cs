using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game the way play/ does (GameSession: the same scene, frames and touches), each test
/// on its own fresh PlayerPrefs file.
/// </summary>
public static class TestGame
{
	static string s_lastFile;

	/// <summary>
	/// A fresh game: a new, empty PlayerPrefs file holding only the given int values (e.g.
	/// "TutorialLevelPlayed" 1, "CoinTotal" 500), then the menu up.
	/// </summary>
	public static GameSession Start(params (string key, int value)[] prefs)
	{
		if (s_lastFile != null)
		{
			File.Delete(s_lastFile);
		}
		s_lastFile = Path.Combine(Path.GetTempPath(), "skim-test-" + Guid.NewGuid().ToString("N") + ".prefs");
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", s_lastFile);
		Engine.Reset();
		foreach ((string key, int value) in prefs)
		{
			PlayerPrefs.SetInt(key, value);
		}
		PlayerPrefs.Save();
		return Restart();
	}

	/// <summary>
	/// The game started again on the same PlayerPrefs file, as a new process would.
	/// </summary>
	public static GameSession Restart()
	{
		GameSession game = new GameSession();
		Assert.True(game.Start(), "the menu did not come up");
		return game;
	}

	public static LevelControllerScript.State State(this GameSession game)
	{
		return game.Level.GetCurrentState();
	}

	/// <summary>
	/// Taps the visible button, failing the test when there is none.
	/// </summary>
	public static void Press(this GameSession game, string name)
	{
		Assert.True(game.Tap(name), game.LastMessage);
		game.Settle(4.0f);
	}

	/// <summary>
	/// From the menu of a player who has done the tutorial: Play, StartGame on the upgrades screen,
	/// the mission list's play button, then the intro until Playing.
	/// </summary>
	public static void ToPlaying(this GameSession game)
	{
		game.Press("Play");
		game.Press("StartGame");
		game.Press("PreGameMissionPlayButton");
		for (int i = 0; i < 150 && game.State() != LevelControllerScript.State.Playing; i++)
		{
			game.Frame();
		}
		Assert.Equal(LevelControllerScript.State.Playing, game.State());
	}

	/// <summary>
	/// Slow swipes, which sink the stone at once, until the game is over with no stone left.
	/// </summary>
	public static void ThrowAwayStones(this GameSession game)
	{
		for (int i = 0; i < 10 && game.State() == LevelControllerScript.State.Playing; i++)
		{
			game.WaitUntil(() => game.StoneOnScreen().HasValue || game.State() != LevelControllerScript.State.Playing, 5.0f);
			Vector3? stone = game.StoneOnScreen();
			if (stone.HasValue)
			{
				game.Swipe(stone.Value.x, stone.Value.y, stone.Value.x, stone.Value.y + 150.0f, 0.5f);
			}
			game.Wait(2.0f);
		}
		Assert.Equal(LevelControllerScript.State.GameOverWithContinue, game.State());
		Assert.Equal("0", game.Values()["stones"]);
		Assert.Null(game.StoneOnScreen());
	}

	/// <summary>
	/// Runs frames until the condition holds (at most maxSeconds); returns whether it did.
	/// </summary>
	public static bool WaitUntil(this GameSession game, Func<bool> condition, float maxSeconds)
	{
		for (int i = 0; i < maxSeconds / GameSession.FrameTime; i++)
		{
			if (condition())
			{
				return true;
			}
			game.Frame();
		}
		return condition();
	}

	/// <summary>
	/// Fails the test on any exception a script threw.
	/// </summary>
	public static void NoExceptions(this GameSession game)
	{
		List<string> thrown = game.NewExceptions();
		Assert.True(thrown.Count == 0, string.Join("\n", thrown));
	}
}
