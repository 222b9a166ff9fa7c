/*
 * Runs the game's top-level flow as one state machine. SetState runs exit actions for the state
 * being left and entry actions for the new one, while Update polls timers and UI scripts every
 * frame to decide when to move on. Button presses reach OnButtonPress, which RegisterAllButtons
 * reattaches to every button after each state change. Stone and boat scripts call back in through
 * OnNutFlicked, OnStoneHitBoat and OnStoneDestroyed to update the per-game SessionData counters,
 * score and stone supply, and those counters decide when a new stone spawns and when a wave is won
 * or lost. The static mUpgrades and mInGameTimeScalar are shared across instances, and the scalar
 * drops gameplay time to zero while paused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class LevelControllerScript : MonoBehaviour
{
	/// <summary>
	/// Per-game loadout set by ResetUpgradeSelection. mStoneType picks the prefab in
	/// InstantiateStone, mStartNumStones seeds the tray in StartGame, and mScoreMultipler scales
	/// each hit's points in OnStoneHitBoat.
	/// </summary>
	public class Upgrades
	{
		public NutScript.StoneType mStoneType;
		public int mStartNumStones = 1;
		public float mScoreMultipler = 1.0f;
	}

	/// <summary>
	/// Static, so it survives across instances; it is overwritten each time the Frontend state is
	/// entered.
	/// </summary>
	public static Upgrades mUpgrades = new Upgrades();


	public enum State
	{ 
    None,
    Frontend,
		UpgradesScreen,
		Intro,
		Start,
		Playing,
		PauseScreen,
		WaitingForLevelComplete,
		LevelComplete,
		LevelCompleteBonusRoundCountup,
		LevelCompleteMenu,
		GameOver,
		GameOverWithContinue,
		ExitingSceneLoadingWipe,
		ResultsPage,
		ResultsPageMissions,
		ResultsPageScoreCountup,
		ResultsPageCelebrateRankUp,
		ResultsPageScoreSummary,
		OptionsScreen,
		ShopScreen,
		TutorialIntroText,
		TutorialSkimStonesText,
		TutorialCurlText,
		TutorialSinkBoats,
		TutorialAwardCoinsText,
		TutorialUpgradesText,
		TutorialShopScreen,
		StartSkimStonesTutorialWave,
		StartUseCurlTutorialWave,
		StartAvoidBadBoatsTutorialWave
	};

  /// <summary>
  /// Multiplies Time.deltaTime in GetPlayingTimeDelta. It is set to 0 on entering PauseScreen and
  /// back to 1 on leaving it or entering Playing. Pausing never touches Time.timeScale, so only
  /// code that reads GetPlayingTimeDelta stops.
  /// </summary>
  private static float mInGameTimeScalar = 1.0f;

	/// <summary>
	/// Counters for one game, cleared by Reset in StartGame. m_numStones is the tray of stones
	/// left, m_inactiveStone is the stone waiting to be flicked, and m_numStonesInScene counts
	/// stones in flight. OnNutFlicked and OnStoneAddedToSceneButNotByPlayer raise that count and
	/// OnStoneDestroyed lowers it.
	/// </summary>
	public class SessionData
	{
		public GameObject m_inactiveStone;
		public int m_numStonesInScene;
		public int m_numStonesThrown;
		public int m_numLivesLost;
		public int m_numFlickedStonesInScene;
		public int m_numSpawnedStonesInScene;
		public int m_score;
		public int m_numStones;
		public int m_currentWaveNumber = 1;
		/// <summary>
		/// Seconds spent with no waiting stone, compared against the spawn delays in
		/// UpdateNewStoneSpawning. Setting it to 1000 makes the next spawn check pass at once.
		/// </summary>
		public float m_nutActiveTimer;
		public int m_numDucksSunkInRound;
		/// <summary>
		/// Filled from the score when the player finishes after a game over.
		/// </summary>
		public int m_scoreLeftToBank;
        public int m_coinsFromRankUp;

		/// <summary>
		/// The waiting stone's GameObject is destroyed before the reference is dropped, so it does
		/// not linger in the scene. The wave number goes back to 1, not 0.
		/// </summary>
		public void Reset()
		{
			if (m_inactiveStone != null)
			{
				Destroy(m_inactiveStone);
			}
			m_inactiveStone = null;
			m_numStonesInScene = 0;
			m_numStonesThrown = 0;
			m_numLivesLost = 0;
			m_numFlickedStonesInScene = 0;
			m_numSpawnedStonesInScene = 0;
			m_score = 0;
			m_currentWaveNumber = 1;
			m_nutActiveTimer = 0.0f;
			m_numStones = 0; 
			m_numDucksSunkInRound = 0;
			m_scoreLeftToBank = 0;
            m_coinsFromRankUp = 0;
		}
	};

	public SessionData GetCurrentSessionData()
	{
		return m_currentSession;
	}

	/// <summary>
	/// Coins earned in the current wave. OnStoneHitBoat adds to it, the bonus-round countup reads
	/// it, and it is cleared on entering Start and LevelComplete.
	/// </summary>
	public class WaveData
	{
		public int m_numCoinsAwarded;

		public void Reset()
		{
			m_numCoinsAwarded = 0;
		}
	}

	public static LevelControllerScript s_instance = null;

	/// <summary>
	/// Finds the scene's controller on the first call and caches it in s_instance. Returns null if
	/// no controller exists in the scene.
	/// </summary>
	public static LevelControllerScript GetInstance()
	{
		if (s_instance == null)
		{
			s_instance = FindObjectOfType(typeof(LevelControllerScript)) as LevelControllerScript;
		}
		return s_instance;
	}

	/// <summary>
	/// Update ticks every one of these popups each frame after the state logic. createScoreUI takes
	/// a null getGameObject() to mean the popup is not on screen.
	/// </summary>
	private UIPopup mCoinHudPopup = new UIPopup("MoneyUIPopup");
	private UIPopup mMissionCompleteHudPopup = new UIPopup( "MissionCompleteUIPopup" );
  	private UIPopup mMissionListHudPopup = new UIPopup("MissionListUIPopup");
  	private UIPopup mScoreHudPopup = new UIPopup("InGameScoreUI");
  	private UIPopup mPauseButtonPopup = new UIPopup("InGamePauseButton");
  	private UIPopup mDayProgressPopup = new UIPopup("DayProgressUI");
  	private UIPopup mBonusRoundPopup = new UIPopup("BonusRoundUI");
  	private UIPopup mPreGameMissionPlayButtonPopup = new UIPopup("PreGameMissionPlayButton");
  	private UIPopup mBonusMissionCompletePopup = new UIPopup("BonusRoundCompletePopup");
  	private UIPopup mTutorialScreenStoneMissedPopup = new UIPopup("TutorialScreenStoneMissed");
  	private UIPopup mSkipResultsButtonPopup = new UIPopup("SkipResultsButton");

	SessionData m_currentSession = new SessionData();
	WaveData m_currentWave = new WaveData();

	/// <summary>
	/// -1 means no message box is open. TryShowMessageBox opens one only at -1 and the close
	/// callback sets it back, so at most one box is open at a time.
	/// </summary>
	private int m_messageBoxId = 0;

	private MissionManagerScript m_missionManager;
	private AtmosphereControllerScript m_atmosphereScript;
	public WaveManagerScript m_waveManager;

	private UIElementScript m_scoreUIScript;
	private ScoreProgressUIScript m_waveProgressBar;
	private ScoreProgressUIScript m_scoreProgressUIScript;
	private FrontendBoatControllerScript m_frontendController;
	private NotificationManager m_notificationManager;
    private PurchasingManager m_purchasingManager;

	/// <summary>
	/// Added to m_timeInCurrentState in the time-limit check of GetLevelLostCondition.
	/// </summary>
	float m_timeOffset = 0.0f;
	private LoadingWipeScript loadingWipeScript;
	/// <summary>
	/// Saved on entering PauseScreen and restored by the Resume button.
	/// </summary>
	private AtmosphereType mPreviousStateAtmosphereType;
	private ParticleCounterScript m_coinShowerUI;

	public UnityEngine.Object[] nutPrefab;
	public UnityEngine.Object startLevelNumberUIPrefab;
	public UnityEngine.Object clearLevelUIPrefab;
	public UnityEngine.Object stoneCounterUIPrefab;
	public UnityEngine.Object scorePopupUIPrefab;
	public UnityEngine.Object stoneHitNoBoatsEffectPrefab;
	public UnityEngine.Object awardBonusStoneEffectPrefab;
	public UnityEngine.Object sunkLastBoatInWaveEffectPrefab;
	public UnityEngine.Object waveCompleteEffectPrefab;
	public UnityEngine.Object thingToSpawnWhenStoneSinksPrefab;
	public UnityEngine.Object m_coinUISpawnerPrefab;
	public float delayBeforeSpawningNewNut = 2.0f;
	public float bonusRoundDelayBeforeSpawningNewNut = 0.1f;

	public int maxNumStones = 1;
	public int stoneUIYSeparation = 15;
	public float timeLimit = 30.0f;
	public float timeOnLevelCompleteScreen = 2.0f;
	public float timeOnLoadingScreenAtStart = 0.25f;
	public float timeOnIntroScreen = 2.0f;
	public float timeOnLevelCompleteMenuScreen = 2.0f;
	public int fixedModeNumStones = 0;

	public float m_timeToDisplayMissionListUI = 3.0f;
	public float m_timeDayProgressOnScreen = 2.0f;

	public bool m_bringMarkersToEdgeOfScreen = true;
	public bool m_vibrateOnMiss = true;
	public float m_markerBufferDist = 1.5f;
	public float[] m_scorePopupSpeedList;

	/// <summary>
	/// Every SetState records the state being left here, so ReturnToPreviousState goes back exactly
	/// one step.
	/// </summary>
	State m_currentState = State.None;
	State m_previousState = State.None;
	State m_returnState = State.None;
	/// <summary>
	/// LevelComplete for a normal game, a tutorial state during tutorial waves. Besides choosing
	/// where a finished wave leads, it turns on loss checks, the score HUD and the pause button
	/// only for normal games, and the missed-stone popup only for tutorial waves.
	/// </summary>
	State m_wantedStateAfterWaveComplete = State.LevelComplete;
	/// <summary>
	/// Zeroed by SetState and advanced by Time.deltaTime at the end of Update. Every timed
	/// transition compares against it.
	/// </summary>
	float m_timeInCurrentState = 0.0f;

	GameObject m_stoneCounter;
	private ParticleCounterScript m_rankUpCounterScript;

	/// <summary>
	/// The review prompt appears on reaching the score summary once TotalNumGamesPlayed is at least
	/// this value.
	/// </summary>
	public int m_numGamesToTriggerRating = 3;
	public string m_rateThisAppTitle;
	public string m_rateThisAppBodyText;

	public float m_rateThisAppMinHoursBetweenTries = 0.01f;

	public string m_cantMakeShopPaymentsWarningTitle = "Can't Access Shop";
	public string m_cantMakeShopPaymentsWarningBody = "Your account doesn't have permission to purchase from the store.";

	public string m_cantConnectToiTunesTitle = "Can't Access iTunes";
	public string m_cantConnectToiTunesBody = "Unable to access the store at this time, check your connection.";

	/// <summary>
	/// Stats load first because later state entries read and save them. The managers are found
	/// before SetState(Frontend) because Frontend's entry uses the frontend controller,
	/// notification manager and wave manager. The stone counter UI is built last; the UpdateStoneUI
	/// call during Frontend entry returns early while m_stoneCounter is still null.
	/// </summary>
	void Start()
	{
		StatsManager.GetInstance().LoadAllStats();

		m_missionManager = FindObjectOfType(typeof(MissionManagerScript)) as MissionManagerScript;
		m_waveManager = FindObjectOfType(typeof(WaveManagerScript)) as WaveManagerScript;
		m_frontendController = FindObjectOfType(typeof(FrontendBoatControllerScript)) as FrontendBoatControllerScript;
		m_notificationManager = FindObjectOfType(typeof(NotificationManager)) as NotificationManager;
        m_purchasingManager = FindObjectOfType(typeof(PurchasingManager)) as PurchasingManager;
		ReadCoinTotalFromSaveFile();

		m_messageBoxId = -1;

		SetState(State.Frontend);

		if (m_bringMarkersToEdgeOfScreen)
		{
			MoveWayPointsToEdgeOfScreen();
		}

		InitStoneStackUI();
	}

	public State GetCurrentState()
	{
		return m_currentState;
	}

	public State GetPreviousState()
	{
		return m_previousState;
	}

	/// <summary>
	/// SetState overwrites m_previousState with the state being left, so calling this twice toggles
	/// between the same two states.
	/// </summary>
	public void ReturnToPreviousState()
	{
		SetState(m_previousState);
	}

	public void ReturnToReturnState()
	{
		SetState(m_returnState);
	}

	public void ReadCoinTotalFromSaveFile()
	{

	}

	/// <summary>
	/// At 60 fps, deltaTime of about 0.0167 gives 0.0167 while playing and 0 while paused.
	/// </summary>
	public static float GetPlayingTimeDelta()
	{
    return (Time.deltaTime * mInGameTimeScalar);
	}

	/// <summary>
	/// Clears the session and removes boats without telling the wave manager, so they do not count
	/// as progress. It starts the timed PlayerSession event, which ends on entering ResultsPage.
	/// The tray is seeded after UpdateStoneUI, so the counter shows the new count at the next
	/// UpdateStoneUI call, which the Playing entry always makes.
	/// </summary>
	void StartGame()
	{
		m_currentSession.Reset();

		SinkAllBoats(false);

		if (GetGameMode().timeLimited)
		{
			m_timeOffset = 0.0f;
		}

		ReadCoinTotalFromSaveFile();

		AnalyticsManager.GetInstance().LogTimedEvent("PlayerSession");

		UpdateStoneUI();

		m_currentSession.m_numStones = mUpgrades.mStartNumStones;
		
	}

	private MineUIScript GetMineUIScript()
	{
		return FindObjectOfType(typeof(MineUIScript)) as MineUIScript;
	}

	/// <summary>
	/// Builds the score HUD only while it is off screen. It seeds the text with the current score
	/// and the progress bar with the wave manager's fraction; later changes go through
	/// UpdateScoreUI.
	/// </summary>
	void createScoreUI()
	{
		if (mScoreHudPopup.getGameObject() == null)
		{ 
			mScoreHudPopup.BringOn();
			m_scoreUIScript = mScoreHudPopup.getGameObject().GetComponent<UIElementScript>();
			if (m_scoreUIScript != null)
			{
				m_scoreUIScript.SetText(m_currentSession.m_score.ToString());
			}
			m_waveProgressBar = (ScoreProgressUIScript)mScoreHudPopup.getGameObject().GetComponentInChildren(typeof(ScoreProgressUIScript));
			m_waveProgressBar.SetProgressFraction(m_waveManager.getProgressFraction());
		}
	}

  void ShowPauseButton()
  {
    mPauseButtonPopup.BringOn();
  }

	/// <summary>
	/// With notifyWaveManager set, each boat is reported through OnBoatSunk before it is destroyed,
	/// which the end-of-wave path uses. The second pass skips objects that carry a BoatScript, so
	/// boats are not handled twice; every other GameObjectScript is sunk instead of destroyed.
	/// </summary>
	public void SinkAllBoats(bool notifyWaveManager)
	{
		BoatScript[] boats = FindObjectsOfType(typeof(BoatScript)) as BoatScript[];



		foreach (BoatScript boat in boats)
		{
			if (notifyWaveManager)
			{
				m_waveManager.OnBoatSunk(boat);
			}
			boat.AddDebugInfo("Sunk from SinkAllBoats. ");
			boat.DestroyObject();
		}

		GameObjectScript[] gameObjects = FindObjectsOfType(typeof(GameObjectScript)) as GameObjectScript[];

		foreach (GameObjectScript objectScript in gameObjects)
		{
			if (objectScript.gameObject.GetComponent<BoatScript>() == null)
			{
				objectScript.Sink();
			}
		}
	}

	/// <summary>
	/// Restores the global time scale, which the Playing entry also sets to 1.
	/// </summary>
	void OnDestroy()
	{
		Time.timeScale = 1.0f;
	}

	public bool GetIsPaused()
	{
    // True when the gameplay delta is zero, which happens only while the scalar is 0, or while the
    // state is PauseScreen.
    return (GetPlayingTimeDelta() == 0.0f) || (m_currentState == State.PauseScreen);
	}

	/// <summary>
	/// Assigns the delegate rather than adding it, so repeated calls never stack handlers. It runs
	/// after every SetState so buttons on newly shown popups get wired up.
	/// </summary>
	public void RegisterAllButtons()
	{
		ObjectButtonScript[] buttons = FindObjectsOfType( typeof( ObjectButtonScript ) ) as ObjectButtonScript[] ;

		foreach( ObjectButtonScript button in buttons )
		{
			button.onPressedDelegate = new ObjectButtonScript.OnPressedDelegate(OnButtonPress);
		}
	}

	/// <summary>
	/// Closes the box and frees the id so TryShowMessageBox can open the next one.
	/// </summary>
	void OnMessageBoxButtonPressed(string buttonName, CustomUserData d)
	{
		m_notificationManager.CloseMessageBox(m_messageBoxId);
		m_messageBoxId = -1;
	}

	void TryShowMessageBox(string title, string body)
	{
		if (m_messageBoxId == -1)
		{
			m_messageBoxId = m_notificationManager.ShowMessageBox(title,
													  			  body,
													  			  new StringCallbackFn(OnMessageBoxButtonPressed),
													  			  true,
													  			  false);
		}
	}

	/// <summary>
	/// Dispatches on the button's name, which must match one of the strings below exactly. All
	/// input is ignored with false while a message box is open; otherwise it returns true, even for
	/// names it does not handle.
	/// </summary>
	public bool OnButtonPress(ObjectButtonScript buttonScript)
	{
		if (m_notificationManager.IsShowingMessageBox())
		{
			return false;
		}

		// The shop opens only once product data has arrived and the account may pay. Otherwise the
		// matching warning box is shown.
		if (buttonScript.m_buttonName == "Shop")
		{
			if (m_purchasingManager.HasReceivedProductData())
			{
				if (m_purchasingManager.CanMakePayments())
				{
					SetState(State.ShopScreen);
				}
				else
				{
					TryShowMessageBox(m_cantMakeShopPaymentsWarningTitle, m_cantMakeShopPaymentsWarningBody);
				}
			}
			else
			{
				TryShowMessageBox(m_cantConnectToiTunesTitle, m_cantConnectToiTunesBody);
			}
		}
		else if (buttonScript.m_buttonName == "MusicVolumeButton")
		{
			int newMusicVolumePercentage = GameDataScript.GetInstance().GetMusicVolumePercentage();
			// Toggles between mute and full volume: any nonzero value, such as 40, becomes 0, and
			// 0 becomes 100. The percentage is passed to SetMasterVolumeFraction unchanged.
			newMusicVolumePercentage = (newMusicVolumePercentage == 0) ? 100 : 0;
			GetAtmosphereScript().SetMasterVolumeFraction(newMusicVolumePercentage);
			GameDataScript.GetInstance().SetMusicVolumePercentage(newMusicVolumePercentage);
		}
		else if (buttonScript.m_buttonName == "Options")
		{
			SetState(State.OptionsScreen);
		}
		else if (buttonScript.m_buttonName == "TutotialIntroOK")
		{
			SetState(State.TutorialSkimStonesText);
		}
		else if (buttonScript.m_buttonName == "TutorialSkimStonesOK")
		{
			SetState(State.TutorialCurlText);
		}		
		else if (buttonScript.m_buttonName == "TutorialUseCurlOK")
		{
			SetState(State.StartSkimStonesTutorialWave);
		}
		else if (buttonScript.m_buttonName == "TutorialAwardCoinsOK")
		{
			SetState(State.TutorialUpgradesText);
		}
		else if (buttonScript.m_buttonName == "TutorialUpgradesOK")
		{
			SetState(State.TutorialShopScreen);
		}
		else if (buttonScript.m_buttonName == "GameOverContinueButton")
		{
			// Adds one stone, which is ignored in unlimited waves and capped at maxNumStones, and
			// readies it at once. It then restores the wave's own atmosphere, which the game-over
			// entry replaced, before play resumes.
			IncrementNumStones();
			CreateNewInactiveStone();
			mCoinHudPopup.TakeOff();

			AnalyticsManager.GetInstance().LogEvent("UsedContinue");

			SetAtmosphere( m_waveManager.GetCurrentWave().m_atmosphereType );
			SetState(State.Playing);
		}
		else if (buttonScript.m_buttonName == "GameOverFinishButton")
		{
			// Banks the score, then routes the results. If any mission is complete, the mission
			// results come first; otherwise a positive score gets the countup; otherwise the
			// summary is shown directly. The skip button appears only on the first two routes.
			int scoreLeftToBank = GetScore();
			m_currentSession.m_scoreLeftToBank = scoreLeftToBank;

			SinkAllBoats(false);

			if (GetHasCompletedMission())
			{
				mSkipResultsButtonPopup.BringOn();
				SetState(State.ResultsPageMissions);
			}
			else if (scoreLeftToBank > 0)
			{
				mSkipResultsButtonPopup.BringOn();
				SetState(State.ResultsPageScoreCountup);
			}
			else
			{
				SetState(State.ResultsPageScoreSummary);
			}
		}
		else if (buttonScript.m_buttonName == "Play")
		{
			// First-time players go through the tutorial states instead of the upgrades screen.
			if (GameDataScript.GetInstance().GetHasPlayedTutorial())
			{
				SetState(State.UpgradesScreen);
			}
			else
			{
				SetState(State.TutorialIntroText);
			}
		}
		else if (buttonScript.m_buttonName == "UpgradesScreenBackToFrontendButton")
		{
			SetState(State.Frontend);
		}
		else if (buttonScript.m_buttonName == "Pause")
		{
			// Pause and Resume are guarded by the current state, so a stray press in another state
			// changes nothing.
			if (m_currentState == State.Playing)
			{
				SetState(State.PauseScreen);
			}
		}
		else if (buttonScript.m_buttonName == "Resume")
		{
			if (m_currentState == State.PauseScreen)
			{
				// Restores the atmosphere saved when pausing. Leaving PauseScreen in SetState also
				// restores the time scalar.
				AtmosphereControllerScript atmosphereScript = GetAtmosphereScript();
				if (atmosphereScript != null)
				{
					atmosphereScript.SetAtmosphereType(mPreviousStateAtmosphereType);
                    BackgroundManagerScript backgroundManager = FindObjectOfType(typeof(BackgroundManagerScript)) as BackgroundManagerScript;
                    backgroundManager.ChangeScenery();
				}
				SetState(State.Playing);
			}
		}
		else if (buttonScript.m_buttonName == "LeaveOptionsScreen")
		{
			SetState(State.Frontend);
		}
		else if (buttonScript.m_buttonName == "Retry")
		{
			// The Start entry sets up a fresh game; play waits for the pre-game mission button.
			SetState(State.Start);
		}
		else if (buttonScript.m_buttonName == "Quit")
		{
			SetState(State.Frontend);
		}
    else if( buttonScript.m_buttonName == "PreGameMissionPlayButton" )
    {
      mPreGameMissionPlayButtonPopup.TakeOff();
      mMissionListHudPopup.TakeOff();
      mDayProgressPopup.TakeOff();
      SetState(State.Intro);
    }
		else if (buttonScript.m_buttonName == "TutorialMissedStoneResume")
		{
			mTutorialScreenStoneMissedPopup.TakeOff();
		}
		return true;
	}


	
	/// <summary>
	/// The switch decides this frame's transition. Afterwards every popup is ticked and the state
	/// timer advances, so a state entered this frame starts with one frame's delta already counted.
	/// </summary>
	void Update()
	{
		switch (m_currentState)
		{
			case State.Frontend:
			{
				
			}
			break;

			case State.TutorialAwardCoinsText:
			{
				
			}
			break;

			case State.UpgradesScreen:
			{

			}
			break;

			case State.Start:
			{
				
			}
			break;

			// Tutorial start states hold for timeOnLoadingScreenAtStart (0.25 s by default), then
			// go to Intro.
			case State.StartSkimStonesTutorialWave:
			case State.StartUseCurlTutorialWave:
			case State.StartAvoidBadBoatsTutorialWave:
			{
				if (m_timeInCurrentState > timeOnLoadingScreenAtStart)
				{
					SetState(State.Intro);
				}
			}
			break;

			case State.Intro:
			{
				// Stones spawn during the intro so the player has one ready when Playing begins
				// after timeOnIntroScreen.
				UpdateNewStoneSpawning();

				if (m_timeInCurrentState > timeOnIntroScreen)
				{
					SetState(State.Playing);
				}
			}
			break;

			case State.Playing:
			{
				UpdateNewStoneSpawning();




				m_waveManager.UpdateWave(m_currentSession.m_score);

				// On a win, roaming objects are flagged to leave and a bonus round's result is
				// logged. The wave-complete effect is skipped for non-tutorial bonus rounds. The
				// state then waits for stones still in flight.
				if (GetLevelWonCondition())
				{



					DestroyAllGameObjects();

					if (m_waveManager.getIsUnlimitedStones() && !m_waveManager.GetIsTutorialWave())
					{
						int boatsSunk = m_waveManager.GetNumBoatsSunkThisWave();

						AnalyticsManager.GetInstance().LogEventWithData("BonusRoundOver", "BoatsSunk", boatsSunk);
					}


					if (sunkLastBoatInWaveEffectPrefab != null)
					{
						Instantiate(sunkLastBoatInWaveEffectPrefab);
					}

					if (waveCompleteEffectPrefab != null)
					{
						if (!m_waveManager.getIsUnlimitedStones() || m_waveManager.GetIsTutorialWave())
						{
							Instantiate(waveCompleteEffectPrefab);
						}
					}
					SetState(State.WaitingForLevelComplete);
				}
				else if (GetLevelLostCondition())
				{
					// A lost wave goes to the continue offer rather than straight to results.
					SetState(State.GameOverWithContinue);
				}

			}
			break;

			case State.WaitingForLevelComplete:
			{
				UpdateNewStoneSpawning();

				// Waits until no stone is in flight so late hits still count, then sinks the
				// remaining boats and reports them to the wave manager. In a normal game, a bonus
				// round with at least one money boat sunk goes to the coin countup first;
				// otherwise the next wave starts here. Tutorial waves jump to their own wanted
				// state.
				if (!GetHasStoneInScene())
				{
					SinkAllBoats(true);

					if (m_waveProgressBar != null)
					{
						m_waveProgressBar.SetProgressFraction(m_waveManager.getProgressFraction());
					}

					if (m_wantedStateAfterWaveComplete == State.LevelComplete)
					{
						bool unlimitedStones = m_waveManager.getIsUnlimitedStones();
						int numDucksSunk = m_currentSession.m_numDucksSunkInRound;
						if (unlimitedStones && numDucksSunk > 0)
						{
							SetState(State.LevelCompleteBonusRoundCountup);
						}
						else
						{
							m_waveManager.StartNextWave(m_currentSession.m_score);
							SetState(State.LevelComplete);
						}
					}
					else
					{
						SetState(m_wantedStateAfterWaveComplete);
					}
				}
			}
			break;

			case State.LevelComplete:
			{
				UpdateNewStoneSpawning();

				// After timeOnLevelCompleteScreen, play resumes; the next wave was already started
				// before this state was entered.
				if (m_timeInCurrentState > timeOnLevelCompleteScreen)
				{
					SetState(State.Playing);
				}
			}
			break;

			case State.LevelCompleteBonusRoundCountup:
			{
				// The popup was brought on when this state was entered, so its GameObject exists
				// while the state lasts. The next wave starts only after the countup finishes.
				if (mBonusMissionCompletePopup.getGameObject().GetComponent<BonusRoundCountupUIScript>().GetIsFinished())
				{
					mBonusMissionCompletePopup.TakeOff();
					m_waveManager.StartNextWave(m_currentSession.m_score);
					SetState(State.LevelComplete);
				}
			}
			break;



			case State.LevelCompleteMenu:
			{
				if (m_timeInCurrentState > timeOnLevelCompleteMenuScreen)
				{
					int newIndex = Application.loadedLevel;
					// Wraps to the first scene: with levelCount 3 and scene 2 loaded, scene 0
					// loads.
					newIndex = (newIndex + 1) % Application.levelCount;
					Application.LoadLevel(newIndex);
				}
			}
			break;

			case State.GameOver:
			case State.GameOverWithContinue:
			{
				if (!GetIsPaused())
				{
					GameObject continueProgressBarGO = GameObject.Find("ContinueProgressBar");

					if (continueProgressBarGO != null)
					{
						ScoreProgressUIScript continueProgressBarSPUS = continueProgressBarGO.GetComponent<ScoreProgressUIScript>();

						if (continueProgressBarSPUS != null)
						{
							// Fills the continue bar over timeOnLevelCompleteScreen; with the
							// default 2 s, one second in gives 0.5. Nothing here changes state;
							// leaving depends on the Continue or Finish buttons.
							continueProgressBarSPUS.SetProgressFraction(m_timeInCurrentState / timeOnLevelCompleteScreen);
						}
					}
				}
			}
			break;

			case State.ResultsPageMissions:
			{
				// Each results state finds its UI script by type every frame and advances once
				// that script reports it has finished. Skipping the mission results goes straight
				// to the summary.
				MissionResultsUIScript missionResultsUIScript = FindObjectOfType(typeof(MissionResultsUIScript)) as MissionResultsUIScript;

				if (missionResultsUIScript != null && missionResultsUIScript.GetHasFinished())
				{
					if (GetCurrentSessionData().m_score > 0
						&& !missionResultsUIScript.GetWasSkipped())
					{
						SetState(State.ResultsPageScoreCountup);
					}
					else
					{
						SetState(State.ResultsPageScoreSummary);
					}
				}
			}
			break;

			case State.ResultsPageScoreCountup:
			{
				ScoreCountdownUIScript scoreCountdownUIScript = FindObjectOfType(typeof(ScoreCountdownUIScript)) as ScoreCountdownUIScript;
				
				if (scoreCountdownUIScript != null && scoreCountdownUIScript.GetHasFinished())
				{
					if (scoreCountdownUIScript.GetHasRankedUp())
					{
						SetState(State.ResultsPageCelebrateRankUp);
					}
					else
					{
						SetState(State.ResultsPageScoreSummary);
					}
				}
			}
			break;

			case State.ResultsPageCelebrateRankUp:
			{
				CelebrateRankUIScript celebrateRankUIScript = FindObjectOfType(typeof(CelebrateRankUIScript)) as CelebrateRankUIScript;

				if (celebrateRankUIScript != null && celebrateRankUIScript.GetHasFinished())
				{
					SetState(State.ResultsPageScoreSummary);
				}
			}
			break;

			case State.ResultsPageScoreSummary:
			{
				ScoreResultsUIScript scoreSummaryUIScript = FindObjectOfType(typeof(ScoreResultsUIScript)) as ScoreResultsUIScript;

				// When the summary finishes, the coin HUD is hidden and the game returns to the
				// frontend.
				if (scoreSummaryUIScript != null && scoreSummaryUIScript.GetHasFinished())
				{
					mCoinHudPopup.TakeOff();
					SetState(State.Frontend);
				}
			}
			break;
		}

		mScoreHudPopup.Update();
		mCoinHudPopup.Update();
		mMissionCompleteHudPopup.Update();
		mMissionListHudPopup.Update();
		mDayProgressPopup.Update();
		mBonusRoundPopup.Update();
		mPreGameMissionPlayButtonPopup.Update();
		mBonusMissionCompletePopup.Update();
		mTutorialScreenStoneMissedPopup.Update();
    	mPauseButtonPopup.Update();
    	mSkipResultsButtonPopup.Update();
   
		// Uses the real frame delta, not the playing delta, so the state timer keeps running while
		// paused.
		m_timeInCurrentState += Time.deltaTime;
	}

	/// <summary>
	/// Runs exit actions keyed on the old state, then entry actions keyed on the new one, then
	/// rewires buttons, zeroes the timer and records the previous state. Entry code runs while
	/// m_currentState still holds the old state. Setting the same state again runs both its exit
	/// and its entry.
	/// </summary>
	public void SetState(State newState)
	{
		// exit from current state
		switch( m_currentState )
		{
			case State.ResultsPage:
			{
				mCoinHudPopup.TakeOff();
				mMissionListHudPopup.TakeOff();
			}
			break;

			case State.Frontend:
			{
				// Leaving the frontend stops its boat sequence and its notifications.
				m_frontendController.EndCurrentSequence();
				m_frontendController.SetEnabled(false);
				m_notificationManager.Activate(false);
			}
			break;

			case State.PauseScreen:
			{
				mMissionListHudPopup.TakeOff();
				// Restores gameplay time whatever state comes next, whether Resume leads to
				// Playing or Quit leads to Frontend.
				mInGameTimeScalar = 1.0f;
			}
			break;

			case State.Playing:
			{
				// Stats are saved whenever Playing is left, including for pause, wave end and game
				// over.
				m_notificationManager.ResetAdvertTimer();
				StatsManager.GetInstance().SaveAllStats();
			}
			break;
		}

		// enter into next state
		switch( newState )
		{
			case State.Frontend:
			{
				// Returns everything to the menu baseline. Roaming objects are flagged to leave,
				// the loadout is reset, the tray is emptied, the wave manager goes back to its
				// first wave, boats sink and the waiting stone is removed.
				DestroyAllGameObjects();
				ResetUpgradeSelection();
				m_notificationManager.Activate(true);
				m_frontendController.SetEnabled(true);
				m_currentSession.m_numStones = 0;
				UpdateStoneUI();
				if (m_waveManager != null)
				{
					m_waveManager.SetToFirstWave();
				}
				SinkAllBoats(false);

				// select atmosphere based on tutorial status
				if (GameDataScript.GetInstance().GetHasPlayedTutorial())
				{
					SetAtmosphere(AtmosphereType.Frontend);
				}
				else
				{
					SetAtmosphere(AtmosphereType.FrontendTutorial);
				}
				DestroyInactiveStone();
			}
			break;

			case State.UpgradesScreen:
			{
				if (m_waveManager != null)
				{
					m_waveManager.SetToFirstWave();
				}
				SinkAllBoats(false);
				SetAtmosphere(AtmosphereType.UpgradesScreen);
			}
			break;

			case State.TutorialIntroText:
			{
				SetAtmosphere(AtmosphereType.TutorialIntroText);
			}
			break;

			case State.TutorialSkimStonesText:
			{
				SetAtmosphere(AtmosphereType.TutorialSkimStonesText);
			}
			break;

			case State.TutorialCurlText:
			{
				SetAtmosphere(AtmosphereType.TutorialCurlText);
			}
			break;

			case State.TutorialAwardCoinsText:
			{
				// The coin shower is created once and cached, so re-entering this state does not
				// make a second one. Each of its 50 particles calls IncrementCoinTotal with the
				// amount the particle script passes.
				if (m_coinShowerUI == null)
				{
					GameObject coinShower = (GameObject)Instantiate(m_coinUISpawnerPrefab);
					m_coinShowerUI = coinShower.GetComponent<ParticleCounterScript>();

					Vector2 startPos = new Vector2(0.5f, 0.5f);
					m_coinShowerUI.m_startPosition = startPos;
					m_coinShowerUI.m_numParticles = 50;
					m_coinShowerUI.m_onParticleSpawnedDelegate += IncrementCoinTotal;
					m_coinShowerUI.m_randomDelay = 3;
				}

				SetAtmosphere(AtmosphereType.TutorialAwardCoinsText);
			}
			break;

			case State.TutorialUpgradesText:
			{
				DestroyInactiveStone();
				SetAtmosphere(AtmosphereType.TutorialUpgradesText);
			}
			break;

			case State.TutorialShopScreen:
			{
				SetAtmosphere(AtmosphereType.TutorialUpgrades);
			}
			break;

			case State.ShopScreen:
			{
				SetAtmosphere(AtmosphereType.ShopScreen);
			}
			break;

			case State.OptionsScreen:
			{
				SetAtmosphere(AtmosphereType.OptionsScreen);
			}
			break;

			case State.PauseScreen:
			{
				// Stops gameplay time and records the current atmosphere for Resume before
				// switching to the pause atmosphere. The score HUD and pause button are hidden and
				// the mission list is shown in its pause form.
				mInGameTimeScalar = 0.0f;

				AtmosphereControllerScript atmosphereScript = FindObjectOfType(typeof(AtmosphereControllerScript)) as AtmosphereControllerScript;
				if (atmosphereScript != null)
				{
					mPreviousStateAtmosphereType = atmosphereScript.GetCurrentAtmosphere().m_atmosphereType;
				}

				SetAtmosphere(AtmosphereType.PauseScreen);
				mScoreHudPopup.TakeOff();
				mPauseButtonPopup.TakeOff();

				mMissionListHudPopup.BringOn();
				m_missionManager.PopulateMissionPopup(mMissionListHudPopup.getGameObject(), true);
			}
			break;

			case State.Start:
			{
				// Boats are cleared and missions started before StartGame resets the session. The
				// first wave then starts with a score of 0. Setting the wanted state to
				// LevelComplete turns on loss checks and the score HUD for this game.
				SinkAllBoats(false);
				m_missionManager.StartGame();
				StartGame();

      			mPreGameMissionPlayButtonPopup.BringOn();
				mMissionListHudPopup.BringOn();
				m_missionManager.PopulateMissionPopup(mMissionListHudPopup.getGameObject(), false);

				m_waveManager.StartFirstWave(m_currentSession.m_score);

				SetPopupTitle(true, false, 0.0f);
				SetWaveProgressFraction(0.0f);

				m_wantedStateAfterWaveComplete = State.LevelComplete;

				m_currentWave.Reset();
			}
			break;

			case State.StartSkimStonesTutorialWave:
			{
				// Runs a named tutorial wave; the mission list hides itself after
				// m_timeToDisplayMissionListUI. Because the wanted state is not LevelComplete,
				// GetLevelLostCondition returns false throughout, and a cleared wave leads to
				// TutorialAwardCoinsText.
				SinkAllBoats(false);
				m_missionManager.StartTutorialGame("TutorialSinkBoats", true);
				StartGame();

				mMissionListHudPopup.BringOn(m_timeToDisplayMissionListUI);
				m_missionManager.PopulateMissionPopup(mMissionListHudPopup.getGameObject(), false);

				m_waveManager.StartWaveByName("Tutorial Skim", m_currentSession.m_score);

				SetWaveProgressFraction(0.0f);

				m_wantedStateAfterWaveComplete = State.TutorialAwardCoinsText;
			}
			break;

			case State.Playing:
			{
        // Both scalars go back to 1. The score HUD appears only for normal games outside bonus
        // rounds; the pause button appears for any normal game.
        mInGameTimeScalar = 1.0f;
				Time.timeScale = 1.0f;
				UpdateStoneUI();

				if (m_wantedStateAfterWaveComplete == State.LevelComplete)
				{
					if (!m_waveManager.getIsUnlimitedStones() && !m_waveManager.GetIsTutorialWave())
					{
						createScoreUI();
					}

          ShowPauseButton();
				}
			}
			break;

			case State.Intro:
			{
				m_currentSession.m_numDucksSunkInRound = 0;

				if (loadingWipeScript != null)
				{
					loadingWipeScript.DeactivateWipe();
				}
			}
			break;

			case State.LevelComplete:
			{
				// StartNextWave has already run, so the day-progress title moves from the previous
				// wave's name to the new current wave's name. Bonus rounds show the bonus popup
				// instead.
				m_currentSession.m_numDucksSunkInRound = 0;
				SetPopupTitle(false, m_waveManager.getIsUnlimitedStones(), m_timeDayProgressOnScreen);
				m_currentWave.Reset();
				SetWaveProgressFraction(0.0f);
			}
			break;

			case State.LevelCompleteBonusRoundCountup:
			{
				mBonusMissionCompletePopup.BringOn();
				// Seeds the countup with this wave's coins and boats sunk.
				mBonusMissionCompletePopup.getGameObject().GetComponent<BonusRoundCountupUIScript>().SetInitialAmountOfCoins(m_currentWave.m_numCoinsAwarded, m_waveManager.GetNumBoatsSunkThisWave());
			}
			break;

			case State.WaitingForLevelComplete:
			{
				
			}
			break;

			case State.LevelCompleteMenu:
			{
				m_currentSession.m_numStones = 0;
				UpdateStoneUI();
			}
			break;

			case State.GameOver:
			{
				DestroyInactiveStone();
				SetAtmosphere(AtmosphereType.GameOver);
			}
			break;

			case State.GameOverWithContinue:
			{
				// Counts a finished game and saves it; that stat drives the review prompt.
				DestroyInactiveStone();
				mScoreHudPopup.TakeOff();
				mPauseButtonPopup.TakeOff();
				ShowCoinHudPopup();
				SetAtmosphere(AtmosphereType.GameOverWithContinue);
        StatsManager.GetInstance().IncrementStat(StatId.TotalNumGamesPlayed, 1);
        StatsManager.GetInstance().SaveAllStats();
			}
			break;

			case State.ResultsPage:
			{
				AnalyticsManager.GetInstance().EndTimedEvent("PlayerSession");

				AnalyticsManager.GetInstance().LogEventWithData("SessionComplete",
																"WaveReached",
																m_waveManager.GetCurrentWave().m_name );

				DestroyAllGameObjects();

				mScoreHudPopup.TakeOff();
				mPauseButtonPopup.TakeOff();
				mCoinHudPopup.TakeOff();
				SetAtmosphere(AtmosphereType.ResultsPageStandard);
			}
			break;

			case State.ExitingSceneLoadingWipe:
			{
				if (loadingWipeScript != null)
				{
					loadingWipeScript.ActivateWipe();
				}
			}
			break;

			case State.ResultsPageMissions:
			{
				SetAtmosphere(AtmosphereType.ResultsPageMission);
			}
			break;

			case State.ResultsPageScoreCountup:
			{
				mCoinHudPopup.TakeOff();
				SetAtmosphere(AtmosphereType.ResultsPageScoreCountdown);
			}
			break;

			case State.ResultsPageCelebrateRankUp:
			{
				SetAtmosphere(AtmosphereType.ResultsPageCelebrateRank);
			}
			break;

			case State.ResultsPageScoreSummary:
			{	
				// The skip button and coin HUD are hidden; this is where the review prompt may
				// appear.
				mSkipResultsButtonPopup.TakeOff();
				SetAtmosphere(AtmosphereType.ResultsPageScoreSummary);
				mCoinHudPopup.TakeOff();

				CheckForRateThisAppPrompt();
			}
			break;
		}

		// Runs after the entry actions so buttons created by them get wired up.
		RegisterAllButtons();
		
		m_timeInCurrentState = 0.0f;
		m_previousState = m_currentState;
		m_currentState = newState;
	}

	void ResetUpgradeSelection()
	{
		// The boosted loadout is a 3x score multiplier, 5 starting stones and Splitter5 stones;
		// the default is 1x, 1 stone and Default stones.
		if (GameDataScript.GetInstance().HasUnlimitedCoins() && GameDataScript.GetInstance().GetHasPlayedTutorial()) // skip tutorial, so we don't risk someone with unlimited cash wrecking things for themselves
		{
			mUpgrades.mScoreMultipler = 3.0f;
			mUpgrades.mStartNumStones = 5;
			mUpgrades.mStoneType = NutScript.StoneType.Splitter5;
		}
		else
		{
			mUpgrades.mScoreMultipler = 1.0f;
			mUpgrades.mStartNumStones = 1;
			mUpgrades.mStoneType = NutScript.StoneType.Default;
		}
	}

	void CheckForRateThisAppPrompt()
	{
		int totalNumGamesPlayed = StatsManager.GetInstance().GetStatValue(StatId.TotalNumGamesPlayed);

		// With the default threshold of 3, the prompt appears from the third counted game onward,
		// on every summary.
		if (totalNumGamesPlayed >= m_numGamesToTriggerRating)
		{
			EtceteraAndroid.askForReviewNow(m_rateThisAppTitle,
											m_rateThisAppBodyText,
											false);
		}
	}

	/// <summary>
	/// The field keeps its reference; Unity reports a destroyed object as equal to null, so once
	/// destruction completes the == null checks elsewhere treat the stone as absent.
	/// </summary>
	void DestroyInactiveStone()
	{
		if (m_currentSession.m_inactiveStone != null)
		{
			Destroy(m_currentSession.m_inactiveStone);
		}
	}

	public void ReturnToFrontend()
	{
		SetState(State.Frontend);
	}

	/// <summary>
	/// Shows the player's coin total and returns the popup to the caller.
	/// </summary>
	public UIPopup ShowCoinHudPopup()
	{
		mCoinHudPopup.BringOn();
		mCoinHudPopup.getGameObject().GetComponent<UIElementScript>().SetText( GameDataScript.GetInstance().GetNumCoinsString() );

		return mCoinHudPopup;
	}

	/// <summary>
	/// Empties the wave progress bar if one has been created.
	/// </summary>
	void SetWaveProgressFraction(float fraction)
	{
		if (m_waveProgressBar != null)
		{
			m_waveProgressBar.SetProgressFraction(0.0f);
		}
	}

	/// <summary>
	/// Changes the atmosphere and the background scenery together. BackgroundManagerScript is
	/// looked up on each call.
	/// </summary>
	public void SetAtmosphere(AtmosphereType newAtmosphere)
	{
		AtmosphereControllerScript atmosphereScript = GetAtmosphereScript();

		if (atmosphereScript != null)
		{
            atmosphereScript.SetAtmosphereType(newAtmosphere);
            BackgroundManagerScript backgroundManager = FindObjectOfType(typeof(BackgroundManagerScript)) as BackgroundManagerScript;
            backgroundManager.ChangeScenery();
		}
	}
	
	/// <summary>
	/// The timer counts up while no stone is waiting and stays at zero while one waits. In
	/// unlimited waves a stone follows 0.1 s after the last one is flicked. Otherwise, after
	/// delayBeforeSpawningNewNut, a stone spawns if more than one is in the tray or none is in
	/// flight. Example: with 1 in the tray and 1 flying, nothing spawns until it lands. In a mode
	/// that loses a life on a miss, the tray must also exceed the stones in flight: 3 in the tray
	/// and 1 flying spawns, 1 and 1 does not.
	/// </summary>
	void UpdateNewStoneSpawning()
	{
		if (m_currentSession.m_inactiveStone == null)
		{
			m_currentSession.m_nutActiveTimer += Time.deltaTime;
		}
		else
		{
			m_currentSession.m_nutActiveTimer = 0.0f;
		}

		if (m_waveManager.GetCurrentWave().m_unlimitedStones)
		{
			if (m_currentSession.m_nutActiveTimer > bonusRoundDelayBeforeSpawningNewNut )
			{
				CreateNewInactiveStone();
			}
		}
		else if ((m_currentSession.m_numStones > 1) || (!GetHasStoneInScene()))
		{
			if (m_currentSession.m_nutActiveTimer > delayBeforeSpawningNewNut)
			{
				if (!GetGameMode().loseLifeIfNotHitBoat 
					|| ((m_currentSession.m_numStones - m_currentSession.m_numStonesInScene) != 0))
				{
					CreateNewInactiveStone();
				}

			}
		}
	}

	
	void CreateNewInactiveStone()
	{
		// Makes a new stone only when none is waiting, and restarts the timer.
		if (m_currentSession.m_inactiveStone == null)
		{	
			m_currentSession.m_inactiveStone = InstantiateStone();
			m_currentSession.m_nutActiveTimer = 0.0f;
		}
	}



	/// <summary>
	/// Stone types map to nutPrefab indices 0, 1 and 2, so the array needs at least three entries.
	/// </summary>
	GameObject InstantiateStone()
	{
		GameObject objectToInstantiate = null;

		switch (mUpgrades.mStoneType)
		{
			case NutScript.StoneType.Default:
			{
				objectToInstantiate = (GameObject)Instantiate(nutPrefab[0]);
			}
			break;

			case NutScript.StoneType.Splitter3:
			{
				objectToInstantiate = (GameObject)Instantiate(nutPrefab[1]);
			}
			break;

			case NutScript.StoneType.Splitter5:
			{
				objectToInstantiate = (GameObject)Instantiate(nutPrefab[2]);
			}
			break;
		}

		return objectToInstantiate;
	}

	public void IncrementCoinTotal( int incrementCoins )
	{ 
		// Writes the new total to the saved coin count and shows it on the coin HUD for 2 seconds.
		GameDataScript.GetInstance().SetNumCoins( GameDataScript.GetInstance().GetNumCoins() + incrementCoins );
		
		mCoinHudPopup.BringOn(2.0f);
		mCoinHudPopup.getGameObject().GetComponent<UIElementScript>().SetText( GameDataScript.GetInstance().GetNumCoinsString() );

		
	}

    public Vector3 GetMoneyTotalPosition()
    {
        GameObject totalCoins = mCoinHudPopup.getGameObject();

        if (totalCoins != null)
        {
            return totalCoins.GetComponent<UIElementScript>().GetCentre();
        }

        // Returns the zero vector while the coin HUD is off screen.
        return new Vector3();
    }

	public void OnMissionComplete( MissionScript mission, int levelIndex, int coinReward )
	{
		// Shows the mission's description struck through for 2.5 seconds, then records the
		// completion, the stat and analytics.
		mMissionCompleteHudPopup.BringOn(2.5f);

		UIElementScript missionCompleteUIScript = mMissionCompleteHudPopup.getGameObject().GetComponent<UIElementScript>();
		missionCompleteUIScript.SetText( mission.GetDescription(levelIndex) );
		missionCompleteUIScript.AddStrikethrough();

		GameDataScript.GetInstance().SetMissionComplete(mission.m_missionIndex, levelIndex);

		StatsManager.GetInstance().IncrementStat( StatId.TotalNumMissionsComplete, 1 );

		AnalyticsManager.GetInstance().LogEventWithData( "MissionComplete", "Name", mission.name );
		AnalyticsManager.GetInstance().LogEventWithData( "MissionComplete", "Level", levelIndex );
		
	}

	/// <summary>
	/// A game start shows a Morning-to-Morning transition. Later waves go from the previous wave's
	/// name to the current one, and the popup's close callback takes it off again.
	/// </summary>
	void SetPopupTitle(bool isStart, bool isBonusRound, float timeOnScreen)
	{
		UpdateStoneUI();

		if (isBonusRound)
		{
			mBonusRoundPopup.BringOn(timeOnScreen);
			mScoreHudPopup.TakeOff();
		}
		else
		{
			createScoreUI();
			mDayProgressPopup.BringOn();

			// The day progress script is found by type, so it must exist once the popup is brought
			// on.
			DayProgressUIScript dayProgressScript = FindObjectOfType(typeof(DayProgressUIScript)) as DayProgressUIScript;
			dayProgressScript.SetCloseCallback(this.OnCloseDayProgress);
			if (isStart)
			{
				dayProgressScript.SetTransition("Morning", "Morning", m_waveManager.GetCurrentWave().m_timeBeforeDayProgress);
			}
			else
			{
				dayProgressScript.SetTransition( m_waveManager.GetPreviousWaveName(), m_waveManager.GetCurrentWave().m_name, m_waveManager.GetCurrentWave().m_timeBeforeDayProgress);
			}

			Transform waveTitle = mDayProgressPopup.getGameObject().transform.FindChild("Text");
			if (waveTitle != null)
			{
				UIElementScript waveTitleUIScript = waveTitle.GetComponentInChildren<UIElementScript>();
				if (waveTitleUIScript != null)
				{
					waveTitleUIScript.SetText(m_waveManager.GetCurrentWave().m_title);
				}
			}
		}
	}

	void OnCloseDayProgress()
	{
		mDayProgressPopup.TakeOff();
	}

	GameModeManagerScript.GameMode GetGameMode()
	{
		return GameModeManagerScript.GetDefaultGameMode();
	}

	/// <summary>
	/// Counts a stone that enters play without a flick, so GetHasStoneInScene also waits for it to
	/// land.
	/// </summary>
	public void OnStoneAddedToSceneButNotByPlayer()
	{
		m_currentSession.m_numStonesInScene++;
	}

	public void OnNutFlicked(NutScript stone)
	{
		// The flicked stone is no longer the waiting one; clearing the reference lets the spawn
		// timer run for the next stone.
		m_currentSession.m_inactiveStone = null;
		m_currentSession.m_numStonesInScene++;
		m_currentSession.m_numFlickedStonesInScene++;

		AnalyticsManager.GetInstance().LogEvent("StoneSkimmed");

		if (GetGameMode().removeThrownStones)
		{
		}
	}


	/// <summary>
	/// Does nothing in infinite modes or unlimited waves. The tray is clamped at 0, and on reaching
	/// 0 the waiting stone is removed; once nothing is in flight, GetLevelLostCondition then
	/// reports a loss.
	/// </summary>
	public void DecrementNumStones()
	{
		if (GetGameMode().infiniteStones || m_waveManager.GetCurrentWave().m_unlimitedStones)
		{
			return;
		}

		m_currentSession.m_numStones = Mathf.Max(0, m_currentSession.m_numStones - 1);
		m_currentSession.m_numStonesThrown++;

		if (m_currentSession.m_numStones == 0)
		{
			DestroyInactiveStone();
		}

		UpdateStoneUI();
	}
	
	/// <summary>
	/// Capped at maxNumStones, which defaults to 1, so a stone earned with the tray full is
	/// dropped. The timer is forced high so the new stone spawns on the next spawn check.
	/// </summary>
	public void IncrementNumStones()
	{
		if (m_waveManager.GetCurrentWave().m_unlimitedStones)
		{
			return;
		}

		if (m_currentSession.m_numStones >= maxNumStones)
		{
			return;
		}
		
		m_currentSession.m_nutActiveTimer = 1000.0f;
		m_currentSession.m_numStones++;
		UpdateStoneUI();
	}
	
	/// <summary>
	/// The bounce multiplier is one plus nut.GetNumBoatsHit(), read before this hit's record is
	/// added. Example: a stone that already hit two boats sinks a 100-point boat, giving a
	/// multiplier of 3 and 300 points at 1x, or 900 at the 3x loadout. The cast truncates any
	/// fraction.
	/// </summary>
	public void OnStoneHitBoat(NutScript nut, BoatScript boat, bool boatIsSunk)
	{
		int scoreThisHit = 0;
		int bounceMultiplier = 1;
		for (int i = 0; i < nut.GetNumBoatsHit(); i++)
		{
			bounceMultiplier = bounceMultiplier + 1;
		}
		scoreThisHit = (int) (boat.GetNumPointsForSinking() * bounceMultiplier * mUpgrades.mScoreMultipler) ;

		NutScript.HitRecord hitRecord = new NutScript.HitRecord();
		hitRecord.m_objectType = boat.m_objectType;
		hitRecord.m_wasSunk = boatIsSunk;
		hitRecord.m_pointsForHit = scoreThisHit;
		hitRecord.m_colour = boat.m_colourName;
		nut.m_hitList.Add(hitRecord);



		// hit reward
		if (GetGameMode().gainStoneForHittingBoat)
		{
			// A bad boat removes the stone if it is still moving forward (positive z). For other
			// boats, the first hit of a stone that can still award one, or any hit in an unlimited
			// wave, readies a new stone at once, but only during Playing. The flags are cleared so
			// a stone awards this only once.
			if (boat.m_objectType == ObjectType.BadBoat)
			{
				if (nut.rigidbody.velocity.z > 0)
				{
					nut.ResetHitHistory();
					nut.DestroyObject();
				}
			}
			else
			{
				if ((nut.GetNumBoatsHit() == 0 && nut.m_canAwardStone ) || m_waveManager.GetCurrentWave().m_unlimitedStones)
				{
					nut.m_canAwardStone = false;
					nut.m_canAwardStoneOnSinking = false;
					m_currentSession.m_nutActiveTimer = 1000.0f;

					if (m_currentState == State.Playing)
					{
						CreateNewInactiveStone();
					}
				}
			}
		}

		if (boatIsSunk)
		{
			IncrementScore(scoreThisHit);
			nut.AddPoints(scoreThisHit);
			if (boat.m_objectType != ObjectType.BadBoat)
			{
				// Splitter stones break into basic stones, but only when they sink a boat that is
				// not a bad boat.
				if (nut.m_stoneType == NutScript.StoneType.Splitter3)
				{
					nut.SplitInto3(nutPrefab[0]);
				}
				else if (nut.m_stoneType == NutScript.StoneType.Splitter5)
				{
					nut.SplitInto5(nutPrefab[0]);
				}
			}	

			AnalyticsManager.GetInstance().LogEventWithData("BoatSunk", "Type", (int)boat.m_objectType );

			if (boat.m_objectType == ObjectType.MoneyBoat)
			{
				// Money boats count as ducks, and the bonus-round countup only runs when at least
				// one was sunk.
				m_currentSession.m_numDucksSunkInRound++;
			}

			m_waveManager.OnBoatSunk(boat);

			if (boat.numCoinsForSinking > 0)
			{
				// Coins scale with the same multiplier: 2 coins at the third boat gives 6.
				int coinsEarnedFromBoat = boat.numCoinsForSinking * bounceMultiplier;
				m_currentWave.m_numCoinsAwarded += coinsEarnedFromBoat;
			}

			if (scorePopupUIPrefab != null && boat.numPointsForSinking > 0 && bounceMultiplier > 0)
			{
				// The popup's speed comes from the list indexed by hit count modulo its length, so
				// the list must not be empty.
				CreateRisingScorePopup("x" + bounceMultiplier, boat.transform.position , m_scorePopupSpeedList[nut.GetNumBoatsHit() % m_scorePopupSpeedList.Length]);
			}
		}
		// Missions hear about every hit, sunk or not.
		m_missionManager.OnHitBoat(boat, nut, boatIsSunk);
	}

	void CreateRisingScorePopup(string str, Vector4 position, float speedMultiplier)
	{
		GameObject scorePopupGO = (GameObject)Instantiate(scorePopupUIPrefab);
        	ScorePopupScript scorePopupScript = scorePopupGO.GetComponent<ScorePopupScript>();
	
		if (scorePopupScript != null)
		{
			scorePopupScript.InitialiseText(position, speedMultiplier, str);
		}
	}
	
	public void OnStoneDestroyed(GameObject stoneObject)
	{
		// The stone leaves the in-flight count. If it scored, its total rises from the water. If
		// it scored nothing, in a normal wave not yet won, the sink effect spawns where it landed.
		m_currentSession.m_numStonesInScene--;
		m_currentSession.m_numSpawnedStonesInScene++;
		NutScript nut = stoneObject.GetComponent<NutScript>();

		int pointsThisStone = nut.GetPointsThisStone();

		Vector4 waterPosition = nut.transform.position;
		waterPosition.y = 0;
		if (pointsThisStone > 0)
		{
			CreateRisingScorePopup( "" + pointsThisStone, waterPosition, 0.5f);     
		}
		else if (thingToSpawnWhenStoneSinksPrefab != null && !GetGameMode().infiniteStones && !m_waveManager.getIsUnlimitedStones() && nut.GetNumBoatsHit() == 0
			&& !GetLevelWonCondition())
		{
			Instantiate(thingToSpawnWhenStoneSinksPrefab, waterPosition, Quaternion.identity);

		}

		if (nut != null && nut.GetNumBoatsHit() == 0)
		{
			// A stone that hit nothing costs a tray stone unless it still holds an award flag:
			// m_canAwardStoneOnSinking, or m_canAwardStone in an unlimited wave or at wave end. No
			// stone is taken once the wave is won. Outside unlimited waves the miss also counts as
			// a lost life.
			if (nut.m_canAwardStoneOnSinking || (nut.m_canAwardStone && (m_waveManager.getIsUnlimitedStones() 
				  || m_currentState == State.WaitingForLevelComplete || m_currentState == State.LevelComplete)))
			{
			}
			else if (!GetLevelWonCondition())
			{
				DecrementNumStones(); 
			}

			if (!m_waveManager.getIsUnlimitedStones())
			{
				m_currentSession.m_numLivesLost++;
			}

			if (m_vibrateOnMiss)
			{
				Handheld.Vibrate();
			}

			if (stoneHitNoBoatsEffectPrefab != null)
			{
				// Only tutorial waves still in progress show the missed-stone popup, and its
				// resume button is wired immediately.
				if (m_wantedStateAfterWaveComplete != State.LevelComplete 
					&& !GetLevelWonCondition()
						&& m_waveManager.GetIsTutorialWave())
				{
					mTutorialScreenStoneMissedPopup.BringOn();
					RegisterAllButtons();
				}

				Instantiate(stoneHitNoBoatsEffectPrefab, transform.position, transform.rotation);
			}
		}

		
	}


	public int GetActiveWaveNumber()
	{
		return m_currentSession.m_currentWaveNumber;
	}

	/// <summary>
	/// GameObjects registered through AddTarget; UpdateWaveNumber scans them.
	/// </summary>
	System.Collections.ArrayList targetList = new System.Collections.ArrayList();



	public void AddTarget(GameObject go)
	{
		targetList.Add(go);
	}
	
	public void RemoveTarget(GameObject go)
	{
		targetList.Remove(go);
	}
	
	public int GetNumTargets()
	{
		return targetList.Count;
	}

	
	/// <summary>
	/// Takes the lowest wave number among targets that carry a GameObjectScript: targets from waves
	/// 3 and 5 give 3. With no such targets it becomes 10000.
	/// </summary>
	public void UpdateWaveNumber()
	{
		int lowestWaveNumberSoFar = 10000;
		for (int i = 0; i < targetList.Count; ++i)
		{
			GameObjectScript gameObjectScript = ((GameObject) targetList[i]).GetComponent<GameObjectScript>() ;
			if (gameObjectScript)
			{
				if (gameObjectScript.GetWaveNumber() < lowestWaveNumberSoFar)
				{
					lowestWaveNumberSoFar = gameObjectScript.GetWaveNumber();
				}
			}
		}
		
		m_currentSession.m_currentWaveNumber = lowestWaveNumberSoFar;
	}



	/// <summary>
	/// Grants one stone, subject to IncrementNumStones' cap and the unlimited-wave early return.
	/// </summary>
	public void AwardBonusStone(int awardScore)
	{
		IncrementNumStones();

		UpdateStoneUI();
	}
	
	public int GetScore()
	{
		return m_currentSession.m_score;
	}

    public void SetScoreThisGame(int newScore)
    {
        m_currentSession.m_score = newScore;
    }
	
	public int GetScoreLeftToBank()
	{
		return m_currentSession.m_scoreLeftToBank;
	}
	
	public void SetScoreLeftToBank(int newScore)
	{
		m_currentSession.m_scoreLeftToBank = newScore;
	}

	public int GetNumStonesThatMissedBoats()
	{
		return m_currentSession.m_numLivesLost;
	}

	
	/// <summary>
	/// Every bonus threshold crossed by this increment grants a stone; GetScore still returns the
	/// old total inside the loop. Example: thresholds 1000 and 2000, score 900 plus 1200 gives
	/// 2100, crossing both for two stones. Landing exactly on a threshold counts, but a score
	/// already at it does not. The single-game high score stat is raised when beaten.
	/// </summary>
	public void IncrementScore(int scoreIncrement)
	{
		int oldTotal = GetScore();
		int newTotal = oldTotal + scoreIncrement;

		m_waveManager.IncrementWaveScore(scoreIncrement);

		foreach (int bonusScore in m_waveManager.m_bonusScores)
		{
			if ((GetScore() < bonusScore) && (newTotal >= bonusScore))
			{
				AwardBonusStone(bonusScore);
			}
		}

		m_currentSession.m_score = newTotal;
		
		m_missionManager.OnUpdateScore(newTotal);

		int currentHighestScore = StatsManager.GetInstance().GetStatValue( StatId.HighestScoreInASingleGame );
		if (m_currentSession.m_score > currentHighestScore)
		{
			StatsManager.GetInstance().SetStat( StatId.HighestScoreInASingleGame, m_currentSession.m_score );
		}

		UpdateScoreUI();
	}
	
	public void UpdateScoreUI()
	{
		if (m_scoreUIScript != null)
		{
			m_scoreUIScript.SetText(GetScore().ToString());
		}

		if (m_waveProgressBar != null)
		{
			m_waveProgressBar.SetProgressFraction(m_waveManager.getProgressFraction());
		}
    
	}

	void InitStoneStackUI()
	{
		// Children named Stone1 up to StoneN start hidden, and their layer depth follows their
		// number.
		m_stoneCounter = (GameObject) Instantiate(stoneCounterUIPrefab);

		for( int i=1; i<= m_stoneCounter.transform.childCount; i++ )
		{
			Transform currentStone = m_stoneCounter.transform.FindChild( "Stone" + i );
			if( currentStone != null )
			{
				UIElementScript uiScript = currentStone.GetComponent<UIElementScript>();
				if( uiScript != null )
				{
					uiScript.SetActive(false);
					uiScript.SetLayerSubDepth(i);
				}
			}
		}
	}

	/// <summary>
	/// Shows icons numbered below the count: 3 stones activates Stone1 and Stone2, and 0 shows
	/// none. In infinite modes a nonzero count is treated as 2, so only Stone1 shows, carrying the
	/// infinity text.
	/// </summary>
	void UpdateStoneUI()
	{
		if( m_stoneCounter == null )
			return;
	
		bool showInfinite = ( m_currentSession.m_numStones > 0 ) && (GetGameMode().infiniteStones || m_waveManager.getIsUnlimitedStones());
		int numStonesUIToShow = showInfinite ? 2 : m_currentSession.m_numStones;

		for( int i=1; i<= m_stoneCounter.transform.childCount; i++ )
		{
			Transform currentStone = m_stoneCounter.transform.FindChild( "Stone" + i );
			if(currentStone != null)
			{
				UIElementScript uiScript = currentStone.GetComponent<UIElementScript>();
				if( uiScript != null )
				{
					uiScript.SetActive( i < numStonesUIToShow );
					if(i == 1)
					{
						uiScript.SetText( showInfinite ? "∞" : "" );
					}
				}
			}
		}
	}



	
	public bool GetHasStoneInScene()
	{
		return m_currentSession.m_numStonesInScene > 0;
	}
	
	public int GetNumStonesLeft()
	{
		return m_currentSession.m_numStones;
	}
	
	/// <summary>
	/// Only normal games can be lost. The wave manager's game over or an expired time limit ends
	/// the game at once. Otherwise the tray must be empty, and either no stone is in flight or the
	/// mode ends on a miss. Example: 0 in the tray, one flying and no end-on-miss rule means no
	/// loss until that stone lands.
	/// </summary>
	bool GetLevelLostCondition()
	{
		if (m_wantedStateAfterWaveComplete != State.LevelComplete)
		{
			return false;
		}

		if (m_waveManager.GetGameOver())
		{
			return true;
		}

		if (GetGameMode().timeLimited)
		{
			if ((m_timeInCurrentState + m_timeOffset) >= timeLimit)
			{
				return true;
			}
		}

		bool noMoreStonesInPlayTray = m_currentSession.m_numStones <= 0;
		bool noStonesInScene = !GetHasStoneInScene();
		bool gameEndsWhenStoneMissed = GetGameMode().loseLifeIfNotHitBoat;

		bool lostLevel = noMoreStonesInPlayTray && (noStonesInScene || gameEndsWhenStoneMissed);

		return lostLevel;
	}

	public bool GetLevelWonCondition()
	{
		// Won once the wave is complete and no more boats can spawn.
		return m_waveManager.GetWaveComplete() && !m_waveManager.GetCanSpawnNewBoat();
	}

	/// <summary>
	/// Markers within 5 units of the centre in x stay put. The rest are moved sideways to just past
	/// the visible edge at their depth, using fov × aspect as the horizontal angle. Example: fov 60
	/// and aspect 1.5 give 45°, whose tangent is 1, so at depth 10 the offset is 10 + 1.5 buffer =
	/// 11.5 on the marker's side.
	/// </summary>
	void MoveWayPointsToEdgeOfScreen()
	{
		MarkerScript[] markers = FindObjectsOfType(typeof(MarkerScript)) as MarkerScript[];
		
		foreach (MarkerScript marker in markers)
		{
			Vector3 camera = Camera.mainCamera.transform.position;
			Vector3 cameraToTarget = marker.transform.position - camera;
			
			// if it is a marker near the centre of the screen, don't move it
			if (Mathf.Abs(marker.transform.position.x) < 5.0f)
			{
				continue;
			}
			
			// figure out distance from camera, to achieve a fixed xdistance from the screen
			float edgeOffsetX = Mathf.Tan(  Mathf.Deg2Rad * Camera.mainCamera.fov * Camera.mainCamera.aspect * 0.5f) * cameraToTarget.z;
			edgeOffsetX = (Mathf.Abs(edgeOffsetX) + m_markerBufferDist) * Mathf.Sign(cameraToTarget.x);
			cameraToTarget.x = edgeOffsetX; 
			// move target
			marker.transform.position = camera + cameraToTarget;
			
		}
	}
	
	/// <summary>
	/// Destroys nothing directly. Every non-stone object on waypoints is flagged to vanish at its
	/// next waypoint and not respawn at the screen edge, so each one leaves by moving.
	/// </summary>
	void DestroyAllGameObjects()
	{

				GameObjectScript[] gameObjects = FindObjectsOfType(typeof(GameObjectScript)) as GameObjectScript[];
		
		foreach (GameObjectScript objectScript in gameObjects)
		{
			if (objectScript.wayPointMovement != null && (objectScript.GetComponent<NutScript>() == null))
			{
				objectScript.wayPointMovement.m_destroyAtNextWaypoint = true;
				objectScript.m_dontRespawnAtEdgeofScreen = true;
			}
		}
	}
	
	/// <summary>
	/// Looked up once and cached.
	/// </summary>
	public AtmosphereControllerScript GetAtmosphereScript()
	{
		if (m_atmosphereScript == null)
		{
			m_atmosphereScript = FindObjectOfType(typeof(AtmosphereControllerScript)) as AtmosphereControllerScript;
		}
		
		return m_atmosphereScript;
	}

	/// <summary>
	/// True if the easy, medium or hard mission is complete.
	/// </summary>
	bool GetHasCompletedMission()
	{
		return MissionManagerScript.GetInstance().GetMissionIsComplete(MissionScript.Difficulty.Easy)
			|| MissionManagerScript.GetInstance().GetMissionIsComplete(MissionScript.Difficulty.Medium)
			|| MissionManagerScript.GetInstance().GetMissionIsComplete(MissionScript.Difficulty.Hard);
	}

  	/// <summary>
  	/// Hides the skip button on the results screens.
  	/// </summary>
  	public void TakeOffSkipResultsButton()
  	{
    	mSkipResultsButtonPopup.TakeOff();
  	}
}
