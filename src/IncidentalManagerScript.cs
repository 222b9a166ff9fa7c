/*
 * Spawns small incidental objects from named time collections. Start groups marker positions by
 * type, and TryBeginIncidentalTime picks which collection's timers run. Each time a timer fires,
 * Update spawns that incidental at a random marker of its type, facing the world origin, up to
 * m_maxNumIncidentals alive at once. An expiry callback removes and destroys each one. When device
 * options turn incidentals off, the component disables itself and ignores requests.
 */
using UnityEngine;
using System.Collections;

public class IncidentalManagerScript : MonoBehaviour
{
	[System.Serializable]
	public class IncidentalData
	{
		public GameObject prefab;
		public float timeBetweenSpawnsMin = 4.0f;
		public float timeBetweenSpawnsMax = 10.0f;
		public CountdownTimer spawnTimer = new CountdownTimer();
	}

	[System.Serializable]
	public class IncidentalTimeCollection
	{
		public string name;
		public IncidentalData[] allIncidentals;
	}

	public IncidentalTimeCollection[] m_allIncidentals;

	ArrayList m_incidentals;
	/// <summary>
	/// One list of positions per marker type, indexed by the type cast to int; Start allocates
	/// five.
	/// </summary>
	ArrayList[] m_allIncidentalMarkers;
	int m_currentTimeCollection;
	bool m_canSpawnIncidentals;

	public int m_maxNumIncidentals = 5;

	void Start()
	{
		// -1 marks that no collection has been chosen yet, so Update spawns nothing.
		m_currentTimeCollection = -1;
		m_incidentals = new ArrayList();

		m_allIncidentalMarkers = new ArrayList[5];
		for (int i = 0; i < m_allIncidentalMarkers.Length; i++)
		{
			m_allIncidentalMarkers[i] = new ArrayList();
		}

		IncidentalMarker[] markers = FindObjectsOfType(typeof(IncidentalMarker)) as IncidentalMarker[];
		foreach (IncidentalMarker marker in markers)
		{
			m_allIncidentalMarkers[(int)marker.type].Add(marker.transform.position);
		}

		DeviceManagerScript deviceManager = DeviceManagerScript.GetInstance();
		m_canSpawnIncidentals = deviceManager.GetOptions().useIncidentals;
		// Disabling the component stops Update, and TryBeginIncidentalTime checks the same flag.
		enabled = m_canSpawnIncidentals;
	}

	void StartIncidentalTime(int newIndex)
	{
		// Asking for the collection that is already running leaves its timers as they are.
		if (newIndex != m_currentTimeCollection)
		{
			m_currentTimeCollection = newIndex;

			foreach (IncidentalData data in m_allIncidentals[m_currentTimeCollection].allIncidentals)
			{
				// Each incidental gets its own random first delay between its min and max.
				data.spawnTimer.Init(Random.Range(data.timeBetweenSpawnsMin, data.timeBetweenSpawnsMax));
			}
		}
	}

	public void TryBeginIncidentalTime(string name)
	{
		if (!m_canSpawnIncidentals)
		{
			return;
		}

		// Counts positions until the matching name, giving that collection's index in
		// m_allIncidentals.
		int index = 0;
		bool found = false;

		foreach (IncidentalTimeCollection collection in m_allIncidentals)
		{
			if (collection.name == name)
			{
				found = true;
				break;
			}
			index++;
		}

		if (found)
		{
			StartIncidentalTime(index);
		}
	}

	void Update()
	{
		if (MathsScript.IsBetween(m_currentTimeCollection, 0, m_allIncidentals.Length))
		{
			foreach (IncidentalData data in m_allIncidentals[m_currentTimeCollection].allIncidentals)
			{
				if (data.spawnTimer.Run())
				{
					TrySpawnIncidental(data);
					// The timer restarts whether or not a spawn happened, so a full cap simply
					// skips that turn.
					data.spawnTimer.Init(Random.Range(data.timeBetweenSpawnsMin, data.timeBetweenSpawnsMax));
				}
			}
		}
	}

	void TrySpawnIncidental(IncidentalData d)
	{
		if (d.prefab != null && m_incidentals.Count < m_maxNumIncidentals)
		{
			GameObject newIncidental = Instantiate(d.prefab) as GameObject;
			IncidentalBaseScript script = newIncidental.GetComponent<IncidentalBaseScript>();

			Vector3 v = GetMarkerPosition(script.m_type);
			newIncidental.transform.position = v;

			// Points from the spawn point toward the world origin, so the incidental faces the
			// middle.
			Vector3 v2 = Vector3.zero - v;
			newIncidental.transform.rotation = Quaternion.LookRotation(v2.normalized, Vector3.up);

			script.SetExpireCallback(new IncidentalBaseScript.IncidentalExpireCallback(OnIncidentalExpired));

			ReflectedObjectScript reflection = newIncidental.GetComponent<ReflectedObjectScript>();
			if (reflection != null)
			{
				reflection.SetObject(newIncidental);
			}

			// Tracked here so the cap counts it until OnIncidentalExpired removes it.
			m_incidentals.Add(script);
		}
	}

	/// <summary>
	/// Picks a random stored position for the type; integer Random.Range(0, count) never returns
	/// count. Returns the origin when the type has no markers.
	/// </summary>
	public Vector3 GetMarkerPosition(IncidentalType t)
	{
		ArrayList markers = m_allIncidentalMarkers[(int)t];
		int count = markers.Count;
		if (count > 0)
		{
			int index = Random.Range(0, count);
			return (Vector3)markers[index];
		}

		return Vector3.zero;
	}

	void OnIncidentalExpired(IncidentalBaseScript incidental)
	{
		m_incidentals.Remove(incidental);
		Destroy(incidental.gameObject);
	}
}
