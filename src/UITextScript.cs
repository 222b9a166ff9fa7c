/*
 * Copies the stored text into the attached GUIText every frame, blanking it after lifeTime seconds
 * when lifeTime is non-zero. It also sets the pixel offset from the screen centre using the
 * alignment flags and edge fractions.
 */
using UnityEngine;

public class UITextScript : MonoBehaviour
{
	public bool alignToTop;
	
	public bool alignToLeft;
	public bool alignToRight;
	
	public float xFractionFromEdge = 0.05f;
	public float yFractionFromEdge = 0.05f;

	public float lifeTime;
	float timeAlive;

	string text = "0";

	void OnGUI()
	{
	}

	void Start()
	{
		timeAlive = 0;
	}

	void Update()
	{
		timeAlive += Time.deltaTime;
		
		// A lifeTime of 0 keeps the text shown forever.
		if ( lifeTime == 0 || timeAlive < lifeTime)
		{
			guiText.text = text;
		}
		else
		{
			guiText.text = "";
		}
		
		float x = 0;
		float y = 0;
		
		if ( alignToTop )
		{
			// For example, a screen height of 800 with a fraction of 0.05 gives y = 360, just
			// below the top edge.
			y = Screen.height * (0.5f - yFractionFromEdge);
		}
		else
		{
			// Otherwise the text sits below the centre: 800 * 0.05 gives y = -40.
			y -= Screen.height * yFractionFromEdge;
		}

		// With neither flag set, x stays 0 and the text is centred horizontally; left wins if both
		// are set.
		if ( alignToLeft )
		{
			x = -Screen.width * (0.5f - xFractionFromEdge);
		}
		else if ( alignToRight )
		{
			x = Screen.width * (0.5f - xFractionFromEdge);
		}
		
		guiText.pixelOffset = new Vector2(x, y);
	}

	public void SetCount(int count)
	{
		text = string.Empty + count;
	}

	public void SetText(string _text)
	{
		text = _text;
	}
}
