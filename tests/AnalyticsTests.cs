using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AnalyticsTests
{
	[Fact]
	public void EventsReachTheAnalyticsTheMenuAdvertIsAnsweredNoAdAndQuittingEndsTheSession()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		Assert.Equal("onStartSession", FlurryAndroid.Calls[0].call);

		// After its interval on the menu the game asks for an interstitial; none comes.
		Assert.True(game.WaitUntil(() => Fetches() == 1, 31.0f));
		Assert.Equal("splash", FlurryAndroid.Calls.Find(c => c.call == "fetchAdsForSpace").name);
		string answer = null;
		AnalyticsManager analytics = AnalyticsManager.GetInstance();
		// The game's callback is read from its private field so that the wrapper below can record
		// each answer and then pass it on.
		StringCallbackFn gameCallback = (StringCallbackFn)typeof(AnalyticsManager).GetField("m_callback", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(analytics);
		analytics.SetOnClearedAdvertCallback((result, data) => { answer = result; gameCallback(result, data); });
		game.Frame();
		Assert.Equal("cancelled", answer);
		Assert.DoesNotContain(FlurryAndroid.Calls, c => c.call == "displayAd");

		game.ToPlaying();
		FlurryAndroid.Record upgrades = FlurryAndroid.Calls.Find(c => c.name == "UpgradesSelected");
		Assert.Equal("0", upgrades.parameters["Total"]);
		Assert.Contains(FlurryAndroid.Calls, c => c.name == "PlayerSession" && c.timed);
		game.Swipe(480, 202, 480, 450);
		Assert.Contains(FlurryAndroid.Calls, c => c.call == "logEvent" && c.name == "StoneSkimmed");

		// Closing the application ends the analytics session.
		Assert.Equal(new List<string> { "onEndSession()" }, game.Quit());
		game.NoExceptions();
	}

	[Fact]
	public void TheAdvertClockRunsOnlyOnTheMenuAndStartsAgainAfterAGame()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		game.Wait(20.0f);
		game.Press("Options");
		game.Wait(30.0f);
		Assert.Equal(0, Fetches());

		// Back on the menu the clock goes on from where it stopped.
		game.Press("LeaveOptionsScreen");
		Assert.True(game.WaitUntil(() => Fetches() == 1, 12.0f));

		game.Wait(20.0f);
		game.ToPlaying();
		game.Wait(1.0f);
		game.Press("Pause");
		game.Press("Quit");
		Assert.Equal(LevelControllerScript.State.Frontend, game.State());
		// If the 20 s spent on the menu before the game still counted, the fetch would be due
		// within about 11 s. No fetch in 25 s and then one within 6 s more shows that the clock
		// began again at zero.
		Assert.False(game.WaitUntil(() => Fetches() == 2, 25.0f), "an advert came sooner than its interval after a game");
		Assert.True(game.WaitUntil(() => Fetches() == 2, 6.0f));
		game.NoExceptions();
	}

	/// <summary>
	/// Counts every fetchAdsForSpace record so far, so callers wait for running totals: 1, then 2.
	/// </summary>
	static int Fetches()
	{
		return FlurryAndroid.Calls.FindAll(c => c.call == "fetchAdsForSpace").Count;
	}
}
