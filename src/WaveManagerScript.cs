/*
 * Runs the boat waves of a level. A name from m_waveList is resolved to a WaveScript through the
 * scene's WaveListScript, and one boat is spawned per active row. More boats spawn in the same
 * layer when one is sunk or reaches the other side, until the wave's limit is met. That limit is,
 * in priority order, all missions complete, a points total, or a boat count; GetCanSpawnNewBoat,
 * GetWaveHasMoreBoats and GetWaveComplete all follow those modes. Start must run before
 * StartNextWave, and a wave must be started before the per-wave queries.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class WaveManagerScript : MonoBehaviour
{
    public string[] m_waveList;
    public int[] m_bonusScores;
    public float m_startDelay;
    public GameObject m_warningPrefab;
    public float m_deathTuneFadeInTime = 1.0f;
    /// <summary>
    /// Index into m_waveList of the running wave; StartNextWave advances it modulo the list length.
    /// </summary>
    [NonSerialized] private int m_currentWaveIndex;

	private int mNumBoatsReachedOtherSide;
    private MissionManagerScript m_missionManager;

    [Serializable]
    public class BoatColour
    {
        public string m_colourName;
        public Color m_colour;
        public int m_probability;
    };
    /// <summary>
    /// SpawnObject compares the running sum of these weights against a roll of 0 to 99; any roll
    /// not covered by the summed weights keeps the first colour.
    /// </summary>
    public BoatColour[] m_boatColourList;

    private WaveListScript m_waveListScript;
	private int mPointsScoredThisWave;
	
	private WaveScript m_previousWave;
    private WaveScript wave = null; // the current wave being run

    [NonSerialized] private bool m_gameOver = false;
    public bool m_allowPointsToCaryOver = false;

    [Serializable]
    public class NextSpawnObjectMapEntry
    {
        public ObjectType objectReachingEdge;
        public ObjectType newObject;
        public int newObjectSpeedPercentageIncrease;
    };

    // Note - only used in dev
    // The wave to be used at the start of the next 'Start' level
    private static int s_overrideStartWaveNumber = 0;
    /// <summary>
    /// The override index is static, so it is kept between levels; SetToFirstWave and
    /// StartFirstWave read it.
    /// </summary>
    public static void SetOverrideStartWave(int waveNumber)
    {
        s_overrideStartWaveNumber = waveNumber;
    }

    public NextSpawnObjectMapEntry[] m_nextSpawnObjectMapEntry;

    [Serializable]
    public class MovingObjectRecord
    {
        public ObjectType type;
        public float speed;
        public int layer;
        public GameObject gameObject;
        public Side spawnSide;
        public GameObjectScript gameObjectScript;
    };

    private int m_numBoatsSpawnedThisWave = 0;
    private int m_numBoatsSunkThisWave = 0;

    /// <summary>
    /// Adds each started wave's total score; SetToFirstWave does not reset it.
    /// </summary>
    private int m_nextScoreTarget = 0; // used to work out when level is complete

    /// <summary>
    /// Holds one MovingObjectRecord per spawned object; records for destroyed or inactive objects
    /// stay until UpdateWaveAutoSpawning removes them.
    /// </summary>
    private ArrayList m_activeGameObjectList = new ArrayList();

    private ObjectReferenceScript m_referenceList;

    private static WaveManagerScript s_instance = null;

    /// <summary>
    /// Finds the instance in the scene on first use and caches it.
    /// </summary>
    public static WaveManagerScript GetInstance()
    {
        if (s_instance == null)
        {
            s_instance = FindObjectOfType(typeof(WaveManagerScript)) as WaveManagerScript;
        }
        return s_instance;
    }

    // Use this for initialization
    public void Start()
    {
        m_missionManager = FindObjectOfType(typeof(MissionManagerScript)) as MissionManagerScript;
        MovingObjectScript.SetWarningPrefab(m_warningPrefab);
    }
	
	public bool getIsUnlimitedStones (){
		return wave.m_unlimitedStones;
	}
	
	/// <summary>
	/// Loads a wave only when the WaveListScript has already been found, which StartWaveByName
	/// does; before that, only the flag and score are reset.
	/// </summary>
	public void SetToFirstWave() {
        m_gameOver = false;
        mPointsScoredThisWave = 0;

        if (m_waveListScript != null)
        {
            m_currentWaveIndex = s_overrideStartWaveNumber;
            wave = m_waveListScript.GetWaveByName(m_waveList[m_currentWaveIndex]);
            m_previousWave = wave;
        }
    }

    public WaveScript GetCurrentWave()
    {
        return wave;
    }

    public string GetPreviousWaveName()
    {
        return m_previousWave.m_name;
    }
	
	private bool GetIsBadBoat(){
		// Counts bad boats among the tracked records and returns false at or above the wave's cap.
		// Otherwise the chance is a percentage: m_probabilityOfBadBoat 25 succeeds for rolls 0 to
		// 24 out of 0 to 99.
		int numBadBoatsOnScreen = 0;
		foreach (WaveManagerScript.MovingObjectRecord record in m_activeGameObjectList) {
			
			if (record.gameObject != null) {
				
				BoatScript bs = record.gameObject.GetComponent <BoatScript>();
				if (bs != null)
				{
					if (bs.m_objectType == ObjectType.BadBoat)
					{
						++numBadBoatsOnScreen;
					}
				}
			}
		}
		
		if (numBadBoatsOnScreen >= wave.m_maxNumberOfBadBoatsActive)
		{
			return false;
		}
		
		return UnityEngine.Random.Range(0,100) < wave.m_probabilityOfBadBoat;
	}
	
	public bool GetIsTutorialWave(){
		return wave.m_isTutotialWave;
	}
	
    public void StartWaveByName(string waveName, int score)
    {
		// The old wave is kept as previous, and its overflow score is worked out before wave is
		// replaced. Scoring 130 against a 100 total carries 30 into the new wave, or 0 if
		// carry-over is off. Clearing the record list only stops tracking; objects already in the
		// scene are not removed here.
		m_previousWave = wave;
		
		int carryOverScore = 0;
		if (wave != null && m_allowPointsToCaryOver){
			carryOverScore = Mathf.Max(0, mPointsScoredThisWave - wave.GetTotalScore());
		}
		mPointsScoredThisWave = carryOverScore;
		
		mNumBoatsReachedOtherSide = 0;
        m_activeGameObjectList.Clear();
        m_numBoatsSpawnedThisWave = 0;
        m_numBoatsSunkThisWave = 0;

        if (m_referenceList == null)
        {
            m_referenceList = FindObjectOfType(typeof(ObjectReferenceScript)) as ObjectReferenceScript;
        }

		if (m_waveListScript == null)
		{
			m_waveListScript = FindObjectOfType( typeof( WaveListScript ) ) as WaveListScript;
		}
		m_waveListScript.StartWaveByName( waveName );
		
		wave = m_waveListScript.GetWaveByName(waveName);
		
		m_nextScoreTarget += wave.GetTotalScore();
		
        // Layers 1 to 11 map to m_activeBoatRows[0] to [10]. A shorter array or a Nothing entry
        // leaves that layer empty; for example, three rows fill only layers 1 to 3.
        for (int layer = 1; layer <= 11; layer++)
        {
            bool containsBoat = ( wave.m_activeBoatRows.Length > layer - 1 ) && !(wave.m_activeBoatRows[layer - 1] == ObjectType.Nothing);
            if (containsBoat)
            {
                float speed = UnityEngine.Random.Range(wave.m_minBoatSpeed, wave.m_maxBoatSpeed);
                Side side = (UnityEngine.Random.Range(0,2) == 0) ? Side.Left : Side.Right;
                ObjectType typeOfObjectToSpawn = wave.m_activeBoatRows[layer - 1];
                
				
				// Each SpawnObject call adds a record, so bad boats spawned earlier in this loop
				// count toward the cap.
				bool isBadBoat = GetIsBadBoat();
				float warningDuration = 0.0f;
					
				if (isBadBoat){
					typeOfObjectToSpawn = ObjectType.BadBoat;
				}
				
				
				// Applies to rows configured as BadBoat as well as to rolled ones: the speed is
				// scaled and a warning time is picked.
				if (typeOfObjectToSpawn == ObjectType.BadBoat){
					speed *= wave.m_badBoatSpeedModifier;
					warningDuration =  UnityEngine.Random.Range(wave.m_minBadBoatWarningDuration, wave.m_maxBadBoatWarningDuration);
				}
				
				
                
				float randomDelayToStart = UnityEngine.Random.Range(wave.m_minStartSpawnDelay, wave.m_maxStartSpawnDelay);
                GameObject launchedObject = SpawnObject(typeOfObjectToSpawn,  side,  layer, speed, randomDelayToStart, warningDuration);

                if (launchedObject.GetComponent<BoatScript>() != null)
                {
                }
            }
        }

        BackgroundManagerScript bm = FindObjectOfType(typeof(BackgroundManagerScript)) as BackgroundManagerScript;
		// Adds every background set the wave lists, then changes scenery once.
		foreach (string setName in wave.m_backgroundObjectSets) {
			bm.AddSet(setName);
		}
		
        bm.ChangeScenery();

        // Prunes stale records unless the atmosphere is still transitioning.
        UpdateWave(score);
    }

    public void StartFirstWave(int score)
    {
        // SetToFirstWave resets the score before StartWaveByName works out carry-over, so the
        // first wave starts from zero points.
        SetToFirstWave();

        m_currentWaveIndex = s_overrideStartWaveNumber;
        String waveName =  m_waveList[m_currentWaveIndex];
        StartWaveByName(waveName, score);
    }

    public void StartNextWave(int score)
    {
        // Wraps around: with five names, index 4 goes to 0. The mission manager, which Start sets,
        // learns the new index before the wave starts.
        m_currentWaveIndex = (m_currentWaveIndex + 1) % m_waveList.Length;
        String waveName = m_waveList[m_currentWaveIndex];
        
        m_missionManager.OnStartNewWave(m_currentWaveIndex);

        StartWaveByName(waveName, score);
    }

    public int GetNumActiveGameObjects()
    {
        return m_activeGameObjectList.Count;
    }

    public void UpdateWave(int score)
    {
        // Uses the atmosphere controller held by the WaveListScript, which its StartWaveByName
        // finds.
        if (m_waveListScript.m_atmosphereController.GetIsTransitioning())
        {
            return;
        }

        UpdateWaveAutoSpawning(score);
        
    }

    public void IncrementWaveScore(int scoreInc)
    {
        mPointsScoredThisWave += scoreInc;
    }

    public void UpdateWaveAutoSpawning(int score) 
    {
        // Iterates from the end so RemoveAt does not shift entries that are still to be checked.
        for( int n = m_activeGameObjectList.Count - 1; n >= 0; n-- ) 
        {
            MovingObjectRecord record = ((MovingObjectRecord) m_activeGameObjectList[n]);
            if( record.gameObject == null || !record.gameObject.active ) 
            {
                m_activeGameObjectList.RemoveAt(n);
            }
        }
    }

    // The speed of the new boat that is spawned is determined by the speed of the boat passed in
    public void OnBoatSunk(GameObjectScript gos)
    {
        // The sunk count is raised before the check, so this boat counts against the wave's total
        // when deciding whether to replace it.
        m_numBoatsSunkThisWave++;
        if (GetWaveHasMoreBoats())
        {
            Side side = (UnityEngine.Random.Range(0, 2) == 0) ? Side.Left : Side.Right;
            float delayTime = UnityEngine.Random.Range(wave.m_minBoatSpawnDelay, wave.m_maxBoatSpawnDelay);
            // The replacement goes in the sunk boat's layer with that row's type, unless the
            // bad-boat roll replaces the type.
            ObjectType typeOfObjectToSpawn = wave.m_activeBoatRows[gos.m_layerNumber - 1];
            
			bool isBadBoat = GetIsBadBoat();
			float warningDuration = 0.0f;
				
			if (isBadBoat){
				typeOfObjectToSpawn = ObjectType.BadBoat;
			}
			
			float speed = gos.wayPointMovement.m_speed;
			if (typeOfObjectToSpawn == ObjectType.BadBoat){
				speed *= wave.m_badBoatSpeedModifier;
				warningDuration =  UnityEngine.Random.Range(wave.m_minBadBoatWarningDuration, wave.m_maxBadBoatWarningDuration);
			}
				
				
			SpawnObject(typeOfObjectToSpawn, side, gos.m_layerNumber, speed, delayTime, warningDuration);
        }
    }

    public float getProgressFraction()
    {
        // In boat-count mode progress is sunk boats over the total, e.g. 3 of 12 gives 0.25;
        // otherwise it is points over the wave's score total. Both are clamped to 0..1.
        if (wave.m_totalNumBoats > 0)
        {
            float progressFraction = (float)m_numBoatsSunkThisWave / wave.m_totalNumBoats;
            return Mathf.Clamp(progressFraction, 0.0f, 1.0f);
        }
		
		return Mathf.Clamp((float)mPointsScoredThisWave / wave.GetTotalScore(), 0.0f, 1.0f);
    }
	
	
    // Each time a boat passes the edge of the screen, a new boat is respawned that is the same
    public void OnObjectReachedOtherSide(GameObjectScript gos)
    {
        // Only respawn the boat at the edge of the screen if the spawn point didn't come from those objects
        if (gos.m_dontRespawnAtEdgeofScreen)
        {
            return;
        }

		// Counted before the checks, so a boat that triggers no respawn still uses up the wave's
		// boat budget.
		mNumBoatsReachedOtherSide ++;
		
        if (!GetWaveHasMoreBoats())
        {
            return;
        }

        if (GetCanSpawnNewBoat())
        {
            ObjectType typeOfObjectToSpawn = wave.m_activeBoatRows[gos.m_layerNumber - 1];

            // A Death row sets the game-over flag instead of respawning, and a Nothing row spawns
            // nothing.
            if (typeOfObjectToSpawn == ObjectType.Death)
            {
                m_gameOver = true;
            }
            else if (typeOfObjectToSpawn != ObjectType.Nothing)
            {
                Side side = (UnityEngine.Random.Range(0, 2) == 0) ? Side.Left : Side.Right;
                float delayTime = UnityEngine.Random.Range(wave.m_minBoatSpawnDelay, wave.m_maxBoatSpawnDelay);
                float speedMulti = 1.0f;

				float warningDuration = 0.0f;
					
			
					
				bool isBadBoat = GetIsBadBoat();
					
				if (isBadBoat){
					typeOfObjectToSpawn = ObjectType.BadBoat;
				}
				
				
				
				float speed = gos.wayPointMovement.m_speed;
				if (typeOfObjectToSpawn == ObjectType.BadBoat){
					speed *= wave.m_badBoatSpeedModifier;
					warningDuration =  UnityEngine.Random.Range(wave.m_minBadBoatWarningDuration, wave.m_maxBadBoatWarningDuration);
				}
				
				
                if (gos.m_positionInSpawnChain + 1 >= 3)
                {
                    speedMulti = 1;
                }

                GameObject spawnedObject = SpawnObject(typeOfObjectToSpawn, side, gos.m_layerNumber, speed * speedMulti, delayTime, warningDuration);
                // Each respawn records one more than the boat it replaces, so the chain position
                // grows along a layer's sequence of boats.
                spawnedObject.GetComponent<GameObjectScript>().m_positionInSpawnChain = gos.m_positionInSpawnChain + 1;
            }
        }
    }

    public bool GetGameOver()
    {
        return m_gameOver;
    }

    public bool GetWaveComplete()
    {
        // In mission mode this waits on the missions; otherwise the wave ends when
        // GetWaveHasMoreBoats is false.
        if (wave.m_finishWhenAllMissionsAreComplete)
		{
            return m_missionManager.GetAllMissionsComplete();
		}

        // wave is complete when there are no boats left
        return !GetWaveHasMoreBoats();;
    }

    public bool GetNotEnoughBoatsOnScreen()
    {
        return false;
    }
    public bool GetCanHaveMoreBoatsOnScreen()
    {
        return false;
    }
    
    /// <summary>
    /// Three modes in priority order: missions, then a positive m_totalScore as a points target,
    /// then a boat budget. In the last mode, a total of 10 with 4 reached and 5 sunk gives 9 &lt;
    /// 10, so one more boat may spawn.
    /// </summary>
    public bool GetCanSpawnNewBoat()
    {
        if (wave.m_finishWhenAllMissionsAreComplete)
		{
            return !m_missionManager.GetAllMissionsComplete();
		}

		if (wave.m_totalScore > 0)
		{
			return mPointsScoredThisWave < wave.m_totalScore;
		}

		// Total of all boats passed/killed must be less that the wave's total boats - i.e. we can only kill the wave's total num boats
		// There may be less than the level's total boats if some are spawned upon a boat reaching the other side
		
        return (mNumBoatsReachedOtherSide + m_numBoatsSunkThisWave < wave.m_totalNumBoats);
    }

    public int GetNumBoatsSunkThisWave()
    {
        return m_numBoatsSunkThisWave;
    }

    /// <summary>
    /// Uses the same first two modes as GetCanSpawnNewBoat. In boat-count mode it also needs fewer
    /// boats spawned than the total, so a wave of 10 with 10 spawned has no more boats even before
    /// they are all sunk.
    /// </summary>
    public bool GetWaveHasMoreBoats()
    {
        if (wave.m_finishWhenAllMissionsAreComplete)
		{
            return !m_missionManager.GetAllMissionsComplete();
		}

		if (wave.m_totalScore > 0)
		{
			return mPointsScoredThisWave < wave.m_totalScore;
		}
		
        if (!GetCanSpawnNewBoat())
            return false;

        return (m_numBoatsSpawnedThisWave < wave.m_totalNumBoats);
    }

    /// <summary>
    /// Side.Random is resolved first, so the record and the object store a concrete side. Layer,
    /// side and type are written into the GameObjectScript, where OnBoatSunk and
    /// OnObjectReachedOtherSide read the layer back. Only objects with a BoatScript get a colour
    /// and a stat, and only they count toward m_numBoatsSpawnedThisWave.
    /// </summary>
    public GameObject SpawnObject(ObjectType objectType, Side side, int layer, float speed, float startDelay, float warningDuration)
    {
        if (side == Side.Random)
        {
            side = (UnityEngine.Random.Range(0, 2) == 0) ? Side.Left : Side.Right;
        }

        GameObject go = MovingObjectScript.CreateObject(m_referenceList, objectType, speed, side, layer, startDelay, warningDuration);
        MovingObjectRecord movingObjectRecord = new MovingObjectRecord();
        movingObjectRecord.gameObject = go;
        movingObjectRecord.gameObjectScript = go.GetComponent<GameObjectScript>();
        movingObjectRecord.layer = layer;
        movingObjectRecord.type = objectType;
        movingObjectRecord.speed = speed;
        movingObjectRecord.spawnSide = side;

        movingObjectRecord.gameObjectScript.m_layerNumber = layer;
        movingObjectRecord.gameObjectScript.m_spawnSide = movingObjectRecord.spawnSide;
        movingObjectRecord.gameObjectScript.m_spawnedObjectType = movingObjectRecord.type;
        movingObjectRecord.gameObjectScript.wayPointMovement.m_destroyAtNextWaypoint = true;

        m_activeGameObjectList.Add(movingObjectRecord);

        BoatScript bs = go.GetComponent<BoatScript>();
        if (bs != null)
        {
            int randomColourCounter = UnityEngine.Random.Range(0,100);
            
			bs.AddDebugInfo("Wave: " + wave.m_name +". ");
			
			
            if (bs.GetIsColoured())
            {
                // Weighted pick: with weights 50, 30 and 20, a roll of 65 passes 50, falls under
                // 80 and takes the second colour.
                BoatColour colourToUse = m_boatColourList[0];
                int accumulatedProbability = 0;

                foreach (BoatColour boatColour in m_boatColourList)
                {
                    accumulatedProbability += boatColour.m_probability;
                    if (randomColourCounter < accumulatedProbability)
                    {
                        colourToUse = boatColour;
                        break;
                    }
                }

                bs.SetColour(bs.gameObject, colourToUse.m_colourName, colourToUse.m_colour);
            }

			if (bs.m_objectType == ObjectType.BoatPaperSmall
				|| bs.m_objectType == ObjectType.BoatPaperMedium
				|| bs.m_objectType == ObjectType.BoatPaperLarge) {
				StatsManager.GetInstance().IncrementStat(StatId.TotalNumPaperBoatsSeen, 1);
			}
			else if (bs.m_objectType == ObjectType.BoatWoodenSmall
				|| bs.m_objectType == ObjectType.BoatWoodenMedium
				|| bs.m_objectType == ObjectType.BoatWoodenLarge) {
				StatsManager.GetInstance().IncrementStat(StatId.TotalNumWoodenBoatsSeen, 1);
			}
			else if (bs.m_objectType == ObjectType.BoatMetalSmall
				|| bs.m_objectType == ObjectType.BoatMetalMedium
				|| bs.m_objectType == ObjectType.BoatMetalLarge) {
				StatsManager.GetInstance().IncrementStat(StatId.TotalNumMetalBoatsSeen, 1);
			}
			else if (bs.m_objectType == ObjectType.MoneyBoat) {
				StatsManager.GetInstance().IncrementStat(StatId.TotalNumDucksSeen, 1);
			}

			m_numBoatsSpawnedThisWave++;
        }

        return go;
    }

    

    /// <summary>
    /// Returns the first tracked record in the layer, which may refer to an object not yet pruned,
    /// or null if there is none.
    /// </summary>
    public MovingObjectRecord GetObjectInLayer(int layer)
    {
        foreach (MovingObjectRecord movingObjectRecord in m_activeGameObjectList)
        {
            if (layer == movingObjectRecord.layer)
            {
                return movingObjectRecord;
            }
        }

        return null;
    }

    /// <summary>
    /// Only the odd layers 1 to 11 are candidates. A layer is free when no tracked record uses it,
    /// and 0 is returned when all six are taken.
    /// </summary>
    public int GetRandomFreeLayer()
    {
		ArrayList freeLayers = new ArrayList();
        for (int layer = 1; layer <= 11; layer += 2)
        {
			bool isFreeLayer = true;
            foreach (MovingObjectRecord movingObjectRecord in m_activeGameObjectList)
            {
                if (layer == movingObjectRecord.layer)
                {
					isFreeLayer = false;
					break;
                }
            }
			
			if (isFreeLayer){
				freeLayers.Add(layer);
			}
        }
		
		if (freeLayers.Count == 0) {
			return 0;
		}
		
		return (int) freeLayers[UnityEngine.Random.Range(0, freeLayers.Count)];
    }

	public int GetNumBoatsThatReachedOtherSide()
	{
		return mNumBoatsReachedOtherSide;
	}
	
    /// <summary>
    /// Counts tracked records whose object has a BoatScript.
    /// </summary>
    public int GetNumBoats()
    {
        int count = 0;

        foreach (MovingObjectRecord movingObjectRecord in m_activeGameObjectList)
        {
            if (movingObjectRecord.gameObject.GetComponent<BoatScript>() != null)
            {
                count++;
            }
        }

        return count;
    }

    #region Probability Functions
	/// <summary>
	/// Returns an element chosen with chance in proportion to m_probability. For example, weights 1
	/// and 3 roll 0 to 3, giving the first element for 0 and the second for 1 to 3. A zero total
	/// returns the first element.
	/// </summary>
	public MovingObjectScript GetRandomObject(ArrayList list)
    {
        int totalProbability = 0;
        foreach (MovingObjectScript mos in list)
        {
            totalProbability = totalProbability + mos.m_probability;
        }

        if (totalProbability == 0)
        {
            return (MovingObjectScript)list[0];
        }

        int index = UnityEngine.Random.Range(0, totalProbability);

        int accumulatedProbability = 0;
        foreach (MovingObjectScript mos in list)
        {
            accumulatedProbability += mos.m_probability;

            if (index < accumulatedProbability)
            {
                return mos;
            }
        }

        return (MovingObjectScript)list[0];
    }
    #endregion Probability Functions
}

[Serializable]
public class ObjectProbability
{
    public ObjectType m_objectType;
    public int m_probablitity;
};

[Serializable]
public class WaveProbabilities {
    public int m_totalNumBoats;
    public ObjectProbability[] m_objectProbablityTable;
}
