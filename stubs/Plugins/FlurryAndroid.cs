// Stand-in for the Flurry Android analytics/ads plugin (not included in the project). Every call is recorded in
// FlurryAndroid.Calls, in order, for tests to read (e.g. Calls where call == "logEvent"). There is no ad to show:
// fetchAdsForSpace raises FlurryAndroidManager.spaceDidFailToReceiveAdEvent for that space at the start of the
// NEXT frame (Engine.RunFrame), so the caller has finished setting its state before the failure arrives.
using System.Collections.Generic;
using UnityEngine;

public static class FlurryAndroid
{
	public class Record
	{
		/// <summary>The method called: onStartSession, onEndSession, logEvent, endTimedEvent, fetchAdsForSpace, displayAd or removeAd.</summary>
		public string call;
		/// <summary>Event name, ad space or API key.</summary>
		public string name;
		/// <summary>logEvent's parameters (a copy), else null.</summary>
		public Dictionary<string, string> parameters;
		public bool timed;
		public override string ToString() { return call + "(" + name + (parameters != null ? ", " + string.Join(", ", parameters) : "") + (timed ? ", timed" : "") + ")"; }
	}

	public static List<Record> Calls = new List<Record>();

	static void Add(string call, string name, Dictionary<string, string> parameters = null, bool timed = false)
	{
		Calls.Add(new Record { call = call, name = name, parameters = parameters != null ? new Dictionary<string, string>(parameters) : null, timed = timed });
	}

	public static void onStartSession(string apiKey, bool initializeAds, bool enableTestAds) { Add("onStartSession", apiKey); }
	public static void onEndSession() { Add("onEndSession", null); }
	public static void logEvent(string eventName) { Add("logEvent", eventName); }
	public static void logEvent(string eventName, bool isTimed) { Add("logEvent", eventName, null, isTimed); }
	public static void logEvent(string eventName, Dictionary<string, string> parameters) { Add("logEvent", eventName, parameters); }
	public static void endTimedEvent(string eventName) { Add("endTimedEvent", eventName); }

	public static void fetchAdsForSpace(string adSpace, FlurryAdPlacement adSize)
	{
		Add("fetchAdsForSpace", adSpace);
		Engine.s_nextFrame.Add(() => FlurryAndroidManager.RaiseSpaceDidFailToReceiveAd(adSpace));
	}
	public static void displayAd(string adSpace, FlurryAdPlacement adSize, long timeout) { Add("displayAd", adSpace); }
	public static void removeAd(string adSpace) { Add("removeAd", adSpace); }

	internal static void Reset()
	{
		Calls.Clear();
		FlurryAndroidManager.Clear();
	}
}
