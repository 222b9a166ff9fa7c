/*
 * Slides a piece of scenery between an offscreen position and its resting local position with
 * iTween, and passes each request on to every descendant piece. BringOn and TakeOff set a wanted
 * state and recurse. Update turns a wanted On into the MovingOn tween, while TakeOff starts
 * MovingOff at once. When a tween ends, iTween calls OnEaseInComplete or OnEaseOutComplete by
 * name, which settles the piece in On or Off and plays the end sound. A piece that settles Off
 * while still wanted Off is marked for destruction.
 */
using UnityEngine;

public class BackgroundObjectScript : MonoBehaviour
{
    public enum State
    {
        Off,
        MovingOn,
        On,
        MovingOff
    };
    /// <summary>
    /// Settings for one direction of the tween. The offset is added to the resting local position
    /// to get where the piece starts when coming in, or ends when going out.
    /// </summary>
    [System.Serializable]
    public class AnimationParams
    {
        public Vector3 offsetToOffscreenPos = new Vector3(0, 1.5f, 0);
        public string animType = "easeOutBounce";
        public float animTime = 1.0f;
		public float delayBeforeAnim;
		public AudioClip animationStartSound;
		public AudioClip animationEndSound;
    };
    public AnimationParams m_animIn;
    public AnimationParams m_animOut;
    /// <summary>
    /// Both start as Off, the first enum member, so a new piece stays still until BringOn or
    /// TakeOff is called.
    /// </summary>
    private State m_state;
    private State m_wantedState;
    
    private Vector3 m_activePosition;
    private Vector3 m_inactivePositionIn;
    private Vector3 m_inactivePositionOut;
    private float m_timeInCurrentState;
    private bool m_toDestroy;
    // Use this for initialization
    void Start()
    {
        m_toDestroy = false;
        m_timeInCurrentState = 0;
    }
    /// <summary>
    /// A null argument keeps that direction's existing settings. Call this before BringOn, because
    /// the offscreen positions are computed from these offsets.
    /// </summary>
    public void SetAnimationParams(AnimationParams inParams, AnimationParams outParams)
    {
        if (inParams != null)
        {
            m_animIn = inParams;
        }
        if (outParams != null)
        {
            m_animOut = outParams;
        }
    }
    public void SetActivePosition(Vector3 activePosition)
    {
        m_activePosition = activePosition;
        // For example, a piece resting at (2,0,0) with the default offset (0,1.5,0) starts its
        // entry at (2,1.5,0).
        m_inactivePositionIn = m_activePosition + m_animIn.offsetToOffscreenPos;
        m_inactivePositionOut = m_activePosition + m_animOut.offsetToOffscreenPos;
    }
    // Update is called once per frame
    void Update()
    {
        if (m_toDestroy)
        {
            // GetComponentsInChildren also returns this component and every deeper descendant,
            // which is why this object is skipped below.
            BackgroundObjectScript[] allChildren = gameObject.GetComponentsInChildren<BackgroundObjectScript>(true);
            bool bReadyToDestroy = true;
            foreach (BackgroundObjectScript bos in allChildren)
            {
                if (bos != this && !bos.ToBeDestroyed())
                {
                    bReadyToDestroy = false;
                    break;
                }
            }
            // Destroying this GameObject also removes its descendants, so it waits until each of
            // them has been marked as well.
            if (bReadyToDestroy)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            m_timeInCurrentState += Time.deltaTime;
            switch (m_state)
            {
                // Only the settled states react here; while a tween runs, a change of wanted state
                // waits until the tween completes.
                case State.Off:
                    if (m_wantedState == State.On)
                    {
                        SetState(State.MovingOn);
                    }
                    break;
                case State.On:
                    if (m_wantedState == State.Off)
                    {
                        SetState(State.MovingOff);
                    }
                    break;
            }
        }
    }

    public bool IsOpen(bool includeChildren)
    {
	    bool bIsOpen = true;
	    // The array includes this object, so the result is true only when this piece and every
	    // descendant are On.
	    if(includeChildren)
	    {
		    BackgroundObjectScript[] allChildren = gameObject.GetComponentsInChildren<BackgroundObjectScript>(true);
		    foreach(BackgroundObjectScript bos in allChildren)
		    {
			    if(bos.GetCurrentState() != State.On)
			    {
				    bIsOpen = false;
				    break;
			    }
		    }
	    }
	    else
	    {
		    bIsOpen = GetCurrentState() == State.On;
	    }
	    return bIsOpen;
    }

    public bool ToBeDestroyed()
    {
        return m_toDestroy;
    }

    void OnEaseInComplete()
    {
        PlaySound(m_animIn.animationEndSound);

        SetState(State.On);
    }
    void OnEaseOutComplete()
    {
        PlaySound(m_animOut.animationEndSound);

        SetState(State.Off);
    }
	
	void PlaySound(AudioClip audioClip)
	{
		if(audioClip == null)
			return;
		
		AudioSource audioSource = GetComponent<AudioSource>();
		if(audioSource != null){
			audioSource.PlayOneShot(audioClip);
		}
	}

    public State GetCurrentState()
    {
        return m_state;
    }

    void SetState(State wantedState)
    {
        m_timeInCurrentState = 0;
        m_state = wantedState;
        switch (wantedState)
        {
            case State.MovingOn:
			if(renderer != null) {
				renderer.enabled = true;
			}
                // islocal makes iTween move localPosition, which matches the local positions
                // recorded in BringOn. oncomplete names the method iTween calls when the move
                // ends.
                iTween.MoveTo(
                    gameObject,
                    iTween.Hash(
                        "position", m_activePosition,
                        "easeType", m_animIn.animType,
                        "time", m_animIn.animTime,
                        "looptype", "none",
                        "oncomplete", "OnEaseInComplete",
                        "delay", m_animIn.delayBeforeAnim,
                        "islocal", true
                        ));
            PlaySound(m_animIn.animationStartSound);
                break;
            case State.MovingOff:
                iTween.MoveTo(
                    gameObject,
                    iTween.Hash(
                        "position", m_inactivePositionOut,
                        "easeType", m_animOut.animType,
                        "time", m_animOut.animTime,
                        "looptype", "none",
                        "oncomplete", "OnEaseOutComplete",
                        "delay", m_animOut.delayBeforeAnim,
                        "islocal", true
                        ));
                PlaySound(m_animOut.animationStartSound);
                break;
            case State.Off:
                // If BringOn ran during the move-off, the wanted state is now On, so the piece is
                // kept and Update sends it back on the next frame.
                m_toDestroy = (m_wantedState == State.Off);
                break;
        }
    }

    public void BringOn()
    {
        // Descendants receive BringOn from every ancestor. Without this guard, a second call would
        // record the already offscreen localPosition as the resting position.
        if (m_wantedState == State.On)
        {
            return;
        }
        m_wantedState = State.On;
        // The current localPosition becomes the resting spot, and the piece jumps offscreen so it
        // can tween back to it.
        SetActivePosition(transform.localPosition);
        transform.localPosition = m_inactivePositionIn;
	    BackgroundObjectScript[] allChildren = gameObject.GetComponentsInChildren<BackgroundObjectScript>(true);
	    foreach(BackgroundObjectScript bos in allChildren)
	    {
		    if(bos != this)
		    {
			    bos.BringOn();
		    }
	    }
    }

    public void TakeOff()
    {
        // Descendants are reached through several ancestors; a piece already moving off is left
        // to finish, so its move-off and start sound are not restarted.
        if (m_wantedState == State.Off && m_state == State.MovingOff)
        {
            return;
        }
        m_wantedState = State.Off;
		
		// Unlike BringOn, the move-off starts immediately, from wherever the piece is at that
		// moment.
		SetState(State.MovingOff);
	    BackgroundObjectScript[] allChildren = gameObject.GetComponentsInChildren<BackgroundObjectScript>(true);
	    foreach(BackgroundObjectScript bos in allChildren)
	    {
		    if(bos != this)
		    {
			    bos.TakeOff();
		    }
	    }
    }
}
