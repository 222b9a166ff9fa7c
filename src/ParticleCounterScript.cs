using UnityEngine;
using System.Collections;

/// <summary>
/// Turns m_numParticles into at most about m_maxNumParticles sprites. It reports each spawn's share
/// through the delegate and destroys itself once nothing is left to spawn or move.
/// </summary>
public class ParticleCounterScript : MonoBehaviour
{
	public delegate void OnParticleSpawnedDelegate(int decrement);
			
	public Vector3 m_startPosition;
	public int m_numParticles;
	public GameObject m_prefab;
	
	public float m_spawnRadius = 50;	//Screen height percentages
	public int m_maxNumParticles = 50;
	public float m_minTimeToDestination = 1;
	public float m_maxTimeToDestination = 2;
	
	public float m_minSpawnDelayBetweenParticles = 0.01f;
	public float m_maxSpawnDelayBetweenParticles = 0.1f;
	public float m_randomParticleAngleMin;
	public float m_randomParticleAngleMax = 360;
	
	public float m_minEmitSpeedScreenHeightFraction = 0.75f;
	public float m_maxEmitSpeedScreenHeightFraction = 1.0f;
	public Vector3 m_gravityScreenHeightFraction = new Vector3(0, -1, 0);
	
	public float m_maxSpawnAngleD = 30;
	
	public float m_randomDelay;
	
	class Entry
	{
		public GameObject go;
		public Transform uiTrans;
		
		public float timeToArrive;
		
		public float currentTime;
		
		public Vector3 startPosition;
		
		public Vector3 velocity;
		
		public void SetPosition(Vector3 pos)
		{
			this.uiTrans.position = pos;
		}
	}
	
	private ArrayList m_entryList = new ArrayList();
	
	private bool m_finishQuickly;
	
	public OnParticleSpawnedDelegate m_onParticleSpawnedDelegate;
	
	private int m_decrementAmount = 1;
	
	// Use this for initialization
	void Start ()
	{
		// Integer division: 120 particles with a maximum of 50 give 120/50+1 = 3 per sprite, so 40
		// sprites. m_maxNumParticles must not be 0.
		m_decrementAmount = (m_numParticles/m_maxNumParticles)+1;
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_randomDelay -= Time.deltaTime;
		
		//If we are finishing quickly, decrement score and destroy
		if(m_finishQuickly)
		{
			if(m_onParticleSpawnedDelegate != null)
			{
				// Reports the whole remainder in one call, so the delegate's reports always add up
				// to the starting m_numParticles.
				m_onParticleSpawnedDelegate(m_numParticles);
			}
			m_numParticles = 0; //To make GetHasFinished() return true, and get us destroyed below
		}
		else
		{
			//If its time to spawn another
			if(m_randomDelay <= 0 && m_numParticles > 0)
			{
				//Play particle sound if not playing
				if(!audio.isPlaying) {
					audio.Play();
				}
				GameObject go = (GameObject)Instantiate(m_prefab);
				
				//Create particle entry
				Entry entry = new Entry();
				entry.go = go;
				entry.uiTrans = go.transform;
				entry.startPosition = m_startPosition;
				entry.timeToArrive = Random.Range(m_minTimeToDestination, m_maxTimeToDestination);
				entry.currentTime = 0;
				entry.SetPosition(m_startPosition);
								
				entry.velocity = new Vector3(0, -Random.Range(m_minEmitSpeedScreenHeightFraction, m_maxEmitSpeedScreenHeightFraction), 0);
				
				int oldNumParticles = m_numParticles;
				// The clamp makes the last spawn report only what remains. For example, 2 left
				// with a step of 3 reports 2.
				m_numParticles = Mathf.Max(0, m_numParticles-m_decrementAmount);
				int decrement = oldNumParticles-m_numParticles;
				
				UIElementScript uiElementScript = go.GetComponent<UIElementScript>();
				uiElementScript.SetAngle(Random.Range(m_randomParticleAngleMin, m_randomParticleAngleMax));
				
				if(m_onParticleSpawnedDelegate!=null)
				{
					m_onParticleSpawnedDelegate(decrement);
				}
				
				//Add random force within a cone
				float angle = Random.Range(-m_maxSpawnAngleD, m_maxSpawnAngleD);
				
				// y is moved into z for the rotation and moved back afterwards.
				Vector3 v = MathsScript.Vector3Rotate(new Vector3(entry.velocity.x, 0, entry.velocity.y), 0, angle*Mathf.Deg2Rad);
				entry.velocity = new Vector3(v.x, v.z, 0);
				
				m_entryList.Add(entry);
				
				m_randomDelay = Random.Range(m_minSpawnDelayBetweenParticles, m_maxSpawnDelayBetweenParticles);
			}
		}
		
		
		//Update particle moving towards destination using velocity
		if(m_entryList.Count > 0)
		{
			// Walks backwards so RemoveAt does not skip the following entry.
			for(int i = (m_entryList.Count-1); i >= 0; i--)
			{
				Entry entry = (Entry)m_entryList[i];
						
						
								
				Vector3 pos = entry.uiTrans.position + entry.velocity * Time.deltaTime;
				// Spawn velocity points down, and subtracting the default (0,-1,0) each second
				// turns the sprite upward.
				entry.velocity -= m_gravityScreenHeightFraction * Time.deltaTime;
				
				
				
				entry.SetPosition(pos);
				
				// Removal happens only past the top at 1.05; a sprite that never climbs that high
				// stays in the list.
				if(pos.y > (1.05f))
				{
					Destroy(entry.go);
					m_entryList.RemoveAt(i);
					continue;
				}
			}
		}
		
		//If we have destroyed all of our current particles, and we have no more left, then destroy ourself.
		if(m_numParticles == 0 && m_entryList.Count == 0)
		{
			Destroy(gameObject);
		}
	}
	
	public void FinishQuickly()
	{
		m_finishQuickly = true;
	}
	
	public bool GetHasFinished()
	{
		return m_numParticles == 0;
	}
}
