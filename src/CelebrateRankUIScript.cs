/*
 * Shows the player's current rank, derived from the stored total score, then awards the rank-up
 * coin reward. Update steps through timed states: a hold on the rank, a hold while the coin HUD
 * popup is shown, coins awarded through a particle shower that credits the level coin total per
 * particle, and finally Finish. Pressing skip sets a flag that ends both holds on the next frame
 * and speeds up any running shower. If the award has not started yet, the flag makes it credit the
 * whole reward at once, with no shower.
 */
using UnityEngine;

public class CelebrateRankUIScript : MonoBehaviour
{
    UIElementScript rankText;
    RankManagerScript.Rank currentRank;
    float m_timeInCurrentState = 0.0f;
    public float m_holdTimeOnCelebrateNewRank = 2.0f;
    public float m_holdTimeForBringingOnCoinUI = 2.0f;

    GameObject m_coinShowerUI;
    ParticleCounterScript m_counterParticlesScript;
    public GameObject m_coinUISpawnerPrefab;

    ObjectButtonScript m_skipButton;
    /// <summary>
    /// Once set, this flag stays set for the object's lifetime; SetState reads it when the award
    /// begins.
    /// </summary>
    bool m_skip = false;

    enum State
    {
        Start,
        CelebrateNewRank,
        CelebrateNewRankByBringingOnCoinPopup,
        CelebrateNewRankByAwardingCoins,
        Finish
    }

    State m_currentState;

    void Start()
    {
        m_skipButton = UIHelperScript.GetButtonGlobal("SkipResultsButton");
        if (m_skipButton != null) m_skipButton.onPressedDelegate += OnButtonPressed;

        int totalScore = StatsManager.GetInstance().GetStatValue(StatId.TotalScore);
        currentRank = RankManagerScript.Get().GetCurrentRank(totalScore);
        UpdateRankText(currentRank.m_name);

        m_currentState = State.Start;
    }

    public bool GetHasFinished()
    {
        return m_currentState == State.Finish;
    }

    /// <summary>
    /// Removes the coin shower this object created, so it does not outlive the rank screen.
    /// </summary>
    void OnDestroy()
    {
        if (m_coinShowerUI != null)
        {
            Destroy(m_coinShowerUI);
        }
    }

    void UpdateRankText(string newRankText)
    {
        if (rankText == null)
        {
            rankText = transform.FindChild("RankText").GetComponent<UIElementScript>();
        }
        
        rankText.SetText(newRankText);
    }

    /// <summary>
    /// Returns true once handled; the skip also asks the level controller to take the skip button
    /// away.
    /// </summary>
    public bool OnButtonPressed(ObjectButtonScript button)
    {
        // for skip ... coins, etc ...
        m_skip = true;

        if (m_counterParticlesScript != null)
        {
            m_counterParticlesScript.FinishQuickly();
        }

        LevelControllerScript.GetInstance().TakeOffSkipResultsButton();

        return true;
    }

    public void Update()
    {
        switch (m_currentState)
        {
            case State.Start:
                // Start moves straight on at the first Update, so the rank hold timer begins from
                // that frame.
                SetState(State.CelebrateNewRank);
                break;
            case State.CelebrateNewRank:
                if (m_skip || m_timeInCurrentState > m_holdTimeOnCelebrateNewRank)
                {
                    SetState(State.CelebrateNewRankByBringingOnCoinPopup);
                }
                break;
            case State.CelebrateNewRankByBringingOnCoinPopup:
                if (m_skip || m_timeInCurrentState > m_holdTimeForBringingOnCoinUI)
                {
                    SetState(State.CelebrateNewRankByAwardingCoins);
                }
                break;
            case State.CelebrateNewRankByAwardingCoins:
                // Finishes once no shower exists, as in the skip path, or once the shower object
                // has been deactivated.
                if (m_coinShowerUI == null || !m_coinShowerUI.active)
                {
                    SetState(State.Finish);
                }
                break;
            case State.Finish:
                break;
        }

        m_timeInCurrentState += Time.deltaTime;
    }

    /// <summary>
    /// Entry actions run before the state and timer change, so the award starts on the same frame
    /// the previous hold ends.
    /// </summary>
    private void SetState(State newState)
    {
        switch (newState)
        {
            case State.CelebrateNewRank:
                break;
            case State.CelebrateNewRankByBringingOnCoinPopup:
                LevelControllerScript.GetInstance().ShowCoinHudPopup();
                break;
            case State.CelebrateNewRankByAwardingCoins:
                int coinReward = LevelControllerScript.GetInstance().GetCurrentSessionData().m_coinsFromRankUp;

                if (m_skip)
                {
                    OnIncrementCoinTotal(coinReward);
                }
                else
                {
                    m_coinShowerUI = (GameObject)Instantiate(m_coinUISpawnerPrefab);
                    m_counterParticlesScript = m_coinShowerUI.GetComponent<ParticleCounterScript>();
                    m_counterParticlesScript.m_startPosition = new Vector3(0.5f, 0.5f, 0);
                    // The particle count equals the coin reward; each spawned particle's amount is
                    // credited through OnIncrementCoinTotal.
                    m_counterParticlesScript.m_numParticles = coinReward;
                    m_counterParticlesScript.m_onParticleSpawnedDelegate += OnIncrementCoinTotal;
                }
                break;
            case State.Finish:
                break;
        }

        m_currentState = newState;
        m_timeInCurrentState = 0;
    }

    private void OnIncrementCoinTotal(int decrementAmount)
    {
        LevelControllerScript.GetInstance().IncrementCoinTotal(decrementAmount);
    }
}
