using UnityEngine;

/// <summary>
/// A wave boat. It counts as a target from Start. Each stone that touches it takes
/// m_numHitsPerBoatHit off its health (strength; 0 means it cannot be sunk), and the hit that
/// brings the health to 0 sinks it. The level controller scores a hit before the stone records it,
/// because the score reads the stone's count of boats hit so far. Stones pass through boats; a bad
/// boat's eating of the stone is done by the level controller.
/// </summary>
public class BoatScript : GameObjectScript
{
	public string m_colourName = "";
	public GameObject model;
	public int numCoinsForSinking;
	public int numPointsForSinking;
	public bool m_isColoured;
	public string m_debugInfo = "";
	
	// The stone that hit last, so a stone touching again does not hit again.
	private GameObject m_lastHitBy;
	
	protected override void Start()
	{
		base.Start();
		
		GetLevelController().AddTarget(gameObject);
	}
	
	public override bool GetDestroysNut()
	{
		return false;
	}
	
	private void OnTriggerEnter(Collider other)
	{
		OnCollidedWithGameObject(other.gameObject);
	}
	
	private void OnCollisionEnter(Collision collision)
	{
		OnCollidedWithGameObject(collision.gameObject);
	}
	
	private void OnCollidedWithGameObject(GameObject other)
	{
		NutScript nut = other.GetComponent<NutScript>();
		
		if (nut == null || nut.GetIsDestroyed() || GetIsDestroyed() || other == m_lastHitBy)
		{
			return;
		}
		
		m_lastHitBy = other;
		
		bool sunk = strength > 0 && GetHealth() <= nut.m_numHitsPerBoatHit;
		
		GetLevelController().OnStoneHitBoat(nut, this, sunk);
		
		if (sunk)
		{
			nut.OnHitAndSunkBoat(this);
		}
		else
		{
			nut.OnHitBoatButNotSunk();
		}
		
		// Sinks the boat through DestroyObject when the health reaches 0.
		ReduceHealth(nut.m_numHitsPerBoatHit);
	}
	
	/// <summary>
	/// Also the silent cleanup of LevelControllerScript.SinkAllBoats, so it neither scores nor
	/// tells the wave manager. The wake is let go to sink on its own.
	/// </summary>
	public override void DestroyObject()
	{
		if (GetIsDestroyed())
		{
			return;
		}
		
		if (m_wakeObject != null)
		{
			WakeScript wake = m_wakeObject.GetComponent<WakeScript>();
			
			if (wake != null)
			{
				wake.RemoveWake();
				m_wakeObject = null;
			}
		}
		
		base.DestroyObject();
	}
	
	/// <summary>
	/// A splitter's blast: the boat sinks with no stone, so nothing is scored, but the wave manager
	/// counts it as sunk.
	/// </summary>
	public void ExploadBoat()
	{
		if (GetIsDestroyed())
		{
			return;
		}
		
		WaveManagerScript.GetInstance().OnBoatSunk(this);
		
		DestroyObject();
	}
	
	public void AddDebugInfo(string info)
	{
		m_debugInfo += info;
	}
	
	public bool GetIsColoured()
	{
		return m_isColoured;
	}
	
	/// <summary>
	/// Called straight after Instantiate, before Start, so the tint goes onto the materials at once
	/// for the reflection to copy.
	/// </summary>
	public void SetColour(GameObject go, string colourName, Color colour)
	{
		m_colourName = colourName;
		
		foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>())
		{
			renderer.material.color = colour;
		}
	}
	
	public int GetNumPointsForSinking()
	{
		return numPointsForSinking;
	}
}
