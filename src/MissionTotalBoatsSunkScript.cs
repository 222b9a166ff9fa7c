/*
 * Counts sunk boats of the listed types, optionally only from stones that have bounced off an
 * object, and can reset the count on a new wave, a BadBoat hit or a hit on an unlisted type.
 * Completion is latched, so once the target has been reached these resets no longer undo it.
 */
using UnityEngine;

public class MissionTotalBoatsSunkScript : MissionScript
{
	public bool inASingleWave;
	public bool resetByBadBoat;
	public bool resetByAnyOtherTypeOfBoat;
	public bool onlyCountIfStoneHasBounced;
	
	public int[] numBoatsToSinkForLevel;
	
	public ObjectType[] objectTypeList;
	
	bool m_goalComplete = false;
	
	public bool getObjectTypeMatches( ObjectType objectType )
	{
		foreach( ObjectType type in objectTypeList )
		{
			if( type == objectType )
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Always passes when bouncing is not required; otherwise the stone needs at least one bounce
	/// off an object.
	/// </summary>
	public bool getBouncedConditionMet( NutScript stone )
	{
		if( onlyCountIfStoneHasBounced == false )
		{
			return true;
		}

		if( stone.GetNumTimesBouncedOffObject() > 0 )
		{
			return true;
		}

		return false;
	}

	public bool getIsGoalComplete( int levelIndex )
	{
		return GetRunningTotal() >= numBoatsToSinkForLevel[ levelIndex ];
	}

	protected override void Start()
	{
		base.Start();
	}
	
	public override void Reset()
	{
		base.Reset();
		m_goalComplete = false;
	}


	public override void OnStartNewWave( int levelIndex, int waveIndex )
	{
		// Resets even after the goal is met, but m_goalComplete keeps the mission complete.
		if( inASingleWave == true )
		{
			SetRunningTotal( 0, 0 );
		}
	}

	public override void OnHitBoat( int levelIndex, BoatScript boat, NutScript stone, bool hasSunk )
	{
		// Checked first, so a BadBoat resets the count even when BadBoat is also in
		// objectTypeList.
		if( (m_goalComplete == false) && (resetByBadBoat == true) && (boat.m_objectType == ObjectType.BadBoat) )
		{
			SetRunningTotal( 0, 0 );
		}
		else if( getObjectTypeMatches( boat.m_objectType ) == true )
		{
			// A listed boat that is hit but not sunk, or sunk by a stone failing the bounce rule,
			// neither adds nor resets.
			if( (hasSunk == true) && (getBouncedConditionMet( stone ) == true ) )
			{
				SetRunningTotal( GetRunningTotal() + 1, numBoatsToSinkForLevel[levelIndex] );
			}
		}
		else if( (m_goalComplete == false) && (resetByAnyOtherTypeOfBoat == true) )
		{
			SetRunningTotal( 0, 0 );
		}
	}
	
	/// <summary>
	/// Latches the goal the first time the total reaches the target; after that it returns true
	/// until Reset.
	/// </summary>
	public override bool GetIsMissionComplete( int levelIndex )
	{
		bool retVal = true;
	
		m_goalComplete |= getIsGoalComplete( levelIndex );

		if( m_goalComplete == false )
		{
			return false;
		}

		return retVal;
	}	
	
	public override string GetDescription( int levelIndex )
	{
		return FormatDescription( m_description, numBoatsToSinkForLevel[ levelIndex ] );

	}
	
}
