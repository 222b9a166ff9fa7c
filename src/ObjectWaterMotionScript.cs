/*
 * Bobs an object on a cosine wave that starts at its initial height and dips to twice the
 * amplitude below it; the offset is exposed to other scripts and can also move the object itself.
 */
using UnityEngine;

public class ObjectWaterMotionScript : MonoBehaviour {

	public  bool  m_applyDirectlyToObject = false;

	public  float  m_constantOffset = 0.0f;

	public  float  m_amplitude = 0.2f;
	public  float  m_period = 2.0f;
	
	private float m_startY = 0.0f;
	private float m_timeAlive = 0.0f;

	private  float  m_additionalY = 0.0f;

	private float m_yOffset = 0.0f;

	// Use this for initialization
	void Start ()
	{
		//Default
		m_startY = transform.position.y;
		m_timeAlive = 0.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_timeAlive += LevelControllerScript.GetPlayingTimeDelta();

		// At time 0 the cosine term cancels the trailing -m_amplitude, so y equals m_startY; at
		// half a period y is m_startY - 2 * m_amplitude.
		float y = m_startY + m_amplitude * Mathf.Cos(((2.0f*Mathf.PI)/m_period)*m_timeAlive) - m_amplitude;

		y += m_additionalY;

		m_yOffset = y - m_startY; 

		if (m_applyDirectlyToObject)
		{
			transform.position = new Vector3(transform.position.x, y, transform.position.z);
		}
	}

	public void SetAdditionalY(float additionalY)
	{
		m_additionalY = additionalY;
	}

	public float GetYOffset()
	{
		return m_constantOffset + m_yOffset;
	}
}
