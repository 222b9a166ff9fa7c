/*
 * Fades a screen cover in and out through the BackgroundObjectScript on the same object, which
 * slides itself and every child piece on and off screen. At Start it can give each child piece its
 * own random delays, a fixed animation time, quad easing and its own offsets, then begins the
 * fade-in straight away. GetState and IsFullyOpen turn the piece states into a simpler view.
 * Without a BackgroundObjectScript, the cover reports Off and never open.
 */
using UnityEngine;
 
public class WhiteOutScreenScript : MonoBehaviour
{
    public enum State
    {
        Off,
        Transitioning,
        On
    };

    public bool m_useRandomChildTimings = true;
    public float m_randomChildTimingMin = 0.0f;
    public float m_randomChildTimingMax = 1.0f;
    public float m_animationTime = 0.25f;
    public Vector3 m_offsetIn;
    public Vector3 m_offsetOut;

	BackgroundObjectScript m_bos;
	
	// Use this for initialization
	void Start () 
	{
		m_bos = GetComponent<BackgroundObjectScript>();
		
		// The parameters must be set before FadeIn, because BringOn computes the offscreen
		// positions from these offsets.
		if(m_useRandomChildTimings)
		{
			BackgroundObjectScript[] allChildren = GetComponentsInChildren<BackgroundObjectScript>();
			foreach(BackgroundObjectScript bos in allChildren)
			{
				// Skips the BackgroundObjectScript on this object, so only child pieces get random timings.
				if(bos != m_bos)
				{
                    BackgroundObjectScript.AnimationParams animIn = new BackgroundObjectScript.AnimationParams();
                    BackgroundObjectScript.AnimationParams animOut = new BackgroundObjectScript.AnimationParams();

                    // Entry and exit delays are drawn separately. With the default range of 0 to
                    // 1, a piece might enter after 0.2 s and leave after 0.9 s.
                    animIn.delayBeforeAnim = Random.Range(m_randomChildTimingMin, m_randomChildTimingMax);
                    animIn.animTime = m_animationTime;
                    animIn.animType= "easeOutQuad";
                    animIn.offsetToOffscreenPos = m_offsetIn;

                    animOut.delayBeforeAnim = Random.Range(m_randomChildTimingMin, m_randomChildTimingMax);
                    animOut.animTime = m_animationTime;
                    animOut.animType= "easeInQuad";
                    animOut.offsetToOffscreenPos = m_offsetOut;

					bos.SetAnimationParams(animIn, animOut);
				}
			}
		}
		
		FadeIn();
	}
    void OnDestroy() {
    }

    public bool IsFullyOpen()
    {
	    if(m_bos == null)
	    {
		    return false;
	    }
	    // True only when this object and every descendant piece have settled On.
	    return m_bos.IsOpen(true);
    }
    public State GetState()
    {
        if (m_bos == null)
        {
            return State.Off;
        }
        BackgroundObjectScript.State boState = m_bos.GetCurrentState();
        // Both moving states count as Transitioning, and On falls to the default.
        switch (boState)
        {
            case BackgroundObjectScript.State.Off:
                return State.Off;
            case BackgroundObjectScript.State.MovingOn: // Intentional fallthrough
            case BackgroundObjectScript.State.MovingOff: // Intentional fallthrough
                return State.Transitioning;
            default:
                return State.On;
        }
    }
    public void FadeIn() {
	    if(m_bos != null) {
		    m_bos.BringOn();
	    }
    }
    public void FadeOut() {
	    if(m_bos != null) {
		    m_bos.TakeOff();
	    }
    }
}
