// Stand-in for the Flurry Android plugin's event hub (plugin not included in the project): the events the game
// subscribes to. Only spaceDidFailToReceiveAdEvent is ever raised (by FlurryAndroid.fetchAdsForSpace): there are no ads.
using System;

public static class FlurryAndroidManager
{
	public static event Action<string> onAdClosedEvent;
	public static event Action<string> onApplicationExitEvent;
	public static event Action<string> onRenderFailedEvent;
	public static event Action<string> spaceDidReceiveAdEvent;
	public static event Action<string> spaceDidFailToReceiveAdEvent;

	internal static void RaiseSpaceDidFailToReceiveAd(string space)
	{
		Action<string> handlers = spaceDidFailToReceiveAdEvent;
		if (handlers != null) handlers(space);
	}

	internal static void Clear()
	{
		onAdClosedEvent = null;
		onApplicationExitEvent = null;
		onRenderFailedEvent = null;
		spaceDidReceiveAdEvent = null;
		spaceDidFailToReceiveAdEvent = null;
	}
}
