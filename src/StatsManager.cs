/// <summary>
/// Keeps one int per StatId in memory, read from GameDataScript on first use or LoadAllStats.
/// SetStat and IncrementStat change memory only; SaveAllStats writes every value and saves.
/// </summary>
public class StatsManager
{
	private static StatsManager s_instance = null;
	
	private int[] m_stats = new int[(int)StatId.Max];
	private bool m_loaded = false;
	
	public static StatsManager GetInstance()
	{
		if (s_instance == null)
		{
			s_instance = new StatsManager();
		}
		
		return s_instance;
	}
	
	public void LoadAllStats()
	{
		for (int i = 0; i < m_stats.Length; i++)
		{
			m_stats[i] = GameDataScript.GetInstance().GetStat(i);
		}
		
		m_loaded = true;
	}
	
	public void SaveAllStats()
	{
		LoadIfNeeded();
		
		for (int i = 0; i < m_stats.Length; i++)
		{
			GameDataScript.GetInstance().SaveStat(i, m_stats[i]);
		}
		
		GameDataScript.GetInstance().SaveData();
	}
	
	public void IncrementStat(StatId id, int amount)
	{
		LoadIfNeeded();
		
		m_stats[(int)id] += amount;
	}
	
	public int GetStatValue(StatId id)
	{
		LoadIfNeeded();
		
		return m_stats[(int)id];
	}
	
	public void SetStat(StatId id, int value)
	{
		LoadIfNeeded();
		
		m_stats[(int)id] = value;
	}
	
	private void LoadIfNeeded()
	{
		if (!m_loaded)
		{
			LoadAllStats();
		}
	}
}
