/// <summary>
/// Identifiers for tracked player statistics: lifetime counts of boats seen and sunk by material
/// and colour, combo counts, highest wave, day and scores, games and days played, and
/// mission-scoped totals. NotSet is 0, so a default StatId equals NotSet, and Max comes after the
/// last real entry with value 41, the number of members before it, so it can serve as a count.
/// </summary>
public enum StatId
{
    NotSet,
    TotalNumPaperBoatsSeen,
    TotalNumWoodenBoatsSeen,
    TotalNumMetalBoatsSeen,
    TotalNumDucksSeen,
    MostNumDaysCompletedInOneGame,
    TotalScore,
    TotalNumPaperBoatsSunk,
    TotalNumWoodenBoatsSunk,
    TotalNumMetalBoatsSunk,
    TotalNumYellowBoatsSunk,
    TotalNumGreenBoatsSunk,
    TotalNumRedBoatsSunk,
    TotalNumDucksSunk,
    TotalNum2BoatCombos,
    TotalNum3BoatCombos,
    TotalNum4BoatCombos,
    TotalNum5BoatCombos,
    TotalNumBoatsSunkWithCurl,
    HighestWaveReached,
    HighestDayReached,
    TotalNum2BoatWoodCombos,
    TotalNum2BoatMetalCombos,
    TotalNum2BoatYellowCombos,
    TotalNum2BoatGreenCombos,
    TotalNum2BoatRedCombos,
    TotalNum3BoatYellowCombos,
    TotalNum3BoatGreenCombos,
    TotalNum3BoatRedCombos,
    TotalNumBoatsSunk,
    TotalNumMissionsComplete,
    TotalNumDaysPlayed,
    HighestScoreWithASingleStone,
    HighestScoreInASingleGame,
    TotalNumGamesPlayed,
    TotalNumBoatsSunkOffBounce,
    TotalNumBoatsSunkEver,
    MissionTotalNumWoodenBoatsSunk,
    MissionTotalNumMetalBoatsSunk,
    MissionTotalNumBoatsSunkWithCurl,
    MissionTotalScore,
    
    Max
}
