/*
 * Serializable settings for a single wave, which the wave manager reads to decide what spawns, how
 * fast, and when the wave ends.
 */
using System;
using UnityEngine;

//As per Flash version
[Serializable]
public class WaveScript {
	public string m_name;
	public string m_title;
	public bool m_isTutotialWave = false;

    public Boolean m_unlimitedStones;
    public Boolean m_finishWhenAllMissionsAreComplete;

    public int m_totalNumBoats;

    /// <summary>
    /// When positive, the wave runs to this points total instead of a boat count.
    /// </summary>
    public int m_totalScore;

    public int m_probabilityOfBadBoat;

    /// <summary>
    /// Entry i configures layer i + 1. Nothing leaves the layer empty, and Death sets the game-over
    /// flag when a boat in that layer reaches the other side.
    /// </summary>
    public ObjectType[] m_activeBoatRows;

    public float m_minBoatSpawnDelay; 

    public float m_maxBoatSpawnDelay = 1.0f;
    public float m_minStartSpawnDelay = 0.5f;
    public float m_maxStartSpawnDelay = 8.0f;
	
	public float m_timeBeforeDayProgress;
	
	
	
	public int m_maxNumberOfBadBoatsActive = 10;
	public int m_minNumBoatsOnScreen = 1;
    public int m_maxNumBoatsOnScreen = 6;


    public float m_minBoatSpeed = 1.0f;
    public float m_maxBoatSpeed = 1.5f;

	public float m_minBadBoatWarningDuration = 1.0f;
	public float m_maxBadBoatWarningDuration = 2.0f;
	public float m_badBoatSpeedModifier = 1.0f;

    public MovingObjectScript[] m_movingObjectList;

    public String[] m_backgroundObjectSets;


	public AtmosphereType m_atmosphereType;


	public int GetTotalScore()
	{
		return m_totalScore;
	}
	
	
}
