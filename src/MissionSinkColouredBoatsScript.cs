/*
 * Counts sunk boats whose m_colourName equals boatColourName and, when m_resetOnAnyOtherColour is
 * set, drops the count to zero on a hit on any other colour until the goal has been reached.
 */
using UnityEngine;

public class MissionSinkColouredBoatsScript : MissionScript {

	public int[] targetAmountForLevel;
	public string boatColourName;
	public bool m_resetOnAnyOtherColour;
	/// <summary>
	/// Latched by GetIsMissionComplete, which the manager calls after each event, so a later reset
	/// cannot undo completion; Reset clears it.
	/// </summary>
	bool m_goalComplete = false;

	public override void Reset()
	{
		base.Reset();
		m_goalComplete = false;
	}

	public override bool GetIsMissionComplete( int levelIndex )
	{
		m_goalComplete |= (GetRunningTotal() >= targetAmountForLevel[ levelIndex ]);
		
		return m_goalComplete;
	}

	public override void OnHitBoat( int levelIndex, BoatScript boat, NutScript stone, bool hasSunk )
	{
		if( boat.m_colourName == boatColourName )
		{
			// A matching hit that does not sink leaves the count unchanged.
			if( hasSunk )
			{
				SetRunningTotal( GetRunningTotal() + 1, targetAmountForLevel[levelIndex] );
			}
		}
		else
		{
			if( m_goalComplete == false && m_resetOnAnyOtherColour == true )
			{
				SetRunningTotal( 0, 0 );
			}
		}
	}
	
	public override string GetDescription( int levelIndex )
	{
		string str = m_description;

		str = FormatDescription( str, targetAmountForLevel[ levelIndex ] );
				
		return str;
	}
}
