/*
 * Animated rotating progress bar: SetProgressFraction tweens from the last shown fraction to the
 * new one with iTween, and each step goes through UpdateUI, which stores the fraction and rotates
 * the element.
 */
using UnityEngine;

public class ScoreProgressUIScript : MonoBehaviour {

	public float m_animationTime = 1.0f;
	public string m_animationType = "easeInOutQuad";

    private float   m_fraction;
	private UIElementScript m_myRotatingBar;
	
	// Use this for initialization
	void Start () {
	
		m_myRotatingBar = GetComponent<UIElementScript>();
	}

	void UpdateUI(float progress)
	{
		m_fraction = progress;
		if( m_myRotatingBar != null)
		{
			// The angle is minus 100 degrees per full fraction, so 0.4 gives -40.
			m_myRotatingBar.SetAngle( -(progress * 100.0f) );
		}
	}
	
	public void SetProgressFraction( float fraction)
	{
		// Stopping any running tween means the new one starts from the fraction last shown, and
		// only one tween drives the bar.
		iTween.Stop(gameObject);

		iTween.ValueTo(gameObject, iTween.Hash("from", m_fraction, "to", fraction, "onupdate", "UpdateUI", "time", m_animationTime, "easetype", m_animationType));

	}

	public void SetProgressFractionImmediately(float fraction)
	{
		iTween.Stop(gameObject);
		UpdateUI(fraction);
	}
}
