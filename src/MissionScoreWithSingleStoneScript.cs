/*
 * Keeps the best score any single stone has earned over its recorded hits, and completes when that
 * best reaches the level's target.
 */
using UnityEngine;

public class MissionScoreWithSingleStoneScript : MissionScript
{
	public int[] targetAmountForLevel;

	public override bool GetIsMissionComplete( int levelIndex )
	{
		return( GetRunningTotal() >= targetAmountForLevel[levelIndex] );
	}
	
	/// <summary>
	/// Sums m_pointsForHit over every record on the stone, so the value grows as the same stone
	/// hits more boats.
	/// </summary>
	int GetScoreFromStone( NutScript stone )
	{
		int score = 0;
		foreach( NutScript.HitRecord hit in stone.m_hitList )
		{
			score += hit.m_pointsForHit;
		}
		
		return score;
	}

	public override void OnHitBoat( int levelIndex, BoatScript boat, NutScript stone, bool hasSunk )
	{
		int newScore = GetScoreFromStone( stone );

		// Only ever raises the total, so a later, weaker stone cannot lower it.
		if( newScore > GetRunningTotal() )
		{
			SetRunningTotal( newScore, targetAmountForLevel[levelIndex] );
		}
	}

	public override string GetDescription( int levelIndex )
	{
		return FormatDescription( m_description, targetAmountForLevel[ levelIndex ] );
	}
}
