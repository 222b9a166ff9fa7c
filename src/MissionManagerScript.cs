/*
 * Chooses and tracks the missions for one game. StartGame rebuilds the candidate list from the
 * non-tutorial mission components with their saved completion counts, drops locked ones, then
 * pairs up to one mission per difficulty with a level in m_activeMissions; StartTutorialGame
 * instead adds one named mission at level 0. Score, boat-hit and new-wave events are forwarded to
 * each active entry not yet complete, then a completion pass pays the level's coin reward through
 * the level controller and clears the saved active mission. The popup and text-list methods read
 * the same active list, so display slots follow its order.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class MissionManagerScript : MonoBehaviour
{
	/// <summary>
	/// Filled lazily by GetInstance; being public, it can also be assigned directly.
	/// </summary>
	public static MissionManagerScript s_instance = null;
	
	private LevelControllerScript m_levelController = null;
	/// <summary>
	/// Candidate missions for this game, rebuilt by CommitActiveMissions or StartTutorialGame and
	/// then filtered by RemoveMissionsThatCantBeActivatedYet.
	/// </summary>
	private ArrayList m_missionTypesList = new ArrayList();
	private ArrayList m_activeMissions = new ArrayList(); // a list of mission-levels, up to one per difficulty value
	/// <summary>
	/// Number of levels read for each mission; MissionScript keeps completion counts in a six-slot
	/// array, so this must stay at six or below.
	/// </summary>
	public int numLevels = 5;
	/// <summary>
	/// Indexed by level number; read when an entry completes and by GetCoinReward.
	/// </summary>
	public int[] m_CoinRewardForLevel;

	/// <summary>
	/// Searches the scene on the first call and caches the result; while none exists it returns
	/// null and searches again on the next call.
	/// </summary>
	public static MissionManagerScript GetInstance()
	{
		if( s_instance == null )
		{
			s_instance = FindObjectOfType( typeof(MissionManagerScript) ) as MissionManagerScript;
		}
		
		return s_instance;
	}

	/// <summary>
	/// Pairs a mission with the level it is played at this game; m_isComplete starts false, is set
	/// once by UpdateMissionCompletionStatus, and from then on the event methods skip the entry.
	/// </summary>
	private class LevelAndMission
	{
		public int m_levelNum;
		public MissionScript m_mission;
		public bool m_isComplete;
		
		public LevelAndMission( int levelNum, MissionScript mission )
		{
			m_levelNum = levelNum;
			m_mission = mission;
		}
	};
	
	/// <summary>
	/// With clearList false, earlier active entries are kept and the tutorial entry is appended,
	/// but the candidate list is always emptied first.
	/// </summary>
	public void StartTutorialGame( string missionName, bool clearList )
	{
		// Clear mission lists first
		m_missionTypesList.Clear();
		
		if( clearList )
		{
			m_activeMissions.Clear();
		}
		
		// Must be set before any entry completes, since UpdateMissionCompletionStatus calls into
		// it.
		m_levelController = FindObjectOfType( typeof(LevelControllerScript) ) as LevelControllerScript;

		// The mission is looked up by m_name among the MissionScript components on this object;
		// the first match wins.
		MissionScript[] missionList = GetComponents<MissionScript>();
		
		MissionScript tutorialMission = null;
		
		foreach( MissionScript mission in missionList )
		{
			if( mission.m_name == missionName )
			{
				tutorialMission = mission;
				break;
			}	
		}
		
		// 1000 = arbitrary high number to prevent collision with real missions
		tutorialMission.m_missionIndex = 1000;
		
		// Reset runs before the entry is added, so a non-persistent tutorial mission starts from
		// zero.
		tutorialMission.Reset();
		m_missionTypesList.Add( tutorialMission );

		// Only one tutorial mission at a time!
		LevelAndMission levelAndMission = new LevelAndMission(0, tutorialMission);
		m_activeMissions.Add( levelAndMission );
	}

	public void StartGame()
	{
		// The order matters: indices and saved counts are loaded first, locked missions are
		// removed next, and picking sees only what is left.
		CommitActiveMissions();

		RemoveMissionsThatCantBeActivatedYet();
		PickThisGamesMissions();
	}
	
	public void CommitActiveMissions()
	{
		// Clear mission lists first
		m_missionTypesList.Clear();
		m_activeMissions.Clear();
		
		m_levelController = FindObjectOfType( typeof(LevelControllerScript) ) as LevelControllerScript;

		MissionScript[] missionList = GetComponents<MissionScript>();
		
		int missionIndex = 0;
		
		foreach( MissionScript mission in missionList )
		{
			if( mission.m_isTutorialMission )
			{
				continue;
			}
			
			// Indices follow component order, skip tutorial missions and are handed out before
			// locked missions are removed, so a mission keeps the same index, and so the same
			// saved data in GameDataScript, whether or not it is unlocked.
			mission.m_missionIndex = missionIndex++;
			
			mission.Reset();

			// Copies the saved completion count of each level into the mission; picking later
			// relies on these counts.
			for( int i=0; i<numLevels; i++ )
			{
				int timesCompleted = GameDataScript.GetInstance().GetMissionComplete( mission.m_missionIndex, i );
				mission.SetTimesCompleted( i, timesCompleted );
			}

			m_missionTypesList.Add( mission );
		}
	}
	
	bool GetMissionIsUnlocked( MissionScript mission )
	{
		// If unlock requirements not met, return false, otherwise return true
		return mission.GetIsUnlocked();
	}

	void RemoveMissionsThatCantBeActivatedYet()
	{
		// Loop backwards over mission list, removing missions which shouldn't turn up yet
		for( int i=m_missionTypesList.Count-1; i>=0; i-- )
		{
			// Walking backwards keeps the positions of entries not yet visited valid while
			// RemoveAt shifts the later ones.
			MissionScript mission = (MissionScript) m_missionTypesList[i];

			if( (GetMissionIsUnlocked( mission )) == false )
			{
				m_missionTypesList.RemoveAt( i );
			}
		}
	}
	
	/// <summary>
	/// Returns the first level at which the missions of this difficulty do not all share one
	/// completion count, or 0 when they agree at every level. Example: two Easy missions with
	/// counts 1 and 1 at level 0 and 1 and 0 at level 1 give 1. It scans levels 0 to 4 whatever
	/// numLevels holds.
	/// </summary>
	int GetLowestLevelWithDifferenceForDifficulty( MissionScript.Difficulty difficulty )
	{
		for( int i=0; i<5; i++ )
		{
			int firstAmount = -1;
			
			foreach( MissionScript mission in m_missionTypesList )
			{
				if( mission.m_diffcult == difficulty )
				{
					if( firstAmount == -1 )
					{
						firstAmount = mission.GetTimesCompleted( i );
					}
					else
					{
						if( mission.GetTimesCompleted( i ) != firstAmount )
						{
							return i;
						}
					}
				}
			}
		}

		return 0;
	}
	
	int GetLowestAmountCompletedForDifficultyAndLevel( MissionScript.Difficulty difficulty, int levelIndex )
	{
		// Start value above any expected count; if no mission has this difficulty it comes back
		// unchanged and the caller's list ends up empty.
		int lowestAmount = 10000000;
		
		foreach( MissionScript mission in m_missionTypesList )
		{
			if( mission.m_diffcult != difficulty )
			{
				continue;
			}
		
			if( mission.GetTimesCompleted( levelIndex ) < lowestAmount )
			{
				lowestAmount = mission.GetTimesCompleted( levelIndex );
			}
		}
		
		return lowestAmount;
	}
	
	/// <summary>
	/// Candidates are the missions of this difficulty with the lowest count at the first level
	/// where counts differ. In the example above the lowest count at level 1 is 0, so only the
	/// second mission is returned.
	/// </summary>
	ArrayList GetMissionsWithLowestAmountComplete( MissionScript.Difficulty difficulty )
	{
		int lowestLevelWithDifference = GetLowestLevelWithDifferenceForDifficulty( difficulty );

		int lowestAmount = GetLowestAmountCompletedForDifficultyAndLevel ( difficulty,  lowestLevelWithDifference );
		
		ArrayList retMissionList = new ArrayList();
		
		foreach( MissionScript mission in m_missionTypesList )
		{
			if( mission.m_diffcult != difficulty )
			{
				continue;
			}
			
			if( mission.GetTimesCompleted( lowestLevelWithDifference ) == lowestAmount )
			{
				retMissionList.Add( mission );
			}
		}
		
		return retMissionList;
	}

	/// <summary>
	/// Linear search of the candidate list; null when the index is absent, for instance when that
	/// mission was removed as locked.
	/// </summary>
	MissionScript GetMissionByIndex( int index )
	{
		foreach( MissionScript mission in m_missionTypesList )
		{
			if( mission.m_missionIndex == index )
			{
				return mission;
			}
		}
		
		return null;
	}
	
	// Picks missions to use on this playthrough
	// For each mission, picks the lowest level which hasn't been completed (in number-completed terms)
	void PickThisGamesMissions()
	{
		m_activeMissions.Clear();

		// i runs over Easy, Medium and Hard as 0, 1 and 2; a difficulty that gets no entry leaves
		// none, so later difficulties take lower positions in m_activeMissions.
		for( int i=0; i<3; i++ )
		{
			// Firstly work out if any of the missions in this level have persiting state - if this is the case
			// we have to use this mission
			MissionScript nextMission = null;
			
			// A saved active mission (index 0 or above) is reused so persistent progress carries
			// on; if that index is not among the candidates, a new mission is picked below.
			if( GameDataScript.GetInstance().GetActiveMission( (MissionScript.Difficulty) i ) >= 0 )
			{
				// Get this mission
				nextMission = GetMissionByIndex( GameDataScript.GetInstance().GetActiveMission( (MissionScript.Difficulty) i ) );
			}
			
			// No active mission, need to choose a new one.
			if( nextMission == null )
			{
				// Get any potential missions which have the lowest number of completes (for this difficulty)
				ArrayList lowestAmountCompleteList = GetMissionsWithLowestAmountComplete( (MissionScript.Difficulty) i );
			
				// Every mission of this difficulty is still locked, so none is added for it.
				if( lowestAmountCompleteList.Count == 0 )
				{
					continue;
				}

				// Pick a random mission to run from the list of possibles
				int randomMissionIndex = Random.Range( 0, lowestAmountCompleteList.Count );

				nextMission = (MissionScript) lowestAmountCompleteList[randomMissionIndex];
				
				// Only persistent missions are recorded as the saved active mission, and their
				// stored progress is zeroed first so a fresh pick starts from nothing.
				if( nextMission.m_persistentAcrossGames == true )
				{
					// This is a "persistent" mission. Set it as the current active mission.
					nextMission.ClearPersistentState();

					GameDataScript.GetInstance().SetActiveMission( nextMission.m_diffcult, nextMission.m_missionIndex );
				}
			}
			
			// Takes the first level whose count is 0 or higher than the level before it. Counts 2,
			// 0, ... give level 1; counts 1, 1, 1, 1, 1 match no level, so this mission gets no
			// entry this game.
			int previousTimesCompleted = nextMission.GetTimesCompleted( 0 );

			for( int levelIndex=0; levelIndex<numLevels; levelIndex++ )
			{
				if( (nextMission.GetTimesCompleted( levelIndex ) == 0) || (nextMission.GetTimesCompleted( levelIndex ) > previousTimesCompleted ) )
				{
					LevelAndMission levelAndMission = new LevelAndMission( levelIndex, nextMission );
					m_activeMissions.Add( levelAndMission );
					break;
				}
				previousTimesCompleted = nextMission.GetTimesCompleted( levelIndex );
			}				

		}		
	}
	
	public void OnUpdateScore( int newScore )
	{
		// Runs backwards and skips completed entries, so a finished mission stops receiving
		// events; the completion pass follows every event.
		for( int i=m_activeMissions.Count-1; i>=0; i-- )
		{
			if( ((LevelAndMission) m_activeMissions[i]).m_isComplete == false )
			{
				MissionScript mission = ((LevelAndMission) m_activeMissions[i]).m_mission;
				mission.OnUpdateScore( ((LevelAndMission) m_activeMissions[i]).m_levelNum, newScore );
			}
		}
		UpdateMissionCompletionStatus();
	}

	public void OnHitBoat( BoatScript boat, NutScript stone, bool hasSunk )
	{
		for( int i=m_activeMissions.Count-1; i>=0; i-- )
		{
			if( ((LevelAndMission) m_activeMissions[i]).m_isComplete == false )
			{
				MissionScript mission = ((LevelAndMission) m_activeMissions[i]).m_mission;
				mission.OnHitBoat( ((LevelAndMission) m_activeMissions[i]).m_levelNum, boat, stone, hasSunk );
			}
		}
		UpdateMissionCompletionStatus();
	}
	
	public void OnStartNewWave( int waveIndex )
	{
		for( int i=m_activeMissions.Count-1; i>=0; i-- )
		{
			MissionScript mission = ((LevelAndMission) m_activeMissions[i]).m_mission;
		
			if( ((LevelAndMission) m_activeMissions[i]).m_isComplete == false )
			{
				mission.OnStartNewWave( ((LevelAndMission) m_activeMissions[i]).m_levelNum, waveIndex );
			}
		}
		UpdateMissionCompletionStatus();
	}
	
	public void UpdateMissionCompletionStatus()
	{
		for( int i=m_activeMissions.Count-1; i>=0; i-- )
		{
			LevelAndMission levelAndMission = (LevelAndMission) m_activeMissions[i];
			
			int levelIndex = levelAndMission.m_levelNum;
			MissionScript mission = levelAndMission.m_mission;
			
			// If we're not currently complete, check if we should be
			if( !levelAndMission.m_isComplete && mission.GetIsMissionComplete( levelIndex ) )
			{
				// The flag is set here and checked first above, so each entry pays its reward and
				// clears the saved mission at most once.
				levelAndMission.m_isComplete = true;

				// Do any other overall mission processing here (eg. coins, xp, etc)
				m_levelController.OnMissionComplete( mission, levelIndex, m_CoinRewardForLevel[levelIndex] );

				// Tell the mission manager this persistent mission is now complete, so don't set it as current anymore
				GameDataScript.GetInstance().SetActiveMission( mission.m_diffcult, -1 );
			}
		}
	}

	/// <summary>
	/// Asks each mission directly instead of reading m_isComplete; with no active entries it
	/// returns true.
	/// </summary>
	public bool GetAllMissionsComplete()
	{
		bool allComplete = true;
		for( int i=0; i<m_activeMissions.Count; i++ )
		{
			LevelAndMission levelAndMission = (LevelAndMission) m_activeMissions[i];
			
			if( !levelAndMission.m_mission.GetIsMissionComplete( levelAndMission.m_levelNum ) )
			{
				allComplete = false;
				break;
			}
		}

		return allComplete;
	}
	
	/// <summary>
	/// Counts mission-level pairs whose saved count is above zero across all MissionScript
	/// components, locked or not; tutorial missions add nothing. The counts are those loaded by the
	/// last CommitActiveMissions.
	/// </summary>
	public int GetTotalNumberOfMissionsCompleted()
	{
		MissionScript[] missionList = GetComponents<MissionScript>();
		
		int count = 0;
		foreach( MissionScript mission in missionList )
		{
			for( int i=0; i<numLevels; i++ )
			{
				if( mission.GetIsInactiveMissionComplete( i ) == true )
				{
					count++;
				}
			}
		}

		return count;
	}
	
	/// <summary>
	/// Adds numLevels for each non-tutorial mission, giving the total that
	/// GetTotalNumberOfMissionsCompleted is counted against.
	/// </summary>
	public int GetTotalNumberOfMissions()
	{
		MissionScript[] missionList = GetComponents<MissionScript>();
		
		int count = 0;
		foreach( MissionScript mission in missionList )
		{
			if( mission.m_isTutorialMission == false )
			{
				count += numLevels;
			}
		}

		return count;
	}

	public void PopulateMissionPopup( GameObject go, bool strikeOutCompleteMissions )
	{
		MissionListPopupScript popup = go.GetComponent<MissionListPopupScript>();

		// A lone mission goes to slot 1 rather than 0, the same rule
		// GetActiveIndexOfMissionWithDifficulty uses; otherwise slots follow m_activeMissions
		// order.
		if( m_activeMissions.Count == 1 )
		{
			// Just one mission to display
			LevelAndMission levelAndMission = (LevelAndMission) m_activeMissions[0];

			int levelIndex = levelAndMission.m_levelNum;
			MissionScript mission = levelAndMission.m_mission;
			popup.SetMissionText( 1, mission.GetDescription( levelIndex ), levelAndMission.m_isComplete && strikeOutCompleteMissions );
		}
		else
		{		
			for( int i=0; i<m_activeMissions.Count; i++ )
			{
				LevelAndMission levelAndMission = (LevelAndMission) m_activeMissions[i];
			
				int levelIndex = levelAndMission.m_levelNum;
				MissionScript mission = levelAndMission.m_mission;
			
				popup.SetMissionText( i, mission.GetDescription( levelIndex ), levelAndMission.m_isComplete && strikeOutCompleteMissions );
			}
		}
	}
	
	/// <summary>
	/// Same slot layout as PopulateMissionPopup; textList needs at least two entries for a single
	/// mission and one per active entry otherwise.
	/// </summary>
	public void PopulateMissionTextList( UIElementScript[] textList )
	{
		if( m_activeMissions.Count == 1 )
		{
			// Just one mission to display
			LevelAndMission levelAndMission = (LevelAndMission) m_activeMissions[0];

			int levelIndex = levelAndMission.m_levelNum;
			MissionScript mission = levelAndMission.m_mission;
			textList[1].SetText( mission.GetDescription( levelIndex ) );
		}
		else
		{		
			for( int i=0; i<m_activeMissions.Count; i++ )
			{
				LevelAndMission levelAndMission = (LevelAndMission) m_activeMissions[i];
			
				int levelIndex = levelAndMission.m_levelNum;
				MissionScript mission = levelAndMission.m_mission;
			
				textList[i].SetText( mission.GetDescription( levelIndex ) );
			}
		}
	}
	
	/// <summary>
	/// Uses the first active entry with this difficulty; 0 when no such entry exists.
	/// </summary>
	public int GetCoinReward( MissionScript.Difficulty difficulty )
	{
		for( int i=0; i<m_activeMissions.Count; i++ )
		{
			LevelAndMission levelAndMission = (LevelAndMission) m_activeMissions[i];
		
			MissionScript mission = levelAndMission.m_mission;
			
			if( mission.m_diffcult == difficulty )
			{
				return m_CoinRewardForLevel[ levelAndMission.m_levelNum ];
			}
		}
		
		return 0;
	}
			
	/// <summary>
	/// Returns the stored flag rather than checking again, so it reflects the last completion pass;
	/// false when no entry has this difficulty.
	/// </summary>
	public bool GetMissionIsComplete( MissionScript.Difficulty difficulty )
	{
		for( int i=0; i<m_activeMissions.Count; i++ )
		{
			LevelAndMission levelAndMission = (LevelAndMission) m_activeMissions[i];
		
			MissionScript mission = levelAndMission.m_mission;
			
			if( mission.m_diffcult == difficulty )
			{
				return levelAndMission.m_isComplete;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Maps a difficulty to its display slot using the popup's rule that a single mission sits in
	/// slot 1.
	/// </summary>
	public int GetActiveIndexOfMissionWithDifficulty( MissionScript.Difficulty difficulty )
	{
		for( int i=0; i<m_activeMissions.Count; i++ )
		{
			LevelAndMission levelAndMission = (LevelAndMission) m_activeMissions[i];
		
			MissionScript mission = levelAndMission.m_mission;
			
			if( mission.m_diffcult == difficulty )
			{
				return (m_activeMissions.Count == 1) ? 1 : i;
			}
		}
		// default to 1 if not found
		return 1;
	}
}
