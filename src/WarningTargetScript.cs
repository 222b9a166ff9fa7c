/*
 * Places a warning icon at the screen position of a world point, clamped so it stays inside the
 * screen. It then pulses the icon's scale between 1 and m_scaleMultiplier with a looping iTween
 * ping-pong.
 */
using UnityEngine;

public class WarningTargetScript : MonoBehaviour
{
	UIElementScript m_ui;

	public float m_scaleMultiplier = 1.5f;
	public float m_scalePulseTime = 0.5f;
	public string m_animationType = "easeInOutQuad";

	void Awake()
	{
		m_ui = GetComponent<UIElementScript>();
	}

	public void InitIcon(Vector3 positionWS)
	{
		if(m_ui != null)
		{
			// convert position to screenspace
			Vector3 posSS = UIHelperScript.GetUIElementPosFromWS(positionWS);
			// Keeps the icon within 10–90% of the screen; for example, x = 1.3 becomes 0.9.
			Vector3 posSSScaled = new Vector3(Mathf.Clamp(posSS.x, 0.1f, 0.9f), Mathf.Clamp(posSS.y, 0.1f, 0.9f), 0.0f);
			transform.position = posSSScaled;

			iTween.ValueTo(gameObject, iTween.Hash(
				"from", 1.0f, 
				"to", m_scaleMultiplier, 
				"time", m_scalePulseTime,
				"looptype", "pingpong", 
				"easetype", m_animationType,
				"onupdate", "OnUpdateIcon"));
		}
	}

	/// <summary>
	/// iTween calls this by name through "onupdate" at each step of the tween. The tween is started
	/// only when m_ui exists.
	/// </summary>
	void OnUpdateIcon(float newScale)
	{
		m_ui.SetScale(newScale);
	}
}
