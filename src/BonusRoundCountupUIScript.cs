/*
 * Shows a count taken from the duck total, then spawns a coin-shower particle effect. For each
 * spawned particle, the shower subtracts that particle's amount from the count and adds the same
 * amount to the level's coin total. Update runs a timed state machine: a delay after bringing on,
 * counting until the count reaches zero, a hold, then Finished, which GetIsFinished reports.
 * SetInitialAmountOfCoins must be called first, because while the count stays at its starting -1
 * the Counting state neither spawns the shower nor advances.
 */
using UnityEngine;

/// <summary>
/// Shows the duck count and, via a coin shower, counts it down to zero while adding each particle's
/// share of the coins.
/// </summary>
public class BonusRoundCountupUIScript : MonoBehaviour
{
    public GameObject m_coinShowerPrefab;

    private ParticleCounterScript m_coinShower;
    private UIElementScript m_coinsRemainingText;

    enum State
    {
        BringingOn,
        Counting,
        WaitAtEnd,
        Finished,
    }
    State m_currentState;
    float m_timeInCurrentState;

    public float m_timeToWaitAfterFinishing = 2.0f;
    public float m_bringOnWaitTime = 2.0f;

    private int m_initialAmountOfCoins = -1;
    private int m_numDucksSunk = -1;

    void Start()
    {

    }

    void Update()
    {
        switch (m_currentState)
        {
            case State.BringingOn:
                if (m_timeInCurrentState > m_bringOnWaitTime)
                {
                    SetState(State.Counting);
                }
                break;

            case State.Counting:
                if (m_numDucksSunk == 0)
                {
                    SetState(State.WaitAtEnd);
                }
                else if (m_numDucksSunk > 0 && m_coinShower == null)
                {
                    GameObject go = (GameObject)Instantiate(m_coinShowerPrefab);
                    m_coinShower = go.GetComponent<ParticleCounterScript>();
                    m_coinShower.m_startPosition = GetTextElement().GetCentre();
                    // The shower's particle count comes from the coin amount, while each callback
                    // decrements the duck count; SetInitialAmountOfCoins sets the two totals
                    // independently.
                    m_coinShower.m_numParticles = m_initialAmountOfCoins;
                    m_coinShower.m_onParticleSpawnedDelegate += OnIncrementCoinTotal;
                }
                break;

            case State.WaitAtEnd:
                if (m_timeInCurrentState > m_timeToWaitAfterFinishing)
                {
                    SetState(State.Finished);
                }
                break;

            case State.Finished:
                break;
        }

        m_timeInCurrentState += Time.deltaTime;
    }




    private UIElementScript GetTextElement()
    {
        if (m_coinsRemainingText == null)
        {
            Transform textTransform = transform.FindChild("BonusCountupText");
            m_coinsRemainingText = textTransform.GetComponent<UIElementScript>();
        }

        return m_coinsRemainingText;
    }

    private void SetState(State newState)
    {
        m_timeInCurrentState = 0;
        m_currentState = newState;
    }

    public void SetInitialAmountOfCoins(int coins, int ducks)
    {
        m_initialAmountOfCoins = coins;
        m_numDucksSunk = ducks;

        GetTextElement().SetText(m_numDucksSunk.ToString());
    }

    public bool GetIsFinished()
    {
        return m_currentState == State.Finished;
    }



    /// <summary>
    /// Called by the shower for each particle. For example, a count of 3 and an amount of 5 goes to
    /// -2 and is clamped to 0, which the next Update treats as done, while all 5 are still credited
    /// as coins.
    /// </summary>
    private void OnIncrementCoinTotal(int decrementAmount)
    {
        m_numDucksSunk -= decrementAmount;

        // Just in case!
        m_numDucksSunk = Mathf.Max(m_numDucksSunk, 0);

        GetTextElement().SetText(m_numDucksSunk.ToString());
        LevelControllerScript.GetInstance().IncrementCoinTotal(decrementAmount);
    }
}
