/*
 * Builds a small scene by hand after Engine.Reset and then drives a NotificationManager directly.
 * The scene has a draw controller with one font entry and a message box prefab with title and body
 * text children. It checks that each message box is closed by the id its ShowMessageBox call
 * returned. It also checks that advert fetches, counted from the recorded fetchAdsForSpace calls,
 * happen only after Activate(true) and stop after Activate(false).
 */
using UnityEngine;
using Xunit;

public class NotificationManagerTests
{
	[Fact]
	public void EachMessageBoxIsClosedByItsOwnId()
	{
		Engine.Reset();
		GameObject drawPrefab = Engine.CreatePrefab("UIDrawController");
		UIDrawControllerScript draw = drawPrefab.AddComponent<UIDrawControllerScript>();
		// The draw controller gets a single font map entry holding a single font, and is
		// instantiated before any box is shown.
		UIDrawControllerScript.FontMapEntry fonts = new UIDrawControllerScript.FontMapEntry();
		fonts.fonts = new UIDrawControllerScript.DynamicFont[] { new UIDrawControllerScript.DynamicFont() };
		draw.m_fontMap = new UIDrawControllerScript.FontMapEntry[] { fonts };
		Object.Instantiate(drawPrefab);

		GameObject boxPrefab = Engine.CreatePrefab("MessageBox");
		boxPrefab.AddComponent<MessageBoxScript>();
		// The names MessageBoxTitle and MessageBoxBody are the ones later found with FindChild,
		// and each child's UIElementScript text is read back.
		foreach (string name in new string[] { "MessageBoxTitle", "MessageBoxBody" })
		{
			GameObject text = new GameObject(name);
			text.transform.parent = boxPrefab.transform;
			text.AddComponent<UIElementScript>().m_keepAspectRatio = false;
		}
		NotificationManager notifications = new GameObject("Notifications").AddComponent<NotificationManager>();
		notifications.m_messageBoxPrefab = boxPrefab;

		int first = notifications.ShowMessageBox("First", "", null, true, false);
		int second = notifications.ShowMessageBox("Second", "", null, true, false);
		// Both ids must be non-negative and distinct, since closing picks a box by its id.
		Assert.True(first >= 0 && second >= 0 && first != second);

		notifications.CloseMessageBox(first);
		// A frame runs after the close so that any error raised by the closing box shows up in
		// Engine.Exceptions.
		Engine.RunFrame(0.1f);
		Assert.Empty(Engine.Exceptions);
		Assert.True(notifications.IsShowingMessageBox());
		// Exactly one box is left and its title is Second, so closing the first id removed the
		// older box, not the latest.
		MessageBoxScript[] open = Object.FindObjectsOfType(typeof(MessageBoxScript)) as MessageBoxScript[];
		Assert.Single(open);
		Assert.Equal("Second", open[0].transform.FindChild("MessageBoxTitle").GetComponent<UIElementScript>().m_text);

		notifications.CloseMessageBox(second);
		Assert.False(notifications.IsShowingMessageBox());
	}

	[Fact]
	public void AdvertsComeOnlyWhileActiveOnceEveryInterval()
	{
		Engine.Reset();
		new GameObject("Analytics").AddComponent<AnalyticsManager>();
		NotificationManager notifications = new GameObject("Notifications").AddComponent<NotificationManager>();
		notifications.m_timeBetweenAdverts = 1.0f;

		// 12 frames of 0.25 s make 3 s, three intervals, with no fetch while inactive.
		RunFrames(12);
		Assert.Equal(0, AdvertsFetched());

		// Each fetch fails on the next frame, and the wait starts again from then.
		notifications.Activate(true);
		// 10 frames make 2.5 s of game time, in which exactly 2 fetches are expected with a 1 s
		// interval.
		RunFrames(10);
		Assert.Equal(2, AdvertsFetched());

		notifications.Activate(false);
		RunFrames(12);
		Assert.Equal(2, AdvertsFetched());
	}

	static void RunFrames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.RunFrame(0.25f);
		}
	}

	static int AdvertsFetched()
	{
		// Counts the recorded calls whose call is fetchAdsForSpace, so the asserts compare running
		// totals.
		return FlurryAndroid.Calls.FindAll(c => c.call == "fetchAdsForSpace").Count;
	}
}
