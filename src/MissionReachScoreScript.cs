/*
 * Completes once the latest score reaches the level's target; each score update replaces the
 * running total, capped at that target, instead of adding to it.
 */
using UnityEngine;

public class MissionReachScoreScript : MissionScript
{
	public int[] targetScoreForLevel;
	
	public override void OnUpdateScore( int levelIndex, int newScore )
	{
		SetRunningTotal( newScore, targetScoreForLevel[levelIndex] );
	}

	public override bool GetIsMissionComplete( int levelIndex )
	{
		return GetRunningTotal() >= targetScoreForLevel[ levelIndex ];
	}

	public override string GetDescription( int levelIndex )
	{
		return FormatDescription( m_description, targetScoreForLevel[ levelIndex ] );
	}
}
