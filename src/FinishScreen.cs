/*
 * Shows end-of-game results: the game's score is counted down and poured into the player's XP,
 * filling a rank bar and promoting the rank each time a rank total is reached. Start reads the
 * score, writes the new total-score stat and saves it before any animation, so the countdown only
 * drives the display and the rank analytics; m_currentXP starts at the old XP and climbs. Update
 * runs a state machine: CountingDownScore picks a branch, CountingDownToNextRank fills to the rank
 * total then calls OnNewRank and returns, CountingDownToNowhere pours the rest, and Finish removes
 * the skip popup. Pressing skip sets m_skip so the next step moves everything at once.
 */
using UnityEngine;

public class FinishScreen : MonoBehaviour {
	
	private enum State
	{
		CountingDownScore,
		CountingDownToNowhere,
		CountingDownToNextRank,
		Finish
	}

	public float m_fullBarFillUpTime = 3.0f;
	/// <summary>
	/// The first step waits two seconds; after that a step happens every 0.05 s.
	/// </summary>
	private float timeTillNextDecrement = 2.0f;

	private UIElementScript  scoreTotalText;
	private UIElementScript  rankText;
	private ScoreProgressUIScript scoreProgressBar;
	private int m_scoreThisGame;
	private int m_currentXP;
	private RankManagerScript.Rank currentRank;
	private RankManagerScript.Rank nextRank;
	private UIPopup m_skipButtonPopup = new UIPopup("SkipResultsButton");
	private float 	m_timeInCurrentState;
	private bool m_skip;
	private State m_currentState;

	ObjectButtonScript getButtonGlobal( string str )
	{
		// Searches every ObjectButtonScript in the scene and returns the first with a matching
		// name, or null if none matches.
		ObjectButtonScript[] buttons = FindObjectsOfType( typeof( ObjectButtonScript ) ) as ObjectButtonScript[];
		foreach ( ObjectButtonScript button in buttons )
		{
			if ( button.m_buttonName == str )
			{
				return button;
			}
		}
		return null;
	}

	private void registerButtonCallback( UIPopup popup )
	{
		// The handler is hooked only when the popup has a GameObject carrying an
		// ObjectButtonScript; otherwise skipping is unavailable.
		GameObject gameObject = popup.getGameObject();
		if ( gameObject != null )
		{
			ObjectButtonScript buttonScript = gameObject.GetComponent< ObjectButtonScript >();
			if ( buttonScript != null )
			{
				buttonScript.onPressedDelegate += OnButtonPress;
			}
		}
	}

	// Use this for initialization
	void Start () 
	{
		Transform myTransform = transform;
		rankText = myTransform.FindChild("RankText").GetComponent<UIElementScript>();
		scoreTotalText = myTransform.FindChild("ScoreText").GetComponent<UIElementScript>();
		scoreProgressBar  = gameObject.GetComponentInChildren<ScoreProgressUIScript>();
		scoreProgressBar.SetProgressFraction(1.0f);

		LevelControllerScript levelController = FindObjectOfType( typeof( LevelControllerScript ) ) as LevelControllerScript;
		m_scoreThisGame = levelController.GetScore();
		UpdateScoreTotal(m_scoreThisGame);

		// Change stats so that this has updated it
		m_currentXP = StatsManager.GetInstance().GetStatValue( StatId.TotalScore );
		// XP is read before the game's score is added, so the starting rank and bar reflect the
		// pre-game total.
		StatsManager.GetInstance().SetStat( StatId.TotalScore, m_currentXP + m_scoreThisGame );
		StatsManager.GetInstance().SaveAllStats();

		currentRank = RankManagerScript.Get().GetCurrentRank(m_currentXP);
		nextRank =  RankManagerScript.Get().GetNextRank(m_currentXP);
		timeTillNextDecrement = 2.0f;
		
		UpdateRankText(currentRank.m_name);
		UpdateProgressBar();

		m_skipButtonPopup.BringOn();
		registerButtonCallback(m_skipButtonPopup);

		SetState( State.CountingDownScore );
	}

	void OnDestroy()
	{
		// Takes the skip popup off if the screen is destroyed before reaching Finish.
		if ( m_skipButtonPopup != null )
		{
			m_skipButtonPopup.TakeOff();
		}
	}


	private void UpdateScoreTotal(int score)
	{
		scoreTotalText.SetText(score.ToString());
	}

	private void UpdateRankText(string newRankText)
	{
		rankText.SetText(newRankText);
	}

	private void SwapToQuitButton()
	{
		m_skipButtonPopup.TakeOff();
	}

	public bool OnButtonPress(ObjectButtonScript buttonScript)
	{
		if (buttonScript.m_buttonName == "SkipResultsButton")
		{
			m_skip = true;
			return false;
		}

		return true;
	}

	private void UpdateProgressBar()
	{
		// A rank's total minus its jump is where that rank starts; for example total 1500, jump
		// 500 and XP 1200 give 200 into the rank and a fraction of 0.4.
		int scoreThisRank = (m_currentXP - (currentRank.GetTotal() - currentRank.m_xpJump)); 
		float fraction = (float)scoreThisRank / currentRank.m_xpJump;
		fraction = Mathf.Clamp(fraction, 0.0f, 1f);
		scoreProgressBar.SetProgressFraction(fraction);
	}

	private int GetDecrementAmount(int fullBarAmount)
	{
		// This is the number of 0.05 s steps in m_fullBarFillUpTime; at 3 s that is 60, so a rank
		// with a jump of 600 moves 10 per step, clamped to at least 1 and at most the score left.
		float numTimeIntervalsToFillUpBar = m_fullBarFillUpTime / 0.05f;
		int decrementAmount = (int)(currentRank.m_xpJump / numTimeIntervalsToFillUpBar);
		return Mathf.Clamp(decrementAmount, 1, m_scoreThisGame);
	}

	public void Update()
	{
		switch (m_currentState)
		{
			// A transient state: it picks a branch on its first frame, and a rank-up comes back
			// here to pick again for the next rank. At the last rank GetNextRank gives that rank
			// back, so the score past its total is poured in with no rank-up.
			case State.CountingDownScore:
				if (m_currentXP + m_scoreThisGame >= currentRank.GetTotal() && nextRank != currentRank)
				{
					SetState(State.CountingDownToNextRank);
				}
				else
				{
					SetState(State.CountingDownToNowhere);
				}
				break;
				
			case State.CountingDownToNextRank:
				if (m_scoreThisGame > 0)
				{
					timeTillNextDecrement -= Time.deltaTime;
					if (timeTillNextDecrement <= 0)
					{
						timeTillNextDecrement = 0.05f;

						int decrementAmount = GetDecrementAmount(currentRank.m_xpJump);

						// Caps the step so XP never overshoots the rank total; the remainder is
						// counted against the next rank.
						decrementAmount = Mathf.Clamp(decrementAmount, 0, (currentRank.GetTotal() - m_currentXP));

						if (m_skip)
						{	
							// Skipping jumps straight to the rank total, limited by the score that
							// remains.
							decrementAmount = currentRank.GetTotal() - m_currentXP;
							decrementAmount = Mathf.Clamp(decrementAmount, 0, m_scoreThisGame);
						}

						m_scoreThisGame -= decrementAmount;							
						UpdateScoreTotal(m_scoreThisGame);
						
						int oldScore = m_currentXP;
						int newScore = oldScore + decrementAmount;
						if (newScore >= currentRank.GetTotal())
						{
							newScore = currentRank.GetTotal();
						}
						m_currentXP = newScore;
						
						UpdateProgressBar();

						// Once the XP reaches the rank total, skipped or not, the rank changes and
						// the leftover score is counted again against the new rank.
						if (m_currentXP >= currentRank.GetTotal())
						{
							OnNewRank();							
							SetState(State.CountingDownScore);
						}
					}
				}
				break;
				
			case State.CountingDownToNowhere:
				if (m_scoreThisGame > 0)
				{
					timeTillNextDecrement -= Time.deltaTime;
					if (timeTillNextDecrement <= 0)
					{
						timeTillNextDecrement = 0.05f;

						int decrementAmount = GetDecrementAmount(currentRank.m_xpJump);											
						if (m_skip)
						{
							// Skipping pours all of the remaining score in one step.
							decrementAmount = m_scoreThisGame;
						}

						m_scoreThisGame -= decrementAmount;
						UpdateScoreTotal(m_scoreThisGame);
						
						int oldScore = m_currentXP;
						int newScore = oldScore + decrementAmount;
						m_currentXP = newScore;
						
						UpdateProgressBar();

						// Finish is reached once the score is fully poured into a rank that is
						// not completed, or at once when there is no score left to pour.
						if (m_scoreThisGame == 0)
						{
							SetState(State.Finish);
						}
					}
				}
				else
				{
					SetState(State.Finish);
				}
				break;
				
			case State.Finish:
				break;
		}

		// The popup updates every frame whatever the state.
		m_skipButtonPopup.Update();
		m_timeInCurrentState += Time.deltaTime;
	}

	private void SetState(State newState)
	{
		switch(newState)
		{
			case State.CountingDownScore:
				// The sound starts only if it is not already playing, so returning here after a
				// rank-up does not restart it.
				if (!audio.isPlaying)
				{
					audio.Play();
				}
				break;
			case State.Finish:
				SwapToQuitButton();
				break;
		}

		m_currentState = newState;
		m_timeInCurrentState = 0.0f;
	}


	private void OnNewRank()
	{
		currentRank = nextRank;
		// The next rank is looked up from the XP just reached, which equals the new rank's
		// starting point.
		nextRank = RankManagerScript.Get().GetNextRank(m_currentXP);

		AnalyticsManager.GetInstance().LogEventWithData("AchievedRank", "Name", currentRank.m_name);

		UpdateRankText(currentRank.m_name);
	}

	private void OnIncrementCoinTotal( int decrementAmount )
	{
		LevelControllerScript.GetInstance().IncrementCoinTotal( decrementAmount );
	}

}
