/*
 * Mine indicator that shows 0 to 4 lit segments by shifting the material's texture offset over a
 * sprite sheet. At four segments the mine can detonate, and further counts are ignored until
 * Detonate resets it to zero.
 */
using UnityEngine;

public class MineUIScript : MonoBehaviour 
{
	int numSegmentsLitUp = 0;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void SetState(int state)
	{
		float x = 0.0f;
		float y = 0.0f;

		// Odd states use the right half of the sheet, and each pair of states moves down a
		// quarter; state 3 gives x 0.5, y 0.75, and state 4 gives x 0, y 0.5.
		if ((state % 2) != 0)
		{				
			x = 0.5f;
		}

		y = ((state / 2) * 0.25f);

		y = 1.0f - y;

		renderer.material.mainTextureOffset = new Vector2(x, y);
	}

	public void SetNumSegmentsLitUp(int numSegments)
	{
		// Once four segments are lit, the count is locked until Detonate.
		if (numSegmentsLitUp == 4)
		{
			return;
		}
		numSegments = Mathf.Min(numSegments, 4);

		numSegmentsLitUp = numSegments;

		SetState(numSegments);
	}

	public bool GetCanDetonate()
	{
		return numSegmentsLitUp == 4;
	}
	public void Detonate()
	{
		SetState(0);
		numSegmentsLitUp= 0;
	}
}
