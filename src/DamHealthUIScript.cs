/*
 * Shows the remaining target count as text centred on screen, updated by SetTargetCount.
 */
using UnityEngine;

public class DamHealthUIScript : MonoBehaviour
{
	void OnGUI()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
		transform.position = new Vector3(0.5f, 0.5f, 0);
	}

	public void SetTargetCount(int count)
	{
		guiText.text = "Targets Left: " + count;
	}
}
