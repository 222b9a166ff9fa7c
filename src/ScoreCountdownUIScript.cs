/*
 * Animates banking the level's leftover score into the TotalScore stat, using a state machine
 * stepped in Update. Start moves to CountingDownScore, which picks CountingDownToNextRank if the
 * leftover reaches the current rank's total and CountingDownToNowhere otherwise. Both counting
 * states move a chunk from the level's score-left-to-bank into m_currentXP and the stat every 0.05
 * seconds, updating the texts and the progress bar. Crossing a rank total adds that rank's coin
 * reward and re-reads the ranks. The skip button hurries the transfer; PauseBeforeFinish then
 * holds, and Finish saves the stats.
 */
using UnityEngine;

public class ScoreCountdownUIScript : MonoBehaviour
{
	private enum State
	{
		Start,
		CountingDownScore,
		CountingDownToNowhere,
		CountingDownToNextRank,
		PauseBeforeFinish,
		Finish
	}

	public GameObject m_coinUISpawnerPrefab;

	public string m_scoreCountdownText;

	public float m_holdTimeOnFinish = 1f;

	public float m_holdTimeForBringingOnCoinUI = 2f;

	public float m_fullBarFillUpTime = 3f;

	/// <summary>
	/// Sets the delay before the first chunk; after that, each tick resets it to 0.05 seconds.
	/// </summary>
	private float timeTillNextDecrement = 2f;

	private ScoreProgressUIScript scoreProgressBar;

	private int m_currentXP;

	private RankManagerScript.Rank currentRank;

	private RankManagerScript.Rank nextRank;

	private float m_timeInCurrentState;

	private bool m_skip;

	private bool m_hasRankedUp;

	private ScoreCountdownUIScript.State m_currentState;

	private ObjectButtonScript m_skipButton;

	private void Start()
	{
		this.m_skipButton = UIHelperScript.GetButtonGlobal("SkipResultsButton");
		this.m_hasRankedUp = false;
		if (this.m_skipButton != null)
		{
			// When no skip button is found, m_skip never becomes true.
			this.m_skipButton.onPressedDelegate += new ObjectButtonScript.OnPressedDelegate(this.OnButtonPressed);
		}
		this.scoreProgressBar = base.transform.FindChild("ProgressBar").GetComponent<ScoreProgressUIScript>();
		this.UpdateScoreTotal(LevelControllerScript.GetInstance().GetScoreLeftToBank());
		this.m_currentXP = StatsManager.GetInstance().GetStatValue(StatId.TotalScore);
		this.currentRank = RankManagerScript.Get().GetCurrentRank(this.m_currentXP);
		this.nextRank = RankManagerScript.Get().GetNextRank(this.currentRank);
		this.timeTillNextDecrement = 2f;
		this.UpdateRankText(this.currentRank.m_name);
		this.UpdateProgressBar();
		this.m_currentState = ScoreCountdownUIScript.State.Start;
	}

	public bool OnButtonPressed(ObjectButtonScript button)
	{
		this.m_skip = true;
		LevelControllerScript.GetInstance().TakeOffSkipResultsButton();
		return true;
	}

	public bool GetHasFinished()
	{
		return this.m_currentState == ScoreCountdownUIScript.State.Finish;
	}

	public bool GetHasRankedUp()
	{
		return this.m_hasRankedUp;
	}

	private void OnDestroy()
	{
	}

	private void UpdateScoreTotal(int score)
	{
		UIElementScript scoreText = base.transform.FindChild("ScoreText").GetComponent<UIElementScript>();
		// The format string receives the session score as {0} and the remaining score to bank as
		// {1}.
		string text = string.Format(this.m_scoreCountdownText, LevelControllerScript.GetInstance().GetCurrentSessionData().m_score, score);
		scoreText.SetText(text);
	}

	private void UpdateRankText(string newRankText)
	{
		UIElementScript rankText = base.transform.FindChild("RankText").GetComponent<UIElementScript>();
		rankText.SetText(newRankText);
	}

	private void SwapToQuitButton()
	{
	}

	private void UpdateProgressBar()
	{
		// The rank's total minus its XP jump is where the rank starts. For example, with a total
		// of 1000, a jump of 400 and 750 XP, the bar shows 150/400 = 0.375.
		int scoreThisRank = this.m_currentXP - (this.currentRank.GetTotal() - this.currentRank.m_xpJump);
		float fraction = (float)scoreThisRank / this.currentRank.m_xpJump;
		fraction = Mathf.Clamp(fraction, 0f, 1f);
		this.scoreProgressBar.SetProgressFractionImmediately(fraction);
	}

	private int GetDecrementAmount(int fullBarAmount)
	{
		// Intervals per full bar are 3 / 0.05 = 60, so a jump of 600 gives 10 per tick and a full
		// bar fills in about m_fullBarFillUpTime. The result is raised to at least 1 and capped at
		// the score left to bank.
		float numTimeIntervalsToFillUpBar = this.m_fullBarFillUpTime / 0.05f;
		int decrementAmount = (int)(this.currentRank.m_xpJump / numTimeIntervalsToFillUpBar);
		return Mathf.Clamp(decrementAmount, 1, LevelControllerScript.GetInstance().GetScoreLeftToBank());
	}

	public void Update()
	{
		switch (this.m_currentState)
		{
		case ScoreCountdownUIScript.State.Start:
			this.SetState(ScoreCountdownUIScript.State.CountingDownScore);
			break;
		case ScoreCountdownUIScript.State.CountingDownScore:
			// Checks whether banking all of the leftover would reach the current rank's boundary.
			if (this.m_currentXP + LevelControllerScript.GetInstance().GetScoreLeftToBank() >= this.currentRank.GetTotal())
			{
				this.SetState(ScoreCountdownUIScript.State.CountingDownToNextRank);
			}
			else
			{
				this.SetState(ScoreCountdownUIScript.State.CountingDownToNowhere);
			}
			break;
		case ScoreCountdownUIScript.State.CountingDownToNextRank:
		{
			int scoreLeftToBank = LevelControllerScript.GetInstance().GetScoreLeftToBank();
			if (scoreLeftToBank > 0)
			{
				this.timeTillNextDecrement -= Time.deltaTime;
				if (this.timeTillNextDecrement <= 0f)
				{
					if (base.audio != null && !base.audio.isPlaying)
					{
						base.audio.Play();
					}
					this.timeTillNextDecrement = 0.05f;
					int decrementAmount = this.GetDecrementAmount(this.currentRank.m_xpJump);
					// The chunk is capped at the XP still needed for the rank total, so a tick
					// never goes past the boundary.
					decrementAmount = Mathf.Clamp(decrementAmount, 0, this.currentRank.GetTotal() - this.m_currentXP);
					if (this.m_skip)
					{
						// Skipping jumps straight to the rank boundary, limited by what is left;
						// each later tick covers one more rank.
						decrementAmount = this.currentRank.GetTotal() - this.m_currentXP;
						decrementAmount = Mathf.Clamp(decrementAmount, 0, scoreLeftToBank);
					}
					LevelControllerScript.GetInstance().SetScoreLeftToBank(scoreLeftToBank - decrementAmount);
					this.UpdateScoreTotal(LevelControllerScript.GetInstance().GetScoreLeftToBank());
					int newScore = this.m_currentXP + decrementAmount;
					if (newScore >= this.currentRank.GetTotal())
					{
						newScore = this.currentRank.GetTotal();
					}
					this.m_currentXP = newScore;
					StatsManager.GetInstance().SetStat(StatId.TotalScore, this.m_currentXP);
					this.UpdateProgressBar();
					// The coin reward of the rank just completed is added to the session's rank-up
					// coins before OnNewRank moves currentRank on.
					if (this.m_currentXP >= this.currentRank.GetTotal())
					{
						bool reachesNextRank = false;
						if (this.nextRank == null)
						{
							reachesNextRank = false;
						}
						else
						{
							// With no next rank the count goes on to nowhere; otherwise it depends
							// on whether the remaining leftover reaches the next rank's total.
							reachesNextRank = (this.m_currentXP + LevelControllerScript.GetInstance().GetScoreLeftToBank() >= this.nextRank.GetTotal());
						}
						LevelControllerScript.GetInstance().GetCurrentSessionData().m_coinsFromRankUp += this.currentRank.m_coinReward;
						this.OnNewRank();
						if (reachesNextRank)
						{
							this.SetState(ScoreCountdownUIScript.State.CountingDownToNextRank);
						}
						else
						{
							this.SetState(ScoreCountdownUIScript.State.CountingDownToNowhere);
						}
					}
				}
			}
			break;
		}
		case ScoreCountdownUIScript.State.CountingDownToNowhere:
			if (this.m_skip)
			{
				// Skipping here goes straight to Finish without moving the rest of the leftover.
				this.SetState(ScoreCountdownUIScript.State.Finish);
			}
			else if (LevelControllerScript.GetInstance().GetScoreLeftToBank() >= 0)
			{
				this.timeTillNextDecrement -= Time.deltaTime;
				if (this.timeTillNextDecrement <= 0f)
				{
					if (base.audio != null && !base.audio.isPlaying)
					{
						base.audio.Play();
					}
					this.timeTillNextDecrement = 0.05f;
					int decrementAmount = this.GetDecrementAmount(this.currentRank.m_xpJump);
					if (this.m_skip)
					{
						decrementAmount = LevelControllerScript.GetInstance().GetScoreLeftToBank();
					}
					LevelControllerScript.GetInstance().SetScoreLeftToBank(LevelControllerScript.GetInstance().GetScoreLeftToBank() - decrementAmount);
					this.UpdateScoreTotal(LevelControllerScript.GetInstance().GetScoreLeftToBank());
					int newScore = this.m_currentXP + decrementAmount;
					this.m_currentXP = newScore;
					StatsManager.GetInstance().SetStat(StatId.TotalScore, this.m_currentXP);
					this.UpdateProgressBar();
					if (LevelControllerScript.GetInstance().GetScoreLeftToBank() == 0)
					{
						this.SetState(ScoreCountdownUIScript.State.PauseBeforeFinish);
					}
				}
			}
			else
			{
				this.SetState(ScoreCountdownUIScript.State.PauseBeforeFinish);
			}
			break;
		case ScoreCountdownUIScript.State.PauseBeforeFinish:
			if (this.m_skip || this.m_timeInCurrentState > this.m_holdTimeOnFinish)
			{
				this.SetState(ScoreCountdownUIScript.State.Finish);
			}
			break;
		}
		// Time is added after the state is handled, and SetState resets it to zero, so the frame
		// of a transition counts toward the new state.
		this.m_timeInCurrentState += Time.deltaTime;
	}

	private void SetState(ScoreCountdownUIScript.State newState)
	{
		switch (newState)
		{
		case ScoreCountdownUIScript.State.PauseBeforeFinish:
			if (base.audio != null && base.audio.isPlaying)
			{
				base.audio.Stop();
			}
			break;
		case ScoreCountdownUIScript.State.Finish:
			if (base.audio != null && base.audio.isPlaying)
			{
				base.audio.Stop();
			}
			// Stats are written when the countdown reaches Finish.
			StatsManager.GetInstance().SaveAllStats();
			break;
		}
		this.m_currentState = newState;
		this.m_timeInCurrentState = 0f;
	}

	private void OnNewRank()
	{
		// The ranks are re-read from the updated XP, so currentRank becomes the rank that contains
		// m_currentXP.
		this.currentRank = RankManagerScript.Get().GetCurrentRank(this.m_currentXP);
		this.nextRank = RankManagerScript.Get().GetNextRank(this.currentRank);
		AnalyticsManager.GetInstance().LogEventWithData<string>("AchievedRank", "Name", this.currentRank.m_name);
		this.UpdateRankText(this.currentRank.m_name);
		AudioSource rankUpSound = base.transform.FindChild("RankText").audio;
		if (rankUpSound != null)
		{
			rankUpSound.Play();
		}
		this.m_hasRankedUp = true;
	}

	private void OnIncrementCoinTotal()
	{
		// Adds a single coin to the level's coin total.
		LevelControllerScript.GetInstance().IncrementCoinTotal(1);
	}
}
