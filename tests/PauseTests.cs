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
	/// Where each boat and stone on the lake is now.
	/// </summary>
	static Dictionary<GameObjectScript, Vector3> Places()
	{
		Dictionary<GameObjectScript, Vector3> places = new Dictionary<GameObjectScript, Vector3>();
		foreach (GameObjectScript gos in Object.FindObjectsOfType(typeof(GameObjectScript)))
		{
			if (gos is BoatScript || gos is NutScript)
			{
				places[gos] = gos.transform.position;
			}
		}
		return places;
	}

	/// <summary>
	/// How many of the boats and stones there now have moved over half a second.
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
	/// After the boats' start delays (at most 4 s), every boat and stone is moving.
	/// </summary>
	static void AssertAllMove(GameSession game)
	{
		game.Wait(4.0f);
		int count;
		int moved = MovedInHalfASecond(game, out count);
		Assert.True(count > 0 && moved == count, moved + " of " + count + " boats moved in " + game.State());
	}

	[Fact]
	public void PauseStopsBoatsAndTheFlyingStoneAndResumeCarriesOn()
	{
		// A bag of 3 stones, so the game goes on after the stone thrown.
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1), ("CoinTotal", 40));
		game.Press("Play");
		game.Press("NumStones2");
		game.Press("StartGame");
		game.Press("PreGameMissionPlayButton");
		Assert.True(game.WaitUntil(() => game.State() == State.Playing, 5.0f));
		game.Settle(3.0f);
		game.Swipe(480.0f, 202.0f, 480.0f, 452.0f);
		game.Press("Pause");

		Assert.Equal(State.PauseScreen, game.State());
		Assert.StartsWith("PauseScreen", game.Scenery());
		Assert.Contains("Paused", game.VisibleTexts());
		Assert.Equal(new List<string> { "Resume", "Retry", "Quit" }, game.VisibleButtons());
		Assert.Contains(Places().Keys, gos => gos is NutScript && !gos.rigidbody.IsSleeping());
		int count;
		Assert.Equal(0, MovedInHalfASecond(game, out count));

		Assert.True(game.Tap("Resume"), game.LastMessage);
		Assert.Equal(State.Playing, game.State());
		Assert.Equal(count, MovedInHalfASecond(game, out count));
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
