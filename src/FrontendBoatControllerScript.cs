/*
 * Spawns banner boats on a countdown timer while enabled. With no sequence running it repeats
 * m_defaultBoatEntry. A named scripted sequence hands out its entries one at a time, and each
 * entry sets the random delay before the next. When the entries run out, default boats resume
 * after m_timeBeforeDefaultBoats. Starting a sequence or ending one sends every existing banner
 * boat rushing off.
 */
using UnityEngine;
using System;

public class FrontendBoatControllerScript : MonoBehaviour
{
	[System.Serializable]
	public class LabelObjectData
	{
		public Texture image;
		public string nameText;
		public string extraText;
	}

	[System.Serializable]
	public class SequenceEntry
	{
		public int layer;
		public ObjectType type;
		public Side side;

		public LabelObjectData label;

		public float speedMin;
		public float speedMax;

		public float boatSpawnTimeMin;
		public float boatSpawnTimeMax;
	}

	[System.Serializable]
	public class ScriptedSequence
	{
		public string name;
		public SequenceEntry[] entries;
		public float timeBeforeStart;

		int m_currentEntry;
		
		public void Init()
		{
			m_currentEntry = 0;
		}

		/// <summary>
		/// Returns entries in array order and null after the last one; Init resets it to the first.
		/// </summary>
		public SequenceEntry GetNextEntry()
		{
			SequenceEntry entry = null;

			if (m_currentEntry < entries.Length)
			{
				entry = entries[m_currentEntry];
				m_currentEntry++;
			}

			return entry;
		}
	}	
	
	public CountdownTimer m_spawnTimer;
	public ScriptedSequence[] m_allSequences;
	public SequenceEntry m_defaultBoatEntry;
	public float m_timeBeforeDefaultBoats;

	ObjectReferenceScript m_referenceList;
	bool m_enabled;

	ScriptedSequence m_currentSequence;

	void Awake()
	{
		m_enabled = false;
		m_spawnTimer = new CountdownTimer();
		m_currentSequence = null;
	}

	void Start()
	{
		m_referenceList = FindObjectOfType(typeof(ObjectReferenceScript)) as ObjectReferenceScript;
		m_spawnTimer.Init(m_timeBeforeDefaultBoats);
	}

	/// <summary>
	/// Returns false when the same sequence is already running and forceStart is false, or when no
	/// sequence has this name. Otherwise the named sequence restarts from its first entry.
	/// </summary>
	public bool TryStartSequence(string name, bool forceStart)
	{
		if (m_currentSequence != null && m_currentSequence.name == name && !forceStart)
		{
			return false;
		}

		foreach (ScriptedSequence seq in m_allSequences)
		{
			if (seq.name == name)
			{
				return TryBeginNamedSequence(seq);
			}
		}
		
		return false;
	}

	public bool IsRunningSequence()
	{
		return m_currentSequence != null;
	}
	
	bool TryBeginNamedSequence(ScriptedSequence seq)
	{
		// Clears the current boats before the new sequence. The timer this sets is replaced below
		// by the sequence's own start delay.
		EndCurrentSequence();
		m_currentSequence = seq;
		m_currentSequence.Init();
		// Starting a sequence also turns spawning on if it was off.
		SetEnabled(true);
		m_spawnTimer.Init(seq.timeBeforeStart);

		return true;
	}

	public void SetEnabled(bool enable)
	{
		m_enabled = enable;
	}
	
	void Update()
	{
		if (!m_enabled)
		{
			return;
		}
		
		if (m_spawnTimer.Run())
		{
			SpawnNewBoat();
		}
	}
	
	void SpawnNewBoat()
	{
		SequenceEntry entry = null;

		if (m_currentSequence != null)
		{
			// A null here means the sequence has used up its entries.
			entry = m_currentSequence.GetNextEntry();
		}
		else
		{
			entry = m_defaultBoatEntry;
		}

		if (entry != null)
		{
			GameObject obj = SpawnObject(entry.type, entry.side, entry.layer);
			BannerBoatScript bb = obj.GetComponent<BannerBoatScript>();
			if (bb != null)
			{
				bb.SetSpeed(UnityEngine.Random.Range(entry.speedMin, entry.speedMax));
				
				bb.SetBannerDetails(entry.label.nameText, entry.label.extraText, entry.label.image);
			}

			// The float Random.Range picks a delay between boatSpawnTimeMin and boatSpawnTimeMax,
			// for example 2 to 5 seconds.
			m_spawnTimer.Init(UnityEngine.Random.Range(entry.boatSpawnTimeMin, entry.boatSpawnTimeMax));
		}
		else
		{
			// When the sequence ends, the controller falls back to default boats after the usual
			// wait.
			m_currentSequence = null;
			m_spawnTimer.Init(m_timeBeforeDefaultBoats);
		}
	}

	#region "userMethods"
	public void EndCurrentSequence()
	{
		BannerBoatScript[] banners = FindObjectsOfType(typeof(BannerBoatScript)) as BannerBoatScript[];

		foreach (BannerBoatScript bb in banners)
		{
			bb.RushOff();
		}

		m_spawnTimer.Init(m_timeBeforeDefaultBoats);
		m_currentSequence = null;
	}
	#endregion

	GameObject SpawnObject(ObjectType objectType, Side side, int layer)
	{
		if (side == Side.Random)
		{
			// Integer Random.Range excludes its upper bound, so this yields 0 or 1, an even left
			// or right choice.
			side = UnityEngine.Random.Range(0, 2) == 0 ? Side.Left : Side.Right;
		}
		
		if (layer <= 0)
		{
			// A layer of zero or less means random: Range(1, 11) gives 1 through 10.
			layer = UnityEngine.Random.Range(1, 11);
		}

		GameObject obj = MovingObjectScript.CreateObject(m_referenceList, objectType, 0.0f, side, layer, 0.0f, 0.0f);
		return obj;
	}	
}
