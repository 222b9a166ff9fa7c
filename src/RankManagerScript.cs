/*
 * Turns an XP total into ranks: Start builds each rank's cumulative XP total from the m_xpJump
 * values in list order, and the lookups compare XP with where a rank begins, its total minus its
 * own jump. Lookups made before Start see every total as 0.
 */
using UnityEngine;

public class RankManagerScript : MonoBehaviour 
{
	[System.Serializable]
	public class Rank
	{
		public string m_name;
		public int m_xpJump;
		public int m_coinReward;
		
		/// <summary>
		/// Sum of m_xpJump for this rank and all ranks before it; set by Start.
		/// </summary>
		int m_totalXPRequired;
		int m_number;
		
		public void SetNumber( int number )
		{
			m_number = number;
		}
		
		public void SetTotal( int total )
		{
			m_totalXPRequired = total;
		}
		
		public int GetNumber()
		{
			return m_number;
		}
		
		public int GetTotal()
		{
			return m_totalXPRequired;
		}
	}
	
	public Rank[] m_rankList;

	// Given a total amount of xp, find the corresponding rank
	public Rank GetCurrentRank( int xp )
	{
		for( int i=m_rankList.Length-1; i>=0; i-- )
		{
			Rank rank = m_rankList[i];
			
			if( xp >= rank.GetTotal() - rank.m_xpJump )
			{
				return rank;
			}
		}
	
		return m_rankList[0];	
	}
	
	// Given a total amount of xp, find the next rank after the current one
	public Rank GetNextRank( int xp )
	{
		foreach( Rank rank in m_rankList )
		{
			if( xp < rank.GetTotal() - rank.m_xpJump )
			{
				return rank;
			}
		}
		
		return m_rankList[m_rankList.Length-1];
	}

	/// <summary>
	/// Matches by reference; returns null for the last rank or for a rank not in the list.
	/// </summary>
	public Rank GetNextRank( Rank currentRank )
	{
		for( int i=0; i<m_rankList.Length; i++ )
		{
			if( m_rankList[i] == currentRank )
			{
				if( i+1 < m_rankList.Length )
				{
					return m_rankList[i+1];
				}
			}
		}

		return null;
	}
	
	void Start () 
	{
		int total = 0;
		int rankNum = 0;
		foreach( Rank rank in m_rankList )
		{
			total += rank.m_xpJump;
			
			rank.SetTotal( total );
			rank.SetNumber( rankNum++ );
		}
	}
	
	void Update () 
	{
	}
	
	/// <summary>
	/// Searches the scene on every call; nothing is cached.
	/// </summary>
	public static RankManagerScript Get()
	{
		return FindObjectOfType( typeof(RankManagerScript) ) as RankManagerScript;
	}
}
