/*
 * Tracks the wave reached, counting one step every wavesModulo waves, and completes when that
 * reaches the level's target and, unless startNumStones is 0, the upgraded starting stone count
 * equals startNumStones.
 */
using UnityEngine;

public class MissionReachWaveScript : MissionScript {

    public int wavesModulo = 1;
    public int startNumStones = 1;
    public int[] targetWaveForLevel;
    public override void Reset()
    {
        base.Reset();
        // Starts at 1 so the first wave counts before any OnStartNewWave call.
        SetRunningTotal(1, 1);
    }

    public override void OnStartNewWave( int levelIndex, int waveIndex )
    {
        // Integer division: wavesModulo 2 and waveIndex 5 give 1 + 2 = 3, then capped at the
        // level's target.
        SetRunningTotal(1 + (waveIndex/wavesModulo), targetWaveForLevel[ levelIndex ] );
    }

    public override bool GetIsMissionComplete( int levelIndex )
    {
        return (startNumStones == 0 || LevelControllerScript.mUpgrades.mStartNumStones == startNumStones) && (GetRunningTotal() >= targetWaveForLevel[levelIndex ]);
    }

    public override string GetDescription( int levelIndex )
    {
        return FormatDescription( m_description, targetWaveForLevel[ levelIndex ] );
    }
}
