/*
 * Names every atmosphere setting the game can select: front-end and menu screens, game-over, pause
 * and bonus states, season and time-of-day variants, tutorial steps and results-page stages.
 * Members take implicit values counting up from 0 in declaration order, so inserting or reordering
 * entries changes the number of every later member wherever values are stored as integers.
 */
using System;

[Serializable]
public enum AtmosphereType
{
    Frontend,
    OptionsScreen,
    GameOver,
    Bonus,
    PauseScreen,
    ShopScreen,
    UpgradesScreen,
    Leaderboards,
    /// <summary>
    /// Four seasons times three times of day times three rock variants give 36 consecutive members,
    /// running from SpringMorning at 8 to WinterEveningwithtworocks at 43.
    /// </summary>
    SpringMorning,
    SpringMorningwithonerocks,
    SpringMorningwithtworocks,
    SpringMidday,
    SpringMiddaywithonerocks,
    SpringMiddaywithtworocks,
    SpringEvening,
    SpringEveningwithonerocks,
    SpringEveningwithtworocks,
    SummerMorning,
    SummerMorningwithonerocks,
    SummerMorningwithtworocks,
    SummerMidday,
    SummerMiddaywithonerocks,
    SummerMiddaywithtworocks,
    SummerEvening,
    SummerEveningwithonerocks,
    SummerEveningwithtworocks,
    AutumnMorning,
    AutumnMorningwithonerocks,
    AutumnMorningwithtworocks,
    AutumnMidday,
    AutumnMiddaywithonerocks,
    AutumnMiddaywithtworocks,
    AutumnEvening,
    AutumnEveningwithonerocks,
    AutumnEveningwithtworocks,
    WinterMorning,
    WinterMorningwithonerocks,
    WinterMorningwithtworocks,
    WinterMidday,
    WinterMiddaywithonerocks,
    WinterMiddaywithtworocks,
    WinterEvening,
    WinterEveningwithonerocks,
    WinterEveningwithtworocks,
    /// <summary>
    /// Holds value 44; removing it would shift every later member down by one.
    /// </summary>
    Unused,
    TutorialSkimStones,
    TutorialUseCoins,
    TutorialPlayGame,
    FrontendTutorial,
    IngameTutorial,
    BonusOneRock,
    BonusTwoRocks13,
    BonusTwoRocks24,
    BonusTwoRocks34,
    TutorialAvoidBadBoats,
    TutorialSinkBoatsUsingCurl,
    ResultsPageStandard,
    GameOverWithContinue,
    ResultsPageMission,
    ResultsPageScoreCountdown,
    ResultsPageCelebrateRank,
    ResultsPageScoreSummary,
    TutorialIntroText,
    TutorialSkimStonesText,
    TutorialCurlText,
    TutorialSinkBoats,
    TutorialAwardCoinsText,
    TutorialUpgradesText,
    TutorialUpgrades,
}
