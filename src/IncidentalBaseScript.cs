/*
 * Base for incidental behaviours that can expire: a subclass calls Expire, which marks the
 * instance as expired and passes it to the single callback registered through SetExpireCallback.
 * Start resets the expired flag.
 */
using UnityEngine;

public class IncidentalBaseScript : MonoBehaviour
{
	public delegate void IncidentalExpireCallback(IncidentalBaseScript i);
	
	public IncidentalType	m_type = IncidentalType.None;
	
	private bool m_expired = false;
	
	private IncidentalExpireCallback m_expiredCallback;
	
	protected virtual void Start ()
	{
		m_expired = false;
	}
	
	// Update is called once per frame
	protected virtual void Update ()
	{
	}
	
	public void SetExpireCallback(IncidentalExpireCallback callback)
	{
		m_expiredCallback = callback;
	}
	
	protected void Expire()
	{
		m_expired = true;
		
		if (m_expiredCallback != null)
		{
			m_expiredCallback(this);
		}
	}
	
	protected bool IsExpired()
	{
		return m_expired;
	}
}
