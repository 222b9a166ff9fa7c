/*
 * Wraps the Flurry Android plugin for a Unity scene. It starts an analytics session once in Start,
 * ends and restarts it on pause and quit, and forwards named events, optionally with key/value
 * data turned into strings. It also drives one interstitial advert in the "splash" space:
 * ShowAdvert fetches it and sets two flags, the plugin's receive event displays it only while both
 * are still set, and the dismiss, leave, render-failure and fetch-failure events all go through
 * OnClearedAdvert. That method reports "watched" or "cancelled" to a registered callback. Plugin
 * handlers are hooked in OnEnable and unhooked in OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsManager : MonoBehaviour {

	// Unity script's singleton instance
	private static AnalyticsManager s_me = null;

	/// <summary>
	/// Gates every logging method, so events logged before Start are dropped without error.
	/// </summary>
	bool m_sessionStarted;
	StringCallbackFn m_callback;

	/// <summary>
	/// Set by ShowAdvert and cleared by OnClearedAdvert or CancelAdvert, so the callback fires at
	/// most once per request.
	/// </summary>
	bool m_shownAdvert;
	/// <summary>
	/// True while a fetch is outstanding; the receive and fetch-failure events clear it.
	/// </summary>
	bool m_loadingAdvert;



	/// <summary>
	/// Pairs a key with a value of any type; the value's ToString result is what gets logged.
	/// </summary>
	public class LoggableData<Type>{
		public string key;
		public Type val;

		public LoggableData(string k, Type t)
		{
			key = k;
			val = t;
		}
	}

	void Awake()
	{
		m_sessionStarted = false;
		m_loadingAdvert = false;
	}

	public static AnalyticsManager GetInstance(){
		return s_me;
	}

	// Use this for initialization
	void Start () {
		// The first instance to run Start becomes the one GetInstance returns, which is null until
		// then.
		if(s_me == null){
			s_me = this;
		}

		if(!m_sessionStarted) {
			m_sessionStarted = true;
			FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY", true, false);        }
	}

	void OnApplicationQuit()
	{
		FlurryAndroid.onEndSession();    
	}
	
	void OnEnable()
	{
		FlurryAndroidManager.onAdClosedEvent += spaceDidDismissEvent;
		FlurryAndroidManager.onApplicationExitEvent += spaceWillLeaveApplicationEvent;
		FlurryAndroidManager.onRenderFailedEvent += spaceDidFailToRenderEvent;
		FlurryAndroidManager.spaceDidReceiveAdEvent+=spaceDidReceiveAdEvent;
		FlurryAndroidManager.spaceDidFailToReceiveAdEvent+=spaceDidFailToReceiveAdEvent;
	}
	void OnDisable()
	{
		FlurryAndroidManager.onAdClosedEvent -= spaceDidDismissEvent;
		FlurryAndroidManager.onApplicationExitEvent -= spaceWillLeaveApplicationEvent;
		FlurryAndroidManager.onRenderFailedEvent -= spaceDidFailToRenderEvent;
		FlurryAndroidManager.spaceDidReceiveAdEvent-=spaceDidReceiveAdEvent;
		FlurryAndroidManager.spaceDidFailToReceiveAdEvent-=spaceDidFailToReceiveAdEvent;
	}

	public void LogEvent(string name){
		if(!m_sessionStarted) return;

		FlurryAndroid.logEvent(name);
	}
	/// <summary>
	/// Keys must be unique because Dictionary.Add throws on a repeat, and a null val throws on
	/// ToString. For example ("score",10) and ("level",3) log {"score":"10","level":"3"}.
	/// </summary>
	public void LogEventWithMultipleData<TVal>(string name, params LoggableData<TVal>[] data ){
		if(!m_sessionStarted) return;

		Dictionary<string, string> d = new Dictionary<string, string>();
		foreach(LoggableData<TVal> logData in data) {
			d.Add(logData.key, logData.val.ToString());
		}
		FlurryAndroid.logEvent(name, d);
	}
	public void LogEventWithData<TVal>(string name, string fieldName, TVal v){
		if(!m_sessionStarted) return;
		
		Dictionary<string, string> d = new Dictionary<string, string>();
		d.Add(fieldName, v.ToString());
		FlurryAndroid.logEvent(name, d);
	}

	/// <summary>
	/// Passing true starts a timed event, which EndTimedEvent closes when given the same name.
	/// </summary>
	public void LogTimedEvent(string name){
		if(!m_sessionStarted) return;

		FlurryAndroid.logEvent(name, true);
	}
	public void EndTimedEvent(string name){
		if(!m_sessionStarted) return;

		FlurryAndroid.endTimedEvent(name);
	}


	/// <summary>
	/// The advert is not shown here; spaceDidReceiveAdEvent displays it once the fetch arrives.
	/// </summary>
	public bool ShowAdvert()
	{
		FlurryAndroid.fetchAdsForSpace("splash", FlurryAdPlacement.Interstitial);
		
		m_shownAdvert = true;
		m_loadingAdvert = true;
		return true;
	}

	public bool IsLoadingAdvert(){
		return m_loadingAdvert;
	}

	/// <summary>
	/// With both flags cleared, a late receive event won't display the advert and a late dismiss
	/// won't invoke the callback.
	/// </summary>
	public void CancelAdvert()
	{
		FlurryAndroid.removeAd("splash");
		m_shownAdvert = false;
		m_loadingAdvert = false;
	}

	/// <summary>
	/// Unity passes true when the app goes to the background, so the session is closed there and
	/// reopened on return.
	/// </summary>
	public void OnApplicationPause(bool pause)
	{
		if (pause) {
			FlurryAndroid.onEndSession();
		} else {
			FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY", true, false);
		}
	}

	public void SetOnClearedAdvertCallback(StringCallbackFn callback){
		m_callback = callback;
	}

	void OnClearedAdvert(bool success){
		
		if(m_shownAdvert){
			if(m_callback != null){
				m_callback(success?"watched":"cancelled", null);
				
			}
		}
		
		m_shownAdvert = false;
	}

	private void spaceDidDismissEvent(string space ){
		OnClearedAdvert(true);
	}
	private void spaceWillLeaveApplicationEvent(string space ){
		OnClearedAdvert(true);
	}
	private void spaceDidReceiveClickEvent(string space ){
		OnClearedAdvert(true);
	}
	private void spaceDidFailToRenderEvent(string space ){
		OnClearedAdvert(false);
	}

	/// <summary>
	/// Displays only when a request is still pending and was not cancelled.
	/// </summary>
	private void spaceDidReceiveAdEvent(string space ){
		if(m_shownAdvert && m_loadingAdvert){
			FlurryAndroid.displayAd("splash", FlurryAdPlacement.Interstitial, 10000);
		}
		m_loadingAdvert = false;
	}

	/// <summary>
	/// A failed fetch reports "cancelled" to the callback.
	/// </summary>
	private void spaceDidFailToReceiveAdEvent(string space ){
		m_loadingAdvert = false;
		OnClearedAdvert(false);
	}



}
