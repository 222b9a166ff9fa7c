using UnityEngine;

/// <summary>
/// Counts Time.deltaTime down, but only while Run is called, so menu timers and button cooldowns
/// keep going while the game is paused. Run returns true once, on the call where the time runs
/// out; before that, after that until the next Init, and when never armed it returns false.
/// </summary>
[System.Serializable]
public class CountdownTimer
{
	private float m_timeLeft;
	private bool m_armed = false;
	
	/// <summary>
	/// Arms or re-arms the timer; Init(0) fires on the next Run.
	/// </summary>
	public void Init(float seconds)
	{
		m_timeLeft = seconds;
		m_armed = true;
	}
	
	public bool Run()
	{
		if (!m_armed)
		{
			return false;
		}
		
		m_timeLeft -= Time.deltaTime;
		
		if (m_timeLeft <= 0.0f)
		{
			m_armed = false;
			return true;
		}
		
		return false;
	}
}
