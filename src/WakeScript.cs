/*
 * Keeps a wake pinned at water level while attached. After RemoveWake detaches it, it sinks at
 * m_sinkRate units per second and destroys itself once below m_sinkDist.
 */
using UnityEngine;

public class WakeScript : MonoBehaviour
{
	bool m_deleteMe;
	public float m_sinkDist = -0.05f;
	public float m_sinkRate = 0.5f;

	// Use this for initialization
	void Awake()
	{
		m_deleteMe = false;
	}
	
	// Update is called once per frame
	void Update()
	{
		Vector3 v = transform.position;
		if(m_deleteMe)
		{
			v.y -= Time.deltaTime * m_sinkRate;
			if(v.y < m_sinkDist)
			{
				Destroy(gameObject);
			}
		}
		else
		{
			v.y = 0;
		}

		transform.position = v;
	}

	public void RemoveWake()
	{
		// Unparenting leaves the wake behind at its current place instead of following the object.
		transform.parent = null;
		m_deleteMe = true;
	}
}
