/*
 * Awards mission coin bonuses after a game, one difficulty at a time. After a start wait, each
 * award state strikes through the completed mission's text and either spawns a coin shower whose
 * particles add coins as they appear, or, when skipped, adds the whole reward at once. Update
 * alternates between award and wait states; a wait ends after m_waitTimeBetweenAwardingMissions or
 * at once on skip, and the next award depends on which harder missions are complete. Callers poll
 * GetHasFinished and GetWasSkipped.
 */
using UnityEngine;

public class MissionResultsUIScript : MonoBehaviour {
		
	private enum State
	{
		Start,
		AwardEasyMissionBonus,
		WaitAfterAwardingEasyMissionBonus,
		AwardNormalMissionBonus,
		WaitAfterAwardingNormalMissionBonus,
		AwardHardMissionBonus,
		WaitAfterAwardingHardMissionBonus,
		Finish
	}
	
	public float m_waitTimeBetweenAwardingMissions = 1.0f;
	public float m_waitTimeAtStart = 1.0f;
	public float m_waitTimeAtEnd = 1.0f;

	public GameObject m_coinUISpawnerPrefab;
	/// <summary>
	/// One slot per mission text, filled in Start from Mission1Text to Mission3Text.
	/// </summary>
	private UIElementScript[] m_missionTextList = new UIElementScript[3];
	private float m_timeInCurrentState;
	private bool m_skip = false;
	private GameObject m_coinShowerUI = null;
	private ParticleCounterScript m_counterParticlesScript = null;
	private State m_currentState;    

	private ObjectButtonScript m_skipButton;

	void Start()
	{
		// The skip button is found anywhere in the scene and must exist, since its delegate is
		// used at once.
		m_skipButton = UIHelperScript.GetButtonGlobal( "SkipResultsButton" );
		m_skipButton.onPressedDelegate += OnButtonPressed;

		Transform myTransform = transform;
		m_missionTextList[0] = myTransform.FindChild("Mission1Text").GetComponent<UIElementScript>();
		m_missionTextList[1] = myTransform.FindChild("Mission2Text").GetComponent<UIElementScript>();
		m_missionTextList[2] = myTransform.FindChild("Mission3Text").GetComponent<UIElementScript>();
		MissionManagerScript.GetInstance().PopulateMissionTextList(m_missionTextList);
		m_currentState = State.Start;
	}
	
	public bool OnButtonPressed(ObjectButtonScript button)
	{
		m_skip = true;

		// Skip button, skip particles!
		if (m_counterParticlesScript != null)
		{
			m_counterParticlesScript.FinishQuickly();
		}

		// Take off the popup
		LevelControllerScript.GetInstance().TakeOffSkipResultsButton();

		return true;
	}

	public bool GetHasFinished()
	{
		return m_currentState == State.Finish;
	}

	public bool GetWasSkipped()
	{
		return m_skip;
	}
	
	void OnDestroy()
	{
	}
	
	public void Update()
	{
		
		switch (m_currentState)
		{
			case State.Start:
				// The start wait is not shortened by skipping.
				if (m_timeInCurrentState > m_waitTimeAtStart)
				{
					SetState(State.AwardEasyMissionBonus);
				}								
				break;
				
			case State.AwardEasyMissionBonus:

				// If the mission was not complete, no shower was spawned, so this passes on the
				// next frame.
				if (GetIsCoinShowerNotActive())
				{
					SetState(State.WaitAfterAwardingEasyMissionBonus);
				}							
				break;
				
			case State.WaitAfterAwardingEasyMissionBonus:
				// m_skip stays true once set, so this and every later wait end immediately.
				if (( m_skip ) ||(m_timeInCurrentState > m_waitTimeBetweenAwardingMissions))
				{
					// Medium is checked first; if it is not complete but hard is, the normal award
					// state is bypassed entirely.
					if (MissionManagerScript.GetInstance().GetMissionIsComplete(MissionScript.Difficulty.Medium))
					{
						SetState(State.AwardNormalMissionBonus);
					}
					else if (MissionManagerScript.GetInstance().GetMissionIsComplete(MissionScript.Difficulty.Hard))
					{
						SetState(State.AwardHardMissionBonus);
					}
					else
					{
						SetState(State.Finish);
					}
				}								
				break;
				
			case State.AwardNormalMissionBonus:
				if (GetIsCoinShowerNotActive())
				{
					SetState(State.WaitAfterAwardingNormalMissionBonus);
				}							
				break;
				
			case State.WaitAfterAwardingNormalMissionBonus:
				if (( m_skip )  || (m_timeInCurrentState > m_waitTimeBetweenAwardingMissions))
				{
					if (MissionManagerScript.GetInstance().GetMissionIsComplete(MissionScript.Difficulty.Hard))
					{
						SetState(State.AwardHardMissionBonus);
					}
					else
					{
						SetState(State.Finish);
					}
				}								
				break;
			
			case State.AwardHardMissionBonus:
				if (GetIsCoinShowerNotActive())
				{
					SetState(State.WaitAfterAwardingHardMissionBonus);
				}							
				break;
			
			case State.WaitAfterAwardingHardMissionBonus:
				if (( m_skip ) ||(m_timeInCurrentState > m_waitTimeBetweenAwardingMissions))
				{
					SetState(State.Finish);	
				}								
				break;
			
			case State.Finish:
				break;
		}
		
		m_timeInCurrentState += Time.deltaTime;
	}
	
	private void SetState(State newState)
	{
		switch(newState)
		{
			case State.AwardEasyMissionBonus:
			case State.AwardNormalMissionBonus:
			case State.AwardHardMissionBonus:
			
			// missionIndex is cast to MissionScript.Difficulty, so 0, 1 and 2 must line up with
			// the easy, medium and hard values used in Update.
			int missionIndex = 0;
			if (newState == State.AwardNormalMissionBonus)	
			{
				missionIndex = 1;
			}
			else if (newState == State.AwardHardMissionBonus)	
			{
				missionIndex = 2;
			}
			
			if (MissionManagerScript.GetInstance().GetMissionIsComplete( (MissionScript.Difficulty)missionIndex ))
			{
				int index = MissionManagerScript.GetInstance().GetActiveIndexOfMissionWithDifficulty( (MissionScript.Difficulty)missionIndex );
				// A negative index means no strikethrough, and the shower then starts at the text
				// slot matching the difficulty instead.
				if( index >= 0 )
				{
					m_missionTextList[ index ].AddStrikethrough();
				}
				
				if (m_skip)
				{
					// When skipping, the reward is added in a single call and no shower is
					// created, so the award state moves on the next frame.
					LevelControllerScript.GetInstance().IncrementCoinTotal(MissionManagerScript.GetInstance().GetCoinReward( (MissionScript.Difficulty)missionIndex ));					
				}
				else
				{			
				
					m_coinShowerUI = (GameObject)Instantiate( m_coinUISpawnerPrefab );
					m_counterParticlesScript = m_coinShowerUI.GetComponent< ParticleCounterScript >(); 
					m_counterParticlesScript.m_startPosition = m_missionTextList[ index >= 0 ? index : missionIndex ].GetCentre();
					m_counterParticlesScript.m_numParticles = MissionManagerScript.GetInstance().GetCoinReward( (MissionScript.Difficulty)missionIndex );				
					// Each spawned particle calls OnIncrementCoinTotal, so the coin total climbs
					// in step with the shower.
					m_counterParticlesScript.m_onParticleSpawnedDelegate += OnIncrementCoinTotal;
				}
			}
			break;
				
			case State.Finish:
			break;
		}
		
		m_currentState = newState;
		m_timeInCurrentState = 0.0f;
	}


	private void OnIncrementCoinTotal( int decrementAmount )
	{
		LevelControllerScript.GetInstance().IncrementCoinTotal( decrementAmount );
	}

	private bool GetIsCoinShowerNotActive()
	{
		// A missing or inactive shower counts as finished; the reference is kept between awards
		// and replaced by the next shower.
		if( m_coinShowerUI == null || !m_coinShowerUI.active)
		{
			return true;
		}		
		
		return m_counterParticlesScript.GetHasFinished();	
	}
}
