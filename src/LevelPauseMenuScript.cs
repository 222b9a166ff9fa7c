/*
 * Pause menu whose resume button, a PlayButtonScript with levelToPlay of -1 on the same object,
 * destroys the menu and restores normal time scale.
 */
using UnityEngine;

public class LevelPauseMenuScript : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		PlayButtonScript [] buttons = GetComponents<PlayButtonScript>();
		foreach (PlayButtonScript playButton in buttons)
		{
			if (playButton.levelToPlay == -1)
			{
				// Assignment replaces any existing handler, and only the first matching button is
				// hooked.
				playButton.onPressedDelegate = OnPressedResumeButton;
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	public bool OnPressedResumeButton(PlayButtonScript playButton)
	{
		Destroy(gameObject);
		Time.timeScale = 1.0f;
		return true;
	}
}
