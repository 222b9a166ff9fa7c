/*
 * Connects the options screen buttons, found anywhere in the scene by m_buttonName, to one
 * handler. Start subscribes to three buttons and labels the water toggle from the current device
 * setting. Credits starts the boat's "credits" sequence and returns to the frontend. The water
 * toggle flips the device setting, relabels the button, refreshes the background and reapplies the
 * options-screen atmosphere.
 */
using System;
using UnityEngine;

public class OptionsScreenScript : MonoBehaviour
{
	public string waterButtonOnText;

	public string waterButtonOffText;

	private ObjectButtonScript getButtonGlobal(string str)
	{
		// Scans every ObjectButtonScript in the scene. When names repeat, the first match wins,
		// and it returns null if nothing matches, a case that Start does not check for.
		ObjectButtonScript[] buttons = UnityEngine.Object.FindObjectsOfType(typeof(ObjectButtonScript)) as ObjectButtonScript[];
		for (int i = 0; i < buttons.Length; i++)
		{
			ObjectButtonScript objectButtonScript = buttons[i];
			if (objectButtonScript.m_buttonName == str)
			{
				return objectButtonScript;
			}
		}
		return null;
	}

	private void Start()
	{
		// += appends this handler. If an OptionButtonScript on the same button runs its Start
		// later, its plain assignment replaces this handler.
		this.getButtonGlobal("LeaveOptionsScreen").onPressedDelegate += new ObjectButtonScript.OnPressedDelegate(this.OnButtonPress);
		this.getButtonGlobal("ShowCredits").onPressedDelegate += new ObjectButtonScript.OnPressedDelegate(this.OnButtonPress);
		bool waterOn = DeviceManagerScript.GetInstance().IsWaterOn();
		ObjectButtonScript waterButton = this.getButtonGlobal("ToggleWaterButton");
		waterButton.onPressedDelegate += new ObjectButtonScript.OnPressedDelegate(this.OnButtonPress);
		waterButton.GetComponent<UIElementScript>().SetText(waterOn ? this.waterButtonOnText : this.waterButtonOffText);
	}

	private void OnAccepted()
	{
		base.audio.Play();
	}

	public bool OnButtonPress(ObjectButtonScript buttonScript)
	{
		// Leaving the options screen does nothing here beyond accepting the press.
		if (buttonScript.m_buttonName == "LeaveOptionsScreen")
		{
		}
		else if (buttonScript.m_buttonName == "ShowCredits")
		{
			FrontendBoatControllerScript frontendBoatControllerScript = UnityEngine.Object.FindObjectOfType(typeof(FrontendBoatControllerScript)) as FrontendBoatControllerScript;
			frontendBoatControllerScript.TryStartSequence("credits", false);
			LevelControllerScript levelControllerScript = UnityEngine.Object.FindObjectOfType(typeof(LevelControllerScript)) as LevelControllerScript;
			levelControllerScript.ReturnToFrontend();
		}
		else if (buttonScript.m_buttonName == "ToggleWaterButton")
		{
			// The new value is the opposite of the current setting, and it is stored before the
			// label is updated.
			bool waterOn = !DeviceManagerScript.GetInstance().IsWaterOn();
			DeviceManagerScript.GetInstance().SetWaterOption(waterOn);
			if (waterOn)
			{
				// The FPS check is restarted only when water is being switched on.
				NotificationManager notificationManager = UnityEngine.Object.FindObjectOfType(typeof(NotificationManager)) as NotificationManager;
				if (notificationManager != null)
				{
					notificationManager.RestartFPSCheck();
				}
			}
			UIElementScript buttonText = buttonScript.GetComponent<UIElementScript>();
			buttonText.SetText(waterOn ? this.waterButtonOnText : this.waterButtonOffText);
			BackgroundManagerScript backgroundManagerScript = UnityEngine.Object.FindObjectOfType(typeof(BackgroundManagerScript)) as BackgroundManagerScript;
			backgroundManagerScript.ForceBackgroundRefresh();
			LevelControllerScript.GetInstance().SetAtmosphere(AtmosphereType.OptionsScreen);
		}
		return true;
	}

	public void Update()
	{
	}
}
