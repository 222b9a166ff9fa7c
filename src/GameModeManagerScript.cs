/*
 * Holds the inspector list of game modes and an index for the active one. Start selects the mode
 * named m_defaultGameModeName. UseNextGameMode cycles through the list, and GetGameMode wraps the
 * index before returning the active mode.
 */
using UnityEngine;

public class GameModeManagerScript : MonoBehaviour
{
	[System.Serializable]
	public class GameMode
	{	
		public string name;
		public bool infiniteStones;
		public bool timeLimited;
		public bool removeThrownStones = true;
		public bool addStonesFromPreviousLevels;

		public bool gainStoneForHittingBoat = true;
		public bool loseLifeIfNotHitBoat;
		
		public float timePenaltyForMissingBoat;
		public float timeBonusForHittingBoat;
	}
	
	public string m_defaultGameModeName;
	public int m_activeGameModeIndex;
	
	public GameMode[] m_gameModes;
	
	/// <summary>
	/// One shared instance with only the field defaults, separate from the inspector list.
	/// </summary>
	static GameMode m_defaultGameMode = new GameMode();
	#region "mainFunction"
	void Start()
	{
		// If no mode matches the default name, the index keeps its inspector value.
		for (int i = 0; i < m_gameModes.Length; i++)
		{
			if(m_gameModes[i].name == m_defaultGameModeName)
			{
				m_activeGameModeIndex = i;
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	#endregion
	
	#region "userMethods"
	
	public static GameMode GetDefaultGameMode()
	{
		return m_defaultGameMode;
	}
	
	public void UseNextGameMode()
	{
		// Wraps around: with 3 modes, index 2 becomes 0.
		m_activeGameModeIndex = (m_activeGameModeIndex+1) % m_gameModes.Length;
	}
	
	public GameMode GetGameMode()
	{
		// Brings an out-of-range index back into range, for example 5 with 3 modes becomes 2.
		m_activeGameModeIndex = m_activeGameModeIndex % m_gameModes.Length;
		return m_gameModes[m_activeGameModeIndex];
	}

	#endregion
}
