/*
 * Turns a dial-like UI element to show the time of day by easing its angle from wherever it is now
 * to a fixed angle for morning, afternoon or evening. SetTransition first snaps the dial to the
 * start wave's time, then sets a timed blend to the end wave's time after a delay. Update counts
 * that delay down, lerps the angle each frame, and after the blend plus a hold time invokes the
 * close callback. The UIElementScript is looked up on first use and cached.
 */
using UnityEngine;

public class DayProgressUIScript : MonoBehaviour  
{
	public enum TimeOfDay
	{
		Morning,
		Afternoon,
		Evening
	}

	private UIElementScript m_uiElement;
	private TimeOfDay m_wantedTimeOfDay;
	private float m_startAngle;
	private float m_wantedAngle;
	private float m_timeSinceSet = 0.0f;
	private float m_startTimer = 0.0f;

	public float m_transitionTime = 1.25f;
	public float m_timeAfterComplete = 1.0f;

	private float m_blendTime = 1.0f;
	private GeneralCallback m_closeCallback;

	// Use this for initialization
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () 
	{
		// The delay is held in m_startTimer and the blend starts only once it drops below zero, so
		// even a zero delay waits one frame.
		if (m_startTimer < 0.0f)
		{
			// For example, with a 1.25 s blend and 0.5 s elapsed the fraction is 0.4, so the angle
			// is 40% of the way from start to target.
			float fraction = Mathf.Clamp(m_timeSinceSet / m_blendTime, 0.0f, 1.0f);
			float angle = Mathf.Lerp(m_startAngle, m_wantedAngle, fraction);

			GetUIElement().SetAngle(angle);

			m_timeSinceSet += Time.deltaTime;

			// The dial holds at the target for m_timeAfterComplete seconds first; the condition
			// stays true afterwards, so the callback runs again on each later frame.
			if (m_timeSinceSet >= m_blendTime + m_timeAfterComplete)
			{
				if (m_closeCallback != null)
				{
					m_closeCallback();
				}
			}
		}
		else
		{
			m_startTimer -= Time.deltaTime;
		}
	}


	private UIElementScript GetUIElement()
	{
		if (m_uiElement == null)
		{
			m_uiElement = GetComponent<UIElementScript>();
		}

		return m_uiElement;
	}

	public void SetTimeOfDayTarget(TimeOfDay newTimeOfDay, float timeToGetThere, float delayBeforeAnimation)
	{
		m_wantedTimeOfDay = newTimeOfDay;
		// Starting from the element's current angle lets a new target continue from wherever the
		// dial is, even mid-blend.
		m_startAngle = GetUIElement().GetAngle();

		m_blendTime = timeToGetThere;
		
		if (m_wantedTimeOfDay == TimeOfDay.Morning)
		{
			m_wantedAngle = 360.0f;
		}
		else if (m_wantedTimeOfDay == TimeOfDay.Afternoon)
		{
			m_wantedAngle = 240.0f;
		}
		else if (m_wantedTimeOfDay == TimeOfDay.Evening)
		{
			m_wantedAngle = 120.0f;
		}

		// For animated moves the target drops a full turn when it is above the start, so the dial
		// only turns toward lower angles; from evening (120) to morning, 360 becomes 0 and the
		// dial sweeps 120 to 0.
		if (timeToGetThere > 0.0f)
		{
			if (m_wantedAngle > m_startAngle)
			{
				m_wantedAngle -= 360.0f;
			}
		}

		// A zero duration snaps straight to the target, so Update's lerp has nothing left to move.
		if (timeToGetThere == 0.0f)
		{
			m_startAngle = m_wantedAngle;
			GetUIElement().SetAngle(m_wantedAngle);
		}

		m_startTimer = delayBeforeAnimation;
		m_timeSinceSet = 0.0f;
	}

	private TimeOfDay ConvertStringToTime(string str)
	{
		// Names containing "Tutorial" count as morning, and any name matching neither Morning nor
		// Afternoon falls through to evening.
		if (str.Contains("Morning") || str.Contains("Tutorial"))
		{
			return TimeOfDay.Morning;
		}
		else if (str.Contains("Afternoon"))
		{
			return TimeOfDay.Afternoon;
		}
		
		return TimeOfDay.Evening;
	}

	public void SetTransition(string startWave, string endWave, float delayBeforeAnimation)
	{
		// The first call snaps to the start time so the timed second call always animates from it.
		SetTimeOfDayTarget(ConvertStringToTime(startWave), 0.0f, 0.0f);
		SetTimeOfDayTarget(ConvertStringToTime(endWave), m_transitionTime, delayBeforeAnimation);

	}

	public void SetCloseCallback(GeneralCallback closeCallback)
	{
		m_closeCallback = closeCallback;
	}

}
