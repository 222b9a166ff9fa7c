/*
 * Adds one for each sunk boat other than a MoneyBoat hit by a stone with curl, and completes when
 * that count reaches the level's target.
 */
using UnityEngine;

public class MissionSinkWithCurlScript : MissionScript
{
	public int[] targetAmountForLevel;

	public override bool GetIsMissionComplete( int levelIndex )
	{
		return( GetRunningTotal() >= targetAmountForLevel[levelIndex] );
	}

	public override void OnHitBoat( int levelIndex, BoatScript boat, NutScript stone, bool hasSunk )
	{
		if( stone.GetHasCurl() && hasSunk && (boat.m_objectType != ObjectType.MoneyBoat) )
		{
			SetRunningTotal( GetRunningTotal() + 1, targetAmountForLevel[levelIndex] );
		}
	}

	public override string GetDescription( int levelIndex )
	{
		return FormatDescription( m_description, targetAmountForLevel[ levelIndex ] );
	}
}
