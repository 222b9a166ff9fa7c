using System.Collections.Generic;
using UnityEngine;
using Xunit;
using State = LevelControllerScript.State;

/// <summary>
/// The pause screen during a game: Resume, Retry and Quit.
/// </summary>
public class PauseTests
{
	/// <summary>
	/// Where each boat on the lake is now.
	/// </summary>
	static Dictionary<GameObjectScript, Vector3> Places()
	{
		Dictionary<GameObjectScript, Vector3> places = new Dictionary<GameObjectScript, Vector3>();
		foreach (GameObjectScript gos in Object.FindObjectsOfType(typeof(GameObjectScript)))
		{
			if (gos is BoatScript)
			{
				places[gos] = gos.transform.position;
			}
		}
		return places;
	}

	/// <summary>
	/// How many of the boats there now have moved over half a second.
	/// </summary>
	static int MovedInHalfASecond(GameSession game, out int count)
	{
		Dictionary<GameObjectScript, Vector3> before = Places();
		game.Wait(0.5f);
		int moved = 0;
		count = 0;
		foreach (KeyValuePair<GameObjectScript, Vector3> place in before)
		{
			if (place.Key != null)
			{
				count++;
				moved += (place.Key.transform.position != place.Value) ? 1 : 0;
			}
		}
		return moved;
	}

	/// <summary>
	/// After the boats' start delays (at most 4 s), every boat is moving.
	/// </summary>
	static void AssertAllMove(GameSession game)
	{
		game.Wait(4.0f);
		int count;
		int moved = MovedInHalfASecond(game, out count);
		Assert.True(count > 0 && moved == count, moved + " of " + count + " boats moved in " + game.State());
	}

	/// <summary>
	/// The game pauses its own movement and clocks (the boats, and the in-game time its timers
	/// run on), not the engine's physics.
	/// </summary>
	[Fact]
	public void PauseStopsTheBoatsAndTheGameClockAndResumeCarriesOn()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		game.ToPlaying();
		game.Settle(3.0f);
		game.Press("Pause");

		Assert.Equal(State.PauseScreen, game.State());
		Assert.StartsWith("PauseScreen", game.Scenery());
		Assert.Contains("Paused", game.VisibleTexts());
		Assert.Equal(new List<string> { "Resume", "Retry", "Quit" }, game.VisibleButtons());
		int count;
		Assert.Equal(0, MovedInHalfASecond(game, out count));
		Assert.Equal(0.0f, LevelControllerScript.GetPlayingTimeDelta());

		Assert.True(game.Tap("Resume"), game.LastMessage);
		Assert.Equal(State.Playing, game.State());
		Assert.Equal(count, MovedInHalfASecond(game, out count));
		Assert.True(LevelControllerScript.GetPlayingTimeDelta() > 0.0f);
		Assert.True(game.WaitUntil(() => game.Scenery().StartsWith("SpringMorning"), 3.0f), game.Scenery());
		game.NoExceptions();
	}

	[Fact]
	public void RetryAndQuitLeaveThePauseWithTheBoatsMoving()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		game.ToPlaying();
		game.Settle(3.0f);
		game.Press("Pause");
		game.Press("Retry");
		Assert.Equal(State.Start, game.State());
		Assert.Equal("0", game.Values()["score"]);
		AssertAllMove(game);

		game.Press("PreGameMissionPlayButton");
		Assert.True(game.WaitUntil(() => game.State() == State.Playing, 5.0f));
		game.Settle(3.0f);
		game.Press("Pause");
		game.Press("Quit");
		Assert.Equal(State.Frontend, game.State());
		game.Press("Play");
		game.Press("StartGame");
		Assert.Equal(State.Start, game.State());
		AssertAllMove(game);
		game.NoExceptions();
	}
}
