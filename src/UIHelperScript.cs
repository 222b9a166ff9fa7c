/*
 * Static helpers that look up a named button in the scene and map world points to the fractional
 * screen positions that UI elements use.
 */
using UnityEngine;

public class UIHelperScript
{
	public static ObjectButtonScript GetButtonGlobal(string str)
	{
		//get all buttons
		ObjectButtonScript [] buttonScripts = GameObject.FindObjectsOfType( typeof( ObjectButtonScript ) ) as ObjectButtonScript [];
		
		//scan to see which is the correct button
		foreach(ObjectButtonScript os in buttonScripts)
		{
			// The scan returns the first button whose name matches, or null when none does.
			if(os.m_buttonName == str)
			{
				return os;
			}
		}
		
		return null;
	}

	public static Vector3 GetUIElementPosFromWS(Vector3 positionWS)
	{
		Vector3 uiPos = Camera.main.WorldToScreenPoint(positionWS);
		// Gives 0 to 1 fractions with y flipped to top-down, and drops depth. For example, screen
		// point (960,270) on 1920 by 1080 gives (0.5,0.75).
		uiPos = new Vector3(uiPos.x/Screen.width, (1-uiPos.y/Screen.height), 0);

		return uiPos; 
	}

}
