/*
 * Results screen. At Start it commits missions, banks any leftover score in one step, subscribes
 * to the finish and Facebook buttons, and fills in the rank, score, best score and mission texts.
 * GetHasFinished reports whether finish was pressed, and FacebookPostSuccessful takes the Facebook
 * button off and shows the completion text.
 */
using System;
using UnityEngine;

public class ScoreResultsUIScript : MonoBehaviour
{
	public string m_postToFacebookCompleteText;

	private bool m_hasFinished;

	private ObjectButtonScript m_finishButton;

	private NotificationManager m_notificationMan;

	private void Start()
	{
		MissionManagerScript.GetInstance().CommitActiveMissions();
		// Banking happens before the texts are filled in, so the rank shown reflects the new
		// total.
		if (LevelControllerScript.GetInstance().GetScoreLeftToBank() > 0)
		{
			this.RankUpCountXPAndRankup();
		}
		this.m_finishButton = UIHelperScript.GetButtonGlobal("FinishResultsButton");
		this.m_finishButton.onPressedDelegate += new ObjectButtonScript.OnPressedDelegate(this.OnButtonPressed);
		this.m_notificationMan = (UnityEngine.Object.FindObjectOfType(typeof(NotificationManager)) as NotificationManager);
		ObjectButtonScript facebookButton = UIHelperScript.GetButtonGlobal("PostToFacebookButton");
		facebookButton.onPressedDelegate += new ObjectButtonScript.OnPressedDelegate(this.OnButtonPressed);
		int totalScore = StatsManager.GetInstance().GetStatValue(StatId.TotalScore);
		RankManagerScript.Rank currentRank = RankManagerScript.Get().GetCurrentRank(totalScore);
		int highestScore = StatsManager.GetInstance().GetStatValue(StatId.HighestScoreInASingleGame);
		int score = LevelControllerScript.GetInstance().GetScore();
		UIElementScript rankText = base.transform.FindChild("RankText").GetComponent<UIElementScript>();
		rankText.SetText("Ranking: " + currentRank.m_name);
		UIElementScript scoreText = base.transform.FindChild("ScoreText").GetComponent<UIElementScript>();
		scoreText.SetText("Score: " + score);
		UIElementScript highscoreText = base.transform.FindChild("HighscoreText").GetComponent<UIElementScript>();
		highscoreText.SetText("Best Score: " + highestScore);
		UIElementScript missionsCompletedText = base.transform.FindChild("MissionsCompletedText").GetComponent<UIElementScript>();
		// Builds "Missions: completed/total".
		missionsCompletedText.SetText(string.Concat(new object[]
		{
			"Missions: ",
			MissionManagerScript.GetInstance().GetTotalNumberOfMissionsCompleted(),
			"/",
			MissionManagerScript.GetInstance().GetTotalNumberOfMissions(),
			string.Empty
		}));
	}

	private void Update()
	{
	}

	/// <summary>
	/// Walks up from the current rank, collecting the coin reward of every rank whose total the new
	/// score reaches. For example, with 900 XP, a leftover of 500 and rank totals of 1000 and 1300
	/// with rewards of 5 and 10, the new score of 1400 passes both and earns 15 coins. The stat is
	/// then saved, the leftover set to zero and the coins added.
	/// </summary>
	private void RankUpCountXPAndRankup()
	{
		int totalScore = StatsManager.GetInstance().GetStatValue(StatId.TotalScore);
		int newTotalScore = totalScore + LevelControllerScript.GetInstance().GetScoreLeftToBank();
		RankManagerScript.Rank rank = RankManagerScript.Get().GetCurrentRank(totalScore);
		int coinsFromRankUps = 0;
		while (rank != null && newTotalScore >= rank.GetTotal())
		{
			coinsFromRankUps += rank.m_coinReward;
			rank = RankManagerScript.Get().GetNextRank(rank);
		}
		StatsManager.GetInstance().SetStat(StatId.TotalScore, newTotalScore);
		StatsManager.GetInstance().SaveAllStats();
		LevelControllerScript.GetInstance().SetScoreLeftToBank(0);
		LevelControllerScript.GetInstance().IncrementCoinTotal(coinsFromRankUps);
	}

	public void FacebookPostSuccessful()
	{
		ObjectButtonScript facebookButton = UIHelperScript.GetButtonGlobal("PostToFacebookButton");
		BackgroundObjectScript facebookButtonPiece = facebookButton.GetComponent<BackgroundObjectScript>();
		if (facebookButtonPiece != null)
		{
			facebookButtonPiece.TakeOff();
		}
		base.transform.FindChild("Facebooktext").GetComponent<UIElementScript>().SetText(this.m_postToFacebookCompleteText);
	}

	public bool OnButtonPressed(ObjectButtonScript button)
	{
		// While a message box is showing, presses are rejected, so no effect or cooldown follows.
		if (this.m_notificationMan.IsShowingMessageBox())
		{
			return false;
		}
		if (button.m_buttonName == "FinishResultsButton")
		{
			this.m_hasFinished = true;
		}
		else if (button.m_buttonName == "PostToFacebookButton")
		{
			// Posting is handed to the notification manager along with the level score.
			this.m_notificationMan.TryToPostToFacebook(LevelControllerScript.GetInstance().GetScore());
		}
		return true;
	}

	public bool GetHasFinished()
	{
		return this.m_hasFinished;
	}
}
