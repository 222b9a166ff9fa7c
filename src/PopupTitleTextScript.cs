/*
 * Animates a TextMesh title through the cycle Down, MovingUp, Up, MovingDown and back to Down.
 * SetActive only queues text; the Down state picks it up on the next Update, shows it, slides it
 * from downY to upY over upTransitionTime, holds it for timeAtTop, then slides it back, hides it
 * and clears the text. The text is copied to an object named "PopupTitleText(Clone)" when one is
 * found.
 */
using UnityEngine;

public class PopupTitleTextScript : MonoBehaviour
{
	private enum State
	{
		Down,
		MovingUp,
		Up,
		MovingDown
	}

	private GameObject reflectedObject;

	private PopupTitleTextScript.State m_state;

	private float m_timeInCurrentState;

	private bool m_wantsActive;

	private string m_wantedText = string.Empty;

	private string m_currentText = string.Empty;

	public float downY = -2f;

	public float upY = 2f;

	public float upTransitionTime = 2f;

	public float downTransitionTime = 2f;

	public float timeAtTop = 2f;

	private void Start()
	{
		this.m_state = PopupTitleTextScript.State.Down;
		this.SetVisible(false);
	}

	private void SetVisible(bool visible)
	{
		base.GetComponent<MeshRenderer>().enabled = visible;
	}

	private void SetObjectText(string text)
	{
		base.GetComponent<TextMesh>().text = text;
		if (this.reflectedObject == null)
		{
			// The lookup is repeated on each call until the object exists, and it is cached after
			// that.
			this.reflectedObject = GameObject.Find("PopupTitleText(Clone)");
		}
		if (this.reflectedObject != null)
		{
			this.reflectedObject.GetComponent<TextMesh>().text = text;
		}
	}

	private void Update()
	{
		this.m_timeInCurrentState += Time.deltaTime;
		switch (this.m_state)
		{
		case PopupTitleTextScript.State.Down:
			// A request made while the title is not Down stays queued and starts another cycle
			// once it is back down; repeated calls keep only the last text.
			if (this.m_wantsActive)
			{
				this.m_state = PopupTitleTextScript.State.MovingUp;
				this.m_timeInCurrentState = 0f;
				this.m_wantsActive = false;
				this.m_currentText = this.m_wantedText;
				this.SetObjectText(this.m_currentText);
				this.SetVisible(true);
			}
			// The position is pinned to downY every frame while the title is Down.
			base.transform.position = new Vector3(base.transform.position.x, this.downY, base.transform.position.z);
			break;
		case PopupTitleTextScript.State.MovingUp:
		{
			// The lerp fraction is elapsed time divided by transition time, and Lerp clamps it at
			// 1, so an overshooting last frame lands exactly on upY; for example, with downY -2,
			// upY 2 and 1 of 2 seconds elapsed, y is 0.
			float y = Mathf.Lerp(this.downY, this.upY, this.m_timeInCurrentState / this.upTransitionTime);
			if (this.m_timeInCurrentState >= this.upTransitionTime)
			{
				this.m_state = PopupTitleTextScript.State.Up;
				this.m_timeInCurrentState = 0f;
			}
			base.transform.position = new Vector3(base.transform.position.x, y, base.transform.position.z);
			break;
		}
		case PopupTitleTextScript.State.MovingDown:
		{
			float y = Mathf.Lerp(this.upY, this.downY, this.m_timeInCurrentState / this.downTransitionTime);
			if (this.m_timeInCurrentState >= this.downTransitionTime)
			{
				this.m_state = PopupTitleTextScript.State.Down;
				this.m_timeInCurrentState = 0f;
				// At the bottom the title is hidden and both text meshes are cleared.
				this.SetVisible(false);
				this.SetObjectText(string.Empty);
			}
			base.transform.position = new Vector3(base.transform.position.x, y, base.transform.position.z);
			break;
		}
		case PopupTitleTextScript.State.Up:
			if (this.m_timeInCurrentState >= this.timeAtTop)
			{
				this.m_state = PopupTitleTextScript.State.MovingDown;
				this.m_timeInCurrentState = 0f;
			}
			break;
		}
	}

	public void SetActive(string text)
	{
		this.m_wantsActive = true;
		this.m_wantedText = text;
	}
}
