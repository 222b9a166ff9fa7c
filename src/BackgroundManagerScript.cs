/*
 * Keeps the background scenery in step with a list of wanted background objects, built by name
 * from the library's named sets. AddSet and RemoveSet edit that wanted list. ChangeScenery then
 * compares it with the objects already on screen: objects still wanted stay, and the rest are
 * queued to leave. Changes that involve a "Background" object, after the first change, are hidden
 * behind a screen wipe. Update waits until the wipe is fully open, then ProcessSceneryChange swaps
 * the objects. A timer then holds the wipe for at least m_minTimeToHoldWipe seconds before fading
 * it out.
 */
using UnityEngine;
using System.Collections;

public class BackgroundManagerScript : MonoBehaviour
{
	public GameObject m_wipePrefab;

	/// <summary>
	/// Instances currently on screen, each pairing its library entry with the spawned GameObject.
	/// </summary>
	ArrayList m_activeObjects = new ArrayList();
	/// <summary>
	/// Instances queued to leave; ProcessSceneryChange calls TakeOff on them and then empties this
	/// list.
	/// </summary>
	ArrayList m_deactivingObjects = new ArrayList();
	/// <summary>
	/// Library entries to spawn on the next ProcessSceneryChange; ChangeScenery first removes any
	/// entry that is already on screen.
	/// </summary>
	ArrayList m_wantedObjects = new ArrayList();

	CountdownTimer m_removeWipeTimer;
	WhiteOutScreenScript m_screenWipe;

	BackgroundObjectLibraryScript m_library;

	bool m_changingScenery;
	/// <summary>
	/// Stays true until the first ProcessSceneryChange, so the opening scenery appears without a
	/// wipe.
	/// </summary>
	bool m_processImmediately;
	/// <summary>
	/// Set by ForceBackgroundRefresh and cleared after one ProcessSceneryChange.
	/// </summary>
	bool m_forceBGSwitch;

	public float m_minTimeToHoldWipe = 1.0f;

	void Awake()
	{
		m_removeWipeTimer = new CountdownTimer();
		m_changingScenery = false;
		m_processImmediately = true;
		m_forceBGSwitch = false;
	}

	void Start()
	{
		m_library = FindObjectOfType(typeof(BackgroundObjectLibraryScript)) as BackgroundObjectLibraryScript;
	}

	void OnDestroy()
	{
		if(m_screenWipe != null)
		{
			m_screenWipe.FadeOut();
		}
	}

	// Update is called once per frame
	void Update()
	{
		// A queued change runs only once the wipe reports fully open, so the swap happens while
		// the screen is covered.
		if (m_changingScenery && m_screenWipe != null && m_screenWipe.IsFullyOpen())
		{
			ProcessSceneryChange();
		}

		// Run reports when the hold timer started at the end of ProcessSceneryChange has expired,
		// and only then is the wipe faded out.
		if(m_removeWipeTimer.Run() && m_screenWipe != null)
		{
			m_screenWipe.FadeOut();
		}
	}

	public void ChangeScenery()
	{
		foreach (BackgroundObjectInstance d in m_activeObjects)
		{
			// Matches by name, so an active object stays whenever any wanted entry shares its
			// name.
			BackgroundObjectLibraryScript.BackgroundObjectData existing = GetObjectInWantedList(d.creationData);

			bool isBG = d.creationData.name.Contains("Background");
			if (existing == null || (isBG && m_forceBGSwitch))
			{
				m_deactivingObjects.Add(d);
				// A null creationData marks the instance for the removal loop below; removing it
				// from m_activeObjects inside this foreach would invalidate the enumerator.
				d.creationData = null;
			}
			else
			{
				// Taking a kept object off the wanted list stops ProcessSceneryChange from
				// spawning a second copy of it.
				m_wantedObjects.Remove(existing);
			}
		}

		// Walks backwards so that RemoveAt does not shift entries that have not been checked yet.
		for (int i = m_activeObjects.Count - 1; i >= 0; i--)
		{
			if (((BackgroundObjectInstance)m_activeObjects[i]).creationData == null)
			{
				m_activeObjects.RemoveAt(i);
			}
		}

		// While a wipe is already pending, the lists updated above are handled by the
		// ProcessSceneryChange that Update runs when the wipe opens.
		if (!m_changingScenery)
		{
			if (m_wantedObjects.Count > 0 || m_deactivingObjects.Count > 0) // work to do
			{
				bool bgSwitch = DoesSceneryChangeRequireBGSwitch();

				// Changes that touch no "Background" object, and the very first change, happen at
				// once with no wipe.
				if (m_processImmediately || !bgSwitch)
				{
					ProcessSceneryChange();
				}
				else
				{
					StartWipeForSceneryChange();
				}
			}
		}
	}

	/// <summary>
	/// Returns true if any leaving object's GameObject name, or any incoming entry's name, contains
	/// "Background". Spawned objects take their entry name in ProcessSceneryChange, so both checks
	/// compare the same kind of name.
	/// </summary>
	bool DoesSceneryChangeRequireBGSwitch()
	{
		foreach (BackgroundObjectInstance i in m_deactivingObjects)
		{
			if (i.instantiatedObject != null)
			{
				if (i.instantiatedObject.name.Contains("Background"))
				{
					return true;
				}
			}
		}

		foreach (BackgroundObjectLibraryScript.BackgroundObjectData i in m_wantedObjects)
		{
			if (i.name.Contains("Background"))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// On the next ChangeScenery, active objects whose name contains "Background" leave and are
	/// spawned again even though they are still wanted. That following ProcessSceneryChange also
	/// skips RegisterAllButtons.
	/// </summary>
	public void ForceBackgroundRefresh()
	{
		m_forceBGSwitch = true;
	}

	void StartWipeForSceneryChange()
	{
		m_changingScenery = true;
		
		// Reuses the existing wipe by fading it back in; the prefab is instantiated only the first
		// time.
		if (m_screenWipe != null)
		{
			m_screenWipe.FadeIn();
		}
		else if (m_wipePrefab != null)
		{
			GameObject o = Instantiate(m_wipePrefab) as GameObject;
			m_screenWipe = o.GetComponent<WhiteOutScreenScript>();
		}
	}

	void ProcessSceneryChange()
	{
		m_changingScenery = false;
		// From here on, background changes go through the wipe.
		m_processImmediately = false;
		
		foreach (BackgroundObjectInstance d in m_deactivingObjects)
		{
			if (d.instantiatedObject != null)
			{
				BackgroundObjectScript obj = d.instantiatedObject.GetComponent<BackgroundObjectScript>();
				if (obj != null)
				{
					obj.TakeOff();
				}
			}
		}

		foreach (BackgroundObjectLibraryScript.BackgroundObjectData i in m_wantedObjects)
		{
			BackgroundObjectInstance newObj = new BackgroundObjectInstance();
			newObj.creationData = i;
			// A new GameObject is created for every wanted entry, named after the entry so that
			// later name checks work.
			newObj.instantiatedObject = (GameObject)Instantiate(i.backgroundObject);
			newObj.instantiatedObject.name = i.name;
			
			// Without a marker, the object keeps the position and rotation it got from
			// Instantiate.
			if (i.markerObject != null)
			{
				newObj.instantiatedObject.transform.position = i.markerObject.transform.position;
				newObj.instantiatedObject.transform.rotation = i.markerObject.transform.rotation;
			}
			
			BackgroundObjectScript bo = newObj.instantiatedObject.GetComponent<BackgroundObjectScript>();
			if (bo != null)
			{
				bo.BringOn();
			}
			
			m_activeObjects.Add(newObj);
		}

		// Both lists are emptied only after both loops, because the loops enumerate them.
		m_deactivingObjects.Clear();
		m_wantedObjects.Clear();

		if (!m_forceBGSwitch)
		{
			LevelControllerScript.GetInstance().RegisterAllButtons();
		}
		m_forceBGSwitch = false;
		// Runs after the new objects exist, so their tagged water and removable objects are found.
		CheckForDeviceOverrides();

		if (m_screenWipe != null)
		{
			// Starts the minimum hold; Update fades the wipe out when this timer runs out.
			m_removeWipeTimer.Init(m_minTimeToHoldWipe);
		}
	}

	/// <summary>
	/// Applies per-device options to the current scene. It swaps every "Water"-tagged renderer's
	/// material when an override is set, destroys every object carrying a listed tag, and then lets
	/// any WaterShaderController re-register its water materials.
	/// </summary>
	void CheckForDeviceOverrides()
	{
		DeviceManagerScript.DeviceOptions options = DeviceManagerScript.GetInstance().GetOptions();

		Material m = options.useThisWaterMaterial;
		if (m != null)
		{
			GameObject[] allWater = GameObject.FindGameObjectsWithTag("Water");
			foreach(GameObject obj in allWater)
			{
				obj.renderer.material = m;
			}
		}		
		
		if (options.backgroundTagsToRemove != null)
		{			
			foreach(string tag in options.backgroundTagsToRemove)
			{
				GameObject[] taggedObjects = GameObject.FindGameObjectsWithTag(tag);
				foreach(GameObject obj in taggedObjects)
				{
					Destroy(obj);
				}
			}
		}

		WaterShaderController wsc = FindObjectOfType(typeof(WaterShaderController)) as WaterShaderController;
		if (wsc != null)
		{
			wsc.RegisterWaterMaterials();
		}
	}
	#region "userMethods"

	/// <summary>
	/// Takes every object of the named set out of the wanted list. It does nothing when the library
	/// or the set is not found.
	/// </summary>
	public void RemoveSet(string setName)
	{	
		if (m_library == null)
		{
			m_library = FindObjectOfType(typeof(BackgroundObjectLibraryScript)) as BackgroundObjectLibraryScript;
		}
		
		if (m_library == null)
		{		
			return;
		}

		
		BackgroundObjectSetScript set = m_library.GetSet(setName);
		if (set == null)
		{			
			return;
		}

		foreach (string objectName in set.backgroundObjectList)
		{
			BackgroundObjectLibraryScript.BackgroundObjectData o = m_library.GetObject(objectName);
			if (GetObjectInWantedList(o) != null)
			{
				m_wantedObjects.Remove(o);
			}
		}
	}

	/// <summary>
	/// A leading '-' removes the named set instead, so "-Night" calls RemoveSet("Night").
	/// </summary>
	public void AddSet(string setName) // or remove it
	{
		if (m_library == null)
		{
			m_library = FindObjectOfType(typeof(BackgroundObjectLibraryScript)) as BackgroundObjectLibraryScript;
			if (m_library == null)
			{
				return;
			}
		}

		// A null or empty name is ignored.
		if (setName == null || setName.Length == 0)
		{
			return;
		}

		if (setName[0] == '-')
		{
			RemoveSet(setName.Substring(1));
			return;
		}

		// "KeepCurrent" puts every active object back into the wanted list, so the next
		// ChangeScenery keeps them on screen.
		if (setName == "KeepCurrent")
		{
			foreach (BackgroundObjectInstance d in m_activeObjects)
			{
				BackgroundObjectLibraryScript.BackgroundObjectData data = d.creationData;
				m_wantedObjects.Add(data);
			}
			return;
		}

		BackgroundObjectSetScript set = m_library.GetSet(setName);
		if (set == null)
		{
			return;
		}

		foreach (string objectName in set.backgroundObjectList)
		{
			BackgroundObjectLibraryScript.BackgroundObjectData o = m_library.GetObject(objectName);
			// Skips objects already wanted by name, so overlapping sets add each object once.
			if (GetObjectInWantedList(o) == null)
			{
				m_wantedObjects.Add(o);
			}
		}
	}

	private class BackgroundObjectInstance
	{
		public BackgroundObjectLibraryScript.BackgroundObjectData creationData;
		public GameObject instantiatedObject;
	}

	/// <summary>
	/// Returns the first active instance whose entry name matches, or null.
	/// </summary>
	BackgroundObjectInstance GetIsObjectActive(BackgroundObjectLibraryScript.BackgroundObjectData objData)
	{
		foreach (BackgroundObjectInstance active in m_activeObjects)
		{
			if (objData.name == active.creationData.name)
			{
				return active;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the wanted entry with the same name, not necessarily the same object, or null when
	/// none matches.
	/// </summary>
	BackgroundObjectLibraryScript.BackgroundObjectData GetObjectInWantedList(BackgroundObjectLibraryScript.BackgroundObjectData objData)
	{
		foreach (BackgroundObjectLibraryScript.BackgroundObjectData wanted in m_wantedObjects)
		{
			if (objData.name == wanted.name)
			{
				return wanted;
			}
		}

		return null;
	}
	#endregion
}
