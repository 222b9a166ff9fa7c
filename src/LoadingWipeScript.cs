/*
 * Slides a GUI texture across the screen to cover it during loading and slides it away again. The
 * position is a fraction from 1 (start) through 0 (covering) to -1 (gone). ActivateWipe moves it
 * toward 0 and destroys every PlayButtonScript object; DeactivateWipe moves it toward -1.
 */
using UnityEngine;

public class LoadingWipeScript : MonoBehaviour 
{
	private float m_currentPosition = 1.0f;
	private bool m_wantsToActivate = false;
	
	public float m_speed = 1.0f;

	// Use this for initialization
	void Start () 
	{
		SetTexturePosition(m_currentPosition);
	}
	
	// Update is called once per frame
	void Update () 
	{
		float direction = 1.0f;
		if (m_wantsToActivate)
		{
			// If activated while still sliding out, the wipe first finishes leaving to -1, then
			// wraps to 1 and slides in from there on the next frames.
			if (m_currentPosition < 0.0f)
			{
				if (m_currentPosition < -0.99f)
				{
					m_currentPosition = 1.0f;
					direction = 1.0f;
				}
				else
				{
					direction = -1.0f;
				}
			}
			else
			{
				// we reached our apex, set direction to 0!
				direction = 0.0f;
			}
		}
		else
		{
			// When not activated, a wipe at rest at 1 stays put, and any other position keeps
			// moving toward -1.
			if (m_currentPosition < 0.99f)
			{
				direction = -1.0f;
			}
		}

		// MoveTowards never overshoots, so the position lands exactly on 0, 1 or -1.
		m_currentPosition = Mathf.MoveTowards(m_currentPosition, direction, Time.deltaTime * m_speed);
		SetTexturePosition(m_currentPosition);
	}

	private void SetTexturePosition(float positionFraction)
	{
		Rect currentWipeSize = new Rect(guiTexture.pixelInset);
		currentWipeSize.x = MathsScript.Map(positionFraction, -1.0f, 1.0f, -2.0f, 1.0f) * Screen.width;

		guiTexture.pixelInset = currentWipeSize;
	}

	public void ActivateWipe()
	{
		m_wantsToActivate = true;

		HideAllButtons();
	}

	public void DeactivateWipe()
	{
		m_wantsToActivate = false;
	}

	/// <summary>
	/// An exact comparison works because MoveTowards stops precisely on 0.
	/// </summary>
	public bool GetWipeIsCoveringScreen()
	{
		return m_currentPosition == 0.0f;
	}

	private void HideAllButtons()
	{
		PlayButtonScript[] buttons = (PlayButtonScript[])FindObjectsOfType(typeof(PlayButtonScript));
		foreach (PlayButtonScript button in buttons)
		{
			Destroy(button.gameObject);
		}
	}
}
