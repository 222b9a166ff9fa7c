using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The scene's notices. Message boxes are made from m_messageBoxPrefab and known by id. While the
/// waiting-progress flag is up no button can be pressed. While active (on the menu) it shows an
/// interstitial advert once every m_timeBetweenAdverts seconds spent there, and checks the frame
/// rate once over m_fpsCheckTime seconds, turning the water off if it is below m_minFPS. Facebook
/// posts need a signed-in account.
/// </summary>
public class NotificationManager : MonoBehaviour
{
	public GameObject m_messageBoxPrefab;
	
	public float m_timeBetweenAdverts = 120.0f;
	
	public float m_fpsCheckTime = 5.0f;
	public float m_minFPS = 20.0f;
	
	public string m_facebookPostText = "I just scored {0}!";
	
	private Dictionary<int, MessageBoxScript> m_messageBoxes = new Dictionary<int, MessageBoxScript>();
	private int m_nextMessageBoxId = 0;
	
	private bool m_showingWaitingProgress = false;
	
	private bool m_active = false;
	
	private float m_advertTimer;
	private bool m_waitingForAdvert = false;
	
	private bool m_checkingFPS = true;
	private float m_fpsCheckTimer = 0.0f;
	private int m_fpsCheckFrames = 0;
	
	void Start()
	{
		ResetAdvertTimer();
	}
	
	void Update()
	{
		if (!m_active)
		{
			return;
		}
		
		if (!m_waitingForAdvert && AnalyticsManager.GetInstance() != null)
		{
			m_advertTimer -= Time.deltaTime;
			
			if (m_advertTimer <= 0.0f)
			{
				m_waitingForAdvert = true;
				AnalyticsManager.GetInstance().SetOnClearedAdvertCallback(OnAdvertCleared);
				AnalyticsManager.GetInstance().ShowAdvert();
			}
		}
		
		if (m_checkingFPS)
		{
			m_fpsCheckTimer += Time.deltaTime;
			m_fpsCheckFrames++;
			
			if (m_fpsCheckTimer >= m_fpsCheckTime)
			{
				m_checkingFPS = false;
				
				DeviceManagerScript device = DeviceManagerScript.GetInstance();
				
				if (m_fpsCheckFrames / m_fpsCheckTimer < m_minFPS && device != null && device.IsWaterOn())
				{
					device.SetWaterOption(false);
					
					BackgroundManagerScript background = FindObjectOfType(typeof(BackgroundManagerScript)) as BackgroundManagerScript;
					
					if (background != null)
					{
						background.ForceBackgroundRefresh();
					}
				}
			}
		}
	}
	
	public int ShowMessageBox(string title, string body, StringCallbackFn onButton, bool showAccept, bool showCancel)
	{
		GameObject go = Instantiate(m_messageBoxPrefab) as GameObject;
		MessageBoxScript box = go.GetComponent<MessageBoxScript>();
		
		box.SetTextFields(title, body);
		box.SetPressCallback(onButton);
		
		if (!showAccept)
		{
			box.RemoveButton("AcceptButton");
		}
		
		if (!showCancel)
		{
			box.RemoveButton("CancelButton");
		}
		
		box.Open();
		
		int id = m_nextMessageBoxId;
		m_nextMessageBoxId++;
		m_messageBoxes[id] = box;
		
		return id;
	}
	
	/// <summary>
	/// A box that animates off destroys itself when it is off; any other is destroyed at once.
	/// </summary>
	public void CloseMessageBox(int id)
	{
		MessageBoxScript box;
		
		if (!m_messageBoxes.TryGetValue(id, out box))
		{
			return;
		}
		
		m_messageBoxes.Remove(id);
		
		if (box != null)
		{
			box.Close();
			
			if (box.GetComponent<BackgroundObjectScript>() == null)
			{
				Destroy(box.gameObject);
			}
		}
	}
	
	public bool IsShowingMessageBox()
	{
		return m_messageBoxes.Count > 0;
	}
	
	public void ShowWaitingProgress(bool show)
	{
		m_showingWaitingProgress = show;
	}
	
	public bool IsShowingWaitingProgress()
	{
		return m_showingWaitingProgress;
	}
	
	/// <summary>
	/// Leaving the menu cancels an advert still loading, so it cannot pop up in play, and the wait
	/// starts again.
	/// </summary>
	public void Activate(bool active)
	{
		m_active = active;
		
		if (!active && m_waitingForAdvert && AnalyticsManager.GetInstance() != null && AnalyticsManager.GetInstance().IsLoadingAdvert())
		{
			AnalyticsManager.GetInstance().CancelAdvert();
			m_waitingForAdvert = false;
			ResetAdvertTimer();
		}
	}
	
	public void ResetAdvertTimer()
	{
		m_advertTimer = m_timeBetweenAdverts;
	}
	
	public void RestartFPSCheck()
	{
		m_checkingFPS = true;
		m_fpsCheckTimer = 0.0f;
		m_fpsCheckFrames = 0;
	}
	
	public void TryToPostToFacebook(int score)
	{
		if (!SocialPoster.IsSignedIn())
		{
			return;
		}
		
		SocialPoster.Post(string.Format(m_facebookPostText, score), OnFacebookPostComplete);
	}
	
	private void OnFacebookPostComplete(bool success)
	{
		ScoreResultsUIScript results = FindObjectOfType(typeof(ScoreResultsUIScript)) as ScoreResultsUIScript;
		
		if (success && results != null)
		{
			results.FacebookPostSuccessful();
		}
	}
	
	private void OnAdvertCleared(string result, CustomUserData d)
	{
		m_waitingForAdvert = false;
		ResetAdvertTimer();
	}
}
