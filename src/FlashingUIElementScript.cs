/*
 * Makes a UI element blink by toggling its UIElementScript's enabled flag, on for m_timeOn seconds
 * and off for m_timeOff, repeating.
 */
using UnityEngine;

public class FlashingUIElementScript : MonoBehaviour {

	public float m_timeOn = 1.0f;
	public float m_timeOff = 1.0f;

	private float m_currentCountdown;
	private bool m_isOn = true;

	// Use this for initialization
	void Start () {
		m_currentCountdown = m_timeOn;
	}
	
	// Update is called once per frame
	void Update () {
		m_currentCountdown -= Time.deltaTime;
		if (m_currentCountdown <= 0.0f)
		{
			// The component is fetched at each toggle; if it is missing, only the internal on/off
			// flag flips, and any overshoot past zero is dropped when the countdown resets.
			UIElementScript uiElementScript = GetComponent<UIElementScript>();
			if (m_isOn)
			{
				m_currentCountdown = m_timeOff;
				if( uiElementScript != null )
				{
					uiElementScript.enabled = false;
				}
			}
			else
			{
				m_currentCountdown = m_timeOn;
				if( uiElementScript != null )
				{
					uiElementScript.enabled = true;
				}
			}

			m_isOn = !m_isOn;
		}
	}
}
