using UnityEngine;

public class UIRotation : MonoBehaviour 
{
	UIElementScript m_myUI;
	float m_angle;
	public float m_rotationSpeed = 5;

	// Use this for initialization
	void Awake () 
	{
		m_angle = 0;
		m_myUI = GetComponent<UIElementScript>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_myUI!=null)
		{
			// The angle in degrees grows by m_rotationSpeed per second without wrapping.
			m_angle += Time.deltaTime*m_rotationSpeed;
			m_myUI.SetAngle(m_angle);
		}

	}
}
