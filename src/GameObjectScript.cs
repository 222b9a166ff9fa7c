/*
 * Base behaviour for objects that appear in waves: it decides whether the object is active this
 * wave, hides it until its start delay passes, moves it along its waypoint path, and handles
 * health, effects, warnings, sinking and removal. Update handles one phase per frame in order: a
 * running warning timer blocks everything else, then comes sinking, then the waypoint removal
 * check, and only then visibility and movement. Visibility changes also reach the reflection made
 * by CreateReflectionForThisObjectScript, and the level controller is found once and cached for
 * the methods that need it.
 */
using UnityEngine;

public class GameObjectScript : MonoBehaviour
{
	public bool destroysNut = true;
	
	public enum LayerType
	{
		None,
		Water,
		Scafold,
		Dam,
		Nut,
	}
	
	public LayerType layerType = LayerType.None;
	
	public enum WaveAppearanceType
	{
		OnThisWaveOnly,
		OnThisWaveOrHigher,
	}
	
	[System.Serializable]
	public class RangeInt
	{
		public int min;
		public int max;
	}
	
	[System.Serializable]
	public class ProbabliltyOfAppearance
	{
		public bool active;
		public RangeInt [] percentageChangeForNumStones;
		
		private int waveNumberAskedFor = -1;
		private bool isActive;
		
		public bool GetIsActive(LevelControllerScript levelController, int activeWaveNumber)
		{
			// With the gate switched off, the object always passes.
			if ( !active )
			{
				return true;
			}
			
			// A roll happens only when a higher wave number arrives, and later calls in the same
			// wave return the cached result; waveNumberAskedFor starts at -1, so the first call
			// always rolls.
			if ( activeWaveNumber > waveNumberAskedFor )
			{
				waveNumberAskedFor = activeWaveNumber;
				
				if (!levelController)
				{
					isActive = true;
					return true;
				}
				
				int numStones = levelController.GetNumStonesLeft();

				if ( percentageChangeForNumStones == null )
				{
					isActive = true;
					return true;
				}
				
				// The stones-left count indexes the table and is clamped to its last entry; with
				// three ranges, 1 stone left uses index 1 and 7 stones left uses index 2.
				if ( numStones >= percentageChangeForNumStones.Length )
				{
					numStones = percentageChangeForNumStones.Length-1;
				}
				
				RangeInt range = percentageChangeForNumStones[numStones];
				
				// A range whose max is zero or less rules the object out for the whole wave.
				if ( range.max <= 0 )
				{
					isActive = false;
					return false;
				}
				
				// Random.Range with ints excludes max, and dice runs from 0 to 99; with a range of
				// 20 to 40 that draws 30, the object appears when dice is 0 to 30, 31 chances in
				// 100.
				int amountNeeded = Random.Range(range.min, range.max);
				
				int dice = Random.Range(0, 100);
				
				isActive = dice <= amountNeeded;
			}
			
			return isActive;
		}
	}
	
	public int waveNumber = 1;

	public WaveAppearanceType waveAppearance = WaveAppearanceType.OnThisWaveOrHigher;
	
	public ProbabliltyOfAppearance probabilityOfAppearance = new ProbabliltyOfAppearance();
	
	private bool isDestroyed;
	public float m_startDelay; // Amount of time no to be visible
	
	public bool separateEffectForHitsFromBehind;

	
	private string type = string.Empty;
	
	private CountdownTimer m_warningTimer;
	private GameObject m_warningIcon;
	
	private int health;
	
	private float m_timeActive;

	private Vector3 startPosition;
	public Quaternion startOrientation;
	
	public int strength;
	
	private ObjectWaterMotionScript waterScript;
	
	private bool m_lastVisible = true;
	
	public WayPointMovementScript	wayPointMovement = new WayPointMovementScript();

	public Side m_spawnSide;
	
	public int m_layerNumber;
	
	public ObjectType m_objectType;
	public ObjectType m_spawnedObjectType;
	public int	m_positionInSpawnChain;
	public bool	m_dontRespawnAtEdgeofScreen;
	public GameObject m_destroyedBy;
	
	public EffectsScript	nutImpactEffect = new EffectsScript();
	public EffectsScript	nutImpactFromBehindEffect = new EffectsScript();
	public EffectsScript	destroyedEffect = new EffectsScript();
	
	public float m_timeNeedingDestroying;
	
	public bool m_reflectStones;
	public bool	m_reflectsStonesFromBackInsteadOfDestroyingStone;
	
	public AnimationClip m_loopingAnimation;
	public bool m_fixedOrientation;
	
	public GameObject	m_wakePrefab;
	protected GameObject m_wakeObject;
	
	// Use this for initialization
	virtual protected void Start ()
	{
		waterScript = GetComponent<ObjectWaterMotionScript>();
		
		wayPointMovement.SetStartPosition(transform.position);
		
		nutImpactEffect.SetOwner(gameObject);
		nutImpactFromBehindEffect.SetOwner(gameObject);
		destroyedEffect.SetOwner(gameObject);
		
		startPosition = transform.position;
		startOrientation = transform.rotation;

		// Health starts at strength; a strength of 0 makes ReduceHealth ignore all damage.
		health = strength;
		
		// Apply wake effect if listed:
		if (m_wakePrefab != null && GetComponent<ReflectedObjectScript>() == null)
		{
			// Reflection copies carry ReflectedObjectScript, so they get no wake of their own.
			m_wakeObject = Instantiate(m_wakePrefab) as GameObject;

			Vector3 localPos = m_wakeObject.transform.localPosition;
			
			// Parenting keeps the world position, so the prefab's local offset, read beforehand,
			// is put back afterwards.
			m_wakeObject.transform.parent = transform;
			
			m_wakeObject.transform.localPosition = localPos;
			m_wakeObject.transform.localRotation = m_wakePrefab.transform.localRotation;
			
			// A BadBoat spawned on the Right side has its wake turned about the up axis by 180 *
			// Deg2Rad.
			if (m_objectType == ObjectType.BadBoat && m_spawnSide == Side.Right)
			{
				m_wakeObject.transform.RotateAround(new Vector3(0,1,0), 180 * Mathf.Deg2Rad);
			}
		}

		if(wayPointMovement != null)
		{
			wayPointMovement.OnStart();
		}
	}
	
	virtual public void OnDestroy()
	{
		if (m_warningIcon != null)
		{
			Destroy(m_warningIcon);
		}
		
		// The impact effects are stopped outright, while the destroyed effect is stopped through
		// StopWithLifetime with 5.
		nutImpactEffect.Stop(true);
		nutImpactFromBehindEffect.Stop(true);
		destroyedEffect.StopWithLifetime(5);
	}
	
	private bool m_isSinking = false;
	private Vector4 m_sinkToPosition;
	public float m_sinkSpeed = 1;
	
	public void Sink()
	{
		m_isSinking = true;
		
		// The sink target is one collider height below the current position; Update moves there at
		// m_sinkSpeed and destroys the object on arrival, while a speed of zero or less leaves it
		// where it is.
		m_sinkToPosition = transform.position + new Vector3(0, -collider.bounds.size.y, 0);
	}
	
	public void SetWarning(float duration, GameObject warningPrefab)
	{
		// A positive duration starts a warning; with a prefab, an icon is placed at the object's
		// position and the object is hidden. A duration of zero or less cancels any running
		// warning.
		if (duration > 0)
		{
			m_warningTimer = new CountdownTimer();
			m_warningTimer.Init(duration);
			
			if (warningPrefab != null)
			{
				m_warningIcon = Instantiate(warningPrefab) as GameObject;
				
				WarningTargetScript wtScript = m_warningIcon.GetComponent<WarningTargetScript>();
				
				if (wtScript != null)
				{
					wtScript.InitIcon(transform.position);
				}

				SetVisible(false);
			}
		}
		else
		{
			m_warningTimer = null;
		}
	}
	
	private LevelControllerScript levelController;
	
	// Update is called once per frame
	virtual protected void Update ()
	{
		if (m_warningTimer != null)
		{
			// While the timer runs, Update returns early, so nothing sinks, moves or changes
			// visibility; once Run reports true, the icon is removed and normal updates resume on
			// the next frame.
			if (m_warningTimer.Run())
			{
				if (m_warningIcon != null)
				{
					Destroy(m_warningIcon);
				}
				
				m_warningTimer = null;
			}
			
			return;
		}
		
		if ( m_isSinking && m_sinkSpeed > 0 )
		{
			transform.position = Vector3.MoveTowards(transform.position, m_sinkToPosition, m_sinkSpeed * Time.deltaTime);
			
			if ( Vector3.Distance(transform.position, m_sinkToPosition) < 0.01f )
			{
				Destroy(gameObject);
			}
			
			return;
		}
		
		if (wayPointMovement != null)
		{
			if (wayPointMovement.m_needsDestroying)
			{
				m_timeNeedingDestroying += LevelControllerScript.GetPlayingTimeDelta();
			}
			
			// The object is reported to the wave manager, a boat is also removed from the level's
			// targets, and the object is destroyed.
			if (wayPointMovement.m_needsDestroying || (GetLevelController().GetLevelWonCondition() && m_timeNeedingDestroying > 4))
			{
				WaveManagerScript.GetInstance().OnObjectReachedOtherSide(this);

				if (GetComponent<BoatScript>() != null)
				{
					GetLevelController().RemoveTarget(gameObject);
				}
				
				Destroy(gameObject);
				return;
			}
		}
		
  		float deltaTime = LevelControllerScript.GetPlayingTimeDelta();

		// While the game is paused, elapsed time is zero, which freezes the active timer and
		// movement.
		if (GetLevelController().GetIsPaused())
		{
			deltaTime = 0;
		}
		
		bool isActive = GetIsActiveThisWave();
		
		if (isActive)
		{
			m_timeActive += deltaTime;
		}
		else
		{
			m_timeActive = 0;
		}

		// Inactive objects, and those still inside their start delay, stay hidden and parked at
		// the start of their path; with m_startDelay of 2, the object appears after 2 seconds of
		// active play time.
		if(!isActive || m_timeActive < m_startDelay)
		{
			SetVisible(false);
			
			if(wayPointMovement != null)
			{
				wayPointMovement.Reset();
				
				transform.position = wayPointMovement.GetCurrentPosition();
			}
		}
		else if( wayPointMovement == null || wayPointMovement.GetIsActive() )
		{
			if(m_timeActive >= m_startDelay)
			{
				if(waterScript != null)
				{
					// The water offset is fed to the path as extra height before stepping, so the
					// water motion adds to the path height.
					float waterYOffset = GetWaterYOffset();
					
					wayPointMovement.SetAdditionalY(waterYOffset);
				}
						
				SetVisible(true);
				
				wayPointMovement.Update(deltaTime);
				
				transform.position = wayPointMovement.GetCurrentPosition();
			}
		}
	}
	
	public void SetVisible(bool show)
	{
		// m_lastVisible starts true, so a first call with true does nothing, and repeated calls
		// with the same value skip the renderer walk.
		if ( show == m_lastVisible )
		{
			return;
		}
		
		m_lastVisible = show;
		
		SetVisible(show, gameObject);
		
		CreateReflectionForThisObjectScript reflectionScript = GetComponent<CreateReflectionForThisObjectScript>();
		
		if ( reflectionScript != null )
		{
			GameObject reflectionObject = reflectionScript.GetReflectedObject();
			
			if ( reflectionObject != null )
			{
				SetVisible(show, reflectionObject);
			}
		}
	}
	
	/// <summary>
	/// Toggles every mesh renderer, skinned renderer and mesh collider under go, so a hidden object
	/// also stops colliding through its mesh colliders.
	/// </summary>
	public virtual void SetVisible(bool show, GameObject go)
	{
		MeshRenderer[] renderers = go.GetComponentsInChildren<MeshRenderer>();
		
		foreach( MeshRenderer renderer in renderers )
		{
			renderer.enabled = show;
		}
		
		SkinnedMeshRenderer[] srenderers = go.GetComponentsInChildren<SkinnedMeshRenderer>();
		
		foreach( SkinnedMeshRenderer renderer in srenderers )
		{
			renderer.enabled = show;
		}
		
		MeshCollider[] colliders = go.GetComponentsInChildren<MeshCollider>();
		
		foreach( MeshCollider collider in colliders )
		{
			collider.enabled = show;
		}
	}
	
	public float GetWaterYOffset()
	{
		if(waterScript != null)
		{
			return waterScript.GetYOffset();
		}
		
		return 0;
	}
	
	public void ReduceHealth(int healthReduction)
	{
		// A strength of 0 means damage is ignored entirely.
		if (strength == 0)
		{
			return;
		}
		
		// Example: strength 3 and hits of 2 give 3, 1, then -1, destroying the object on the
		// second hit; later hits are ignored because health is no longer positive.
		if(health > 0)
		{
			health -= healthReduction;
			
			if(health <= 0)
			{
				DestroyObject();
			}
		}
	}
	
	protected void SetType(string str)
	{
		type = str;
	}

	public string GetGameObjectType()
	{
		return type;
	}
	
	public Vector3 GetStartPosition()
	{
		return startPosition;
	}
	
	public Quaternion GetStartOrientation()
	{
		return startOrientation;
	}
	
	public int GetHealth()
	{
		return health;
	}	
	
	public int GetWaveNumber()
	{
		return waveNumber;
	}
	
	public void PlayImpactEffect(bool hitFromBehind)
	{
		// The from-behind effect is used only when the hit came from behind and
		// separateEffectForHitsFromBehind is set.
		if (hitFromBehind && separateEffectForHitsFromBehind)
		{
			nutImpactFromBehindEffect.FireEffects(transform.position);
		}
		else
		{
			nutImpactEffect.FireEffects(transform.position);
		}
	}
	
	virtual public void DestroyObject()
	{
		GetLevelController().RemoveTarget(gameObject);
		
		destroyedEffect.FireEffects(transform.position);
			
		isDestroyed = true;
		
		// destroy wake particles, so it doesn't persist as an instantiated object when the parent is destroyed by the nut. 
		if (m_wakeObject != null)
		{
			Destroy(m_wakeObject);
		}
		
		Destroy(gameObject);
	}
	
	public virtual bool GetDestroysNut()
	{
		return destroysNut;
	}
	
	public bool GetIsDestroyed()
	{
		return isDestroyed;
	}
	
	//
	// Internal stuff
	//

	public bool GetIsActiveThisWave()
	{
		int activeWaveNumber = GetLevelController().GetActiveWaveNumber();
		
		// A wave number of 0 makes the object eligible in every wave, still subject to the
		// appearance roll.
		if ( waveNumber == 0 )
		{
			return probabilityOfAppearance.GetIsActive(GetLevelController(), activeWaveNumber);
		}
		
		// With waveNumber 2, OnThisWaveOrHigher admits waves 2, 3 and onward, while OnThisWaveOnly
		// admits only wave 2.
		if ( activeWaveNumber >= waveNumber && waveAppearance == WaveAppearanceType.OnThisWaveOrHigher )
		{
			return probabilityOfAppearance.GetIsActive(GetLevelController(), activeWaveNumber);
		}
		
		if ( activeWaveNumber == waveNumber && waveAppearance == WaveAppearanceType.OnThisWaveOnly )
		{
			return probabilityOfAppearance.GetIsActive(GetLevelController(), activeWaveNumber);
		}
		
		return false;
	}
	
	public LevelControllerScript GetLevelController()
	{
		// The first controller found is cached; while none exists, each call searches the scene
		// again.
		if (levelController != null)
		{
			return levelController;
		}
		
		levelController = FindObjectOfType(typeof(LevelControllerScript)) as LevelControllerScript;
		
		return levelController;
	}

	public float GetFrameTime()
	{
		// FountainScript moves by this value, so its motion follows the level's playing time
		// rather than Time.deltaTime.
		return LevelControllerScript.GetPlayingTimeDelta();
	}
}
