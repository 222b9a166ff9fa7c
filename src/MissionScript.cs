/*
 * Base for every mission: it holds editor settings, a running total that can mirror a stat, and
 * per-level completion counts loaded by the manager. Subclasses override the event callbacks to
 * change the total through SetRunningTotal, and override GetIsMissionComplete and GetDescription
 * for their per-level targets.
 */
using UnityEngine;

[System.Serializable]
public class MissionScript : MonoBehaviour
{
	public string m_name;
	public string m_description;
	[System.Serializable]
	public enum Difficulty { Easy = 0, Medium = 1, Hard = 2 };
	public Difficulty m_diffcult;
	public StatId m_statId;
	public bool m_persistentAcrossGames = false;
	public bool m_isTutorialMission = false;

	/// <summary>
	/// Assigned by MissionManagerScript and used there as the key for saved completion counts and
	/// the saved active mission.
	/// </summary>
	public int m_missionIndex;
	
	public StatId m_unlockOnThisStat;
	public int m_unlockOnThisStatValue;

	protected int m_runningTotal = 0;
	/// <summary>
	/// Six slots, so level indices passed to these counts must be 0 to 5.
	/// </summary>
	int[] m_timesCompleted = new int[6];
	
	protected virtual void Start() {}
	
	/// <summary>
	/// With no unlock stat set the mission is always unlocked; otherwise that stat must reach
	/// m_unlockOnThisStatValue.
	/// </summary>
	public bool GetIsUnlocked()
	{
		if( m_unlockOnThisStat != StatId.NotSet )
		{
			return StatsManager.GetInstance().GetStatValue( m_unlockOnThisStat ) >= m_unlockOnThisStatValue;
		}
		
		return true;
	}

	protected int GetRunningTotal()
	{
		return m_runningTotal;
	}
	
	/// <summary>
	/// Because of the clamp, SetRunningTotal(0, 0) is how subclasses reset the count; the clamped
	/// value is also written to m_statId when one is set.
	/// </summary>
	protected void SetRunningTotal( int runningTotal, int max )
	{
		// Set it so this doesn't go above max
		m_runningTotal = Mathf.Min( runningTotal, max );
		
		if( m_statId != StatId.NotSet )
		{
			StatsManager.GetInstance().SetStat( m_statId, m_runningTotal );

		}	
	}
	
	public void SetTimesCompleted( int level, int timesCompleted )
	{
		m_timesCompleted[ level ] = timesCompleted;
	}
	
	public int GetTimesCompleted( int level )
	{
		return m_timesCompleted[ level ];
	}

	/// <summary>
	/// A persistent mission with a stat reloads its total from that stat; a persistent mission
	/// without one keeps its current total; any other starts at 0.
	/// </summary>
	public virtual void Reset()
	{
		// Reset running totals etc
		if( m_persistentAcrossGames == true )
		{
			if( m_statId != StatId.NotSet )
			{
				m_runningTotal = StatsManager.GetInstance().GetStatValue( m_statId );
			}
		}
		else
		{
			m_runningTotal = 0;
		}
	}
	
	/// <summary>
	/// The stat is zeroed and all stats are saved straight away, so the cleared progress is stored
	/// immediately.
	/// </summary>
	public void ClearPersistentState()
	{
		if( m_persistentAcrossGames == true )
		{
			if( m_statId != StatId.NotSet )
			{
				StatsManager.GetInstance().SetStat( m_statId, 0 );
				StatsManager.GetInstance().SaveAllStats();
			}
		}

		m_runningTotal = 0;
	}
	
	// Callbacks for subclasses to implement behaviour
	public virtual void OnHitBoat( int levelIndex, BoatScript boat, NutScript stone, bool hasSunk ) {}
	public virtual void OnUpdateScore( int levelIndex, int newScore ) {}
	public virtual void OnStartNewWave( int levelIndex, int waveIndex ) {}
	
	public virtual bool GetIsMissionComplete( int levelIndex ) { return false; }

	/// <summary>
	/// Reads the saved completion counts, not progress made in this game.
	/// </summary>
	public bool GetIsInactiveMissionComplete( int levelIndex )
	{
		if( m_isTutorialMission == true )
		{
			// Hack: don't return number of tutorial missions
			return false;
		}

		return m_timesCompleted[ levelIndex ] > 0;
	}

	public virtual string GetDescription( int level )
	{
		return m_description;
	}
	
	/// <summary>
	/// Replaces every "@" with target and, when target is positive, appends progress capped at
	/// target. Example: "Score @" with target 500 and total 120 gives "Score 500 (120/500)".
	/// </summary>
	public string FormatDescription( string str, int target )
	{
		string targetStr = string.Empty+target;
		string ret = str.Replace( "@", targetStr );

		// If target number is valid, then display it and the progress
		if( target > 0 )
		{
			string runningTotalStr = (System.Math.Min(target, GetRunningTotal())).ToString();
			ret = ret + " (" + runningTotalStr + "/" + target + ")";
		}

		return ret;
	}
}
