/*
 * Fills the mission lines of a popup by writing text into children named "MissionLine1",
 * "MissionLine2" and so on, striking through lines whose missions are complete.
 */
using UnityEngine;

public class MissionListPopupScript : MonoBehaviour 
{

	// Use this for initialization
	void Start ()
	{		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void SetMissionText(int index, string s, bool completed)
	{
		// The index is zero-based but the child names start at 1, so index 0 writes to
		// "MissionLine1"; a missing child or component is skipped silently.
		string missionLineString = "MissionLine" + (index + 1).ToString();
		Transform missionLineTransform = transform.FindChild(missionLineString);
		if (missionLineTransform != null)
		{
			UIElementScript missionLineText = missionLineTransform.GetComponent<UIElementScript>();
			if (missionLineText != null)
			{	
				missionLineText.SetText(s);
				
				if( completed )
				{
					missionLineText.AddStrikethrough(); 
				}
			}
		}
	}
	
	public void StrikeThrough(int index)
	{
		Transform missionLineTransform = transform.FindChild("MissionLine" + index);
		if (missionLineTransform != null)
		{
			UIElementScript missionLineText = missionLineTransform.GetComponent<UIElementScript>();
			if (missionLineText != null)
			{
			}
		}
	}
}
