using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An effect set in the Inspector on its owner. FireEffects spawns m_effectPrefab at a position;
/// with m_lifetime above 0 each spawned effect is destroyed after that long, otherwise it lives
/// until stopped. Update keeps the live effects on the owner, as a trail. With no prefab set it
/// does nothing.
/// </summary>
[System.Serializable]
public class EffectsScript
{
	public GameObject m_effectPrefab;
	public float m_lifetime = 0.0f;
	
	private GameObject m_owner;
	private List<GameObject> m_liveEffects = new List<GameObject>();
	
	public void SetOwner(GameObject owner)
	{
		m_owner = owner;
	}
	
	public void FireEffects(Vector3 position)
	{
		if (m_effectPrefab == null)
		{
			return;
		}
		
		GameObject effect = Object.Instantiate(m_effectPrefab, position, m_effectPrefab.transform.rotation) as GameObject;
		
		if (m_lifetime > 0.0f)
		{
			Object.Destroy(effect, m_lifetime);
		}
		
		m_liveEffects.RemoveAll(e => e == null);
		m_liveEffects.Add(effect);
	}
	
	public void Update()
	{
		if (m_owner == null)
		{
			return;
		}
		
		foreach (GameObject effect in m_liveEffects)
		{
			if (effect != null)
			{
				effect.transform.position = m_owner.transform.position;
			}
		}
	}
	
	/// <summary>
	/// Stops the live effects emitting; immediately also destroys them.
	/// </summary>
	public void Stop(bool immediately)
	{
		foreach (GameObject effect in m_liveEffects)
		{
			if (effect != null)
			{
				StopEmitting(effect);
				
				if (immediately)
				{
					Object.Destroy(effect);
				}
			}
		}
		
		if (immediately)
		{
			m_liveEffects.Clear();
		}
	}
	
	/// <summary>
	/// Stops the live effects emitting and lets them finish for up to seconds, after the owner has
	/// gone.
	/// </summary>
	public void StopWithLifetime(float seconds)
	{
		foreach (GameObject effect in m_liveEffects)
		{
			if (effect != null)
			{
				StopEmitting(effect);
				Object.Destroy(effect, seconds);
			}
		}
		
		m_liveEffects.Clear();
	}
	
	/// <summary>
	/// The particle system of the last effect fired, or null.
	/// </summary>
	public ParticleSystem GetParticleSystem()
	{
		if (m_liveEffects.Count == 0 || m_liveEffects[m_liveEffects.Count - 1] == null)
		{
			return null;
		}
		
		return m_liveEffects[m_liveEffects.Count - 1].GetComponentInChildren<ParticleSystem>();
	}
	
	private void StopEmitting(GameObject effect)
	{
		foreach (ParticleSystem particles in effect.GetComponentsInChildren<ParticleSystem>())
		{
			particles.Stop();
		}
	}
}
