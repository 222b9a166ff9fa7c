/*
 * Floating score text: it is placed at the UI position for a world point, moves its y down by
 * m_heightToRise times riseMultiplier over m_riseTime using iTween, fades as it goes, and destroys
 * itself when the move completes.
 */
using UnityEngine;

public class ScorePopupScript : MonoBehaviour {

	public float m_heightToRise = 0.2f;
	public float m_riseTime = 2.0f;

	private Vector3 m_targetPosition;
	private float m_alphaMultiplier;

	private UIElementScript m_myUI;
	private Transform m_myTransform;

	void Awake()
	{
		// Caching in Awake means InitialiseText works straight after Instantiate, before Start has
		// run.
		m_myUI = GetComponent<UIElementScript>();
		m_myTransform = transform;
	}

	public void InitialiseText(Vector3 positionWS, float riseMultiplier,string text)
	{
		if(m_myUI != null)
		{
			m_myTransform.position = UIHelperScript.GetUIElementPosFromWS(positionWS);
			m_myUI.SetText(text);

			// Alpha is the remaining distance over the total distance; with a height of 0.2 and a
			// multiplier of 1 this is 5, so halfway, 0.1 from the target, alpha is 0.5.
			m_alphaMultiplier = 1.0f / (m_heightToRise * riseMultiplier);

			m_targetPosition = m_myTransform.position - new Vector3(0.0f, m_heightToRise * riseMultiplier, 0.0f);
			// iTween calls OnUpdateFade each step and OnEaseInComplete at the end, both by method
			// name.
			iTween.MoveTo(gameObject,iTween.Hash("position",m_targetPosition, "easeType", "linear", "time",m_riseTime, "looptype", "none", "onupdate", "OnUpdateFade", "oncomplete", "OnEaseInComplete", "islocal", true));
		}
	}

	void OnUpdateFade()
	{
		float currAlpha = (m_myTransform.position.y - m_targetPosition.y) * m_alphaMultiplier;
		Color textColour = Color.white;
		textColour.a = currAlpha;

		m_myUI.SetTextColour(textColour);
	}

	void OnEaseInComplete()
	{
		Destroy(gameObject);
	}

}
