/*
 * Picks a font set to match the screen width on Awake and hands out fonts by size. It also keeps
 * the registered UI elements in depth order and renders them in that order during OnGUI. Elements
 * register in their Start, so this list is built before any of them draws.
 */
using UnityEngine;
using System.Collections;

public class UIDrawControllerScript : MonoBehaviour 
{
	private static UIDrawControllerScript s_theInstance = null;
	
	[System.Serializable]
	public class DynamicFont
	{
		public int size;
		public Font font;
	}
	
	[System.Serializable]
	public class FontMapEntry
	{
		public float widthResolution;
		public DynamicFont[] fonts;
	}
	
	public FontMapEntry[] m_fontMap;
	
	DynamicFont[] m_currentFontSet;
	
	public static UIDrawControllerScript GetInstance() 
	{
		if (s_theInstance == null) {
			 // The result is cached only once one is found. Until then, every call searches the
			 // scene again.
			 s_theInstance = FindObjectOfType(typeof(UIDrawControllerScript)) as UIDrawControllerScript;
		}
		return s_theInstance;
	}
	
	// Use this for initialization
	void Awake () 
	{
		m_allElements = new ArrayList(16);
		CacheFontMap();
	}

	void Start()
	{
		
	}
	
	/// <summary>
	/// Picks the entry with the largest widthResolution not above the screen width. If no entry
	/// fits, the first one listed is used. For example, a width of 1280 with entries 800, 1024 and
	/// 1920 picks 1024. With an empty map m_currentFontSet stays null.
	/// </summary>
	void CacheFontMap()
	{
		float w = Screen.width;
		float best = float.MaxValue;
		foreach(FontMapEntry e in m_fontMap)
		{
			if (w >= e.widthResolution)
			{
				float dd = w - e.widthResolution;
				if (dd < best)
				{
					m_currentFontSet = e.fonts;
					best = dd;
				}
			}
			else
			{
				if (m_currentFontSet == null)
				{
					m_currentFontSet = e.fonts;
				}
			}
		}
	}
	
	/// <summary>
	/// Picks the largest size not above wantedSize, so an exact match wins. If every size is larger,
	/// the first one listed is used. For example, wanting 24 from sizes 20, 24 and 32 gives 24. Needs
	/// CacheFontMap to have set m_currentFontSet.
	/// </summary>
	public Font GetFont(int wantedSize)
	{
		int best = int.MaxValue;
		Font ret = null;
		foreach(DynamicFont d in m_currentFontSet)
		{
			int dd = wantedSize - d.size ;
			if (dd >= 0)
			{
				if (dd < best)
				{
					ret  = d.font;
					best = dd;
				}
			}
			else
			{
				if (ret == null)
				{
					ret = d.font;
				}
			}
		}
		
		return ret;
	}
	
	ArrayList m_allElements;

	public void RegisterUIElement(UIElementScript e)
	{
		m_allElements.Add(e);
		// Sorting after every add keeps the list in ascending GetDepth order, so lower depths are
		// drawn first and higher ones on top. Elements with equal depth have no guaranteed order.
		m_allElements.Sort(new SortDrawOrder());
	}
	
	public void UnregisterUIElement(UIElementScript e)
	{
		m_allElements.Remove (e);
	}
	
	void OnGUI()
	{
		foreach(UIElementScript e in m_allElements)
		{
			// Destroyed Unity objects compare equal to null, so entries that are destroyed but not
			// yet unregistered are skipped.
			if (e != null)
			{
				e.Render();
			}
		}
	}
	
	private class SortDrawOrder : IComparer
	{
		int IComparer.Compare( System.Object a, System.Object b )
		{
			UIElementScript i0 = (UIElementScript)a;
			UIElementScript i1 = (UIElementScript)b;
			
			// Subtracting the depths gives the comparison sign. Depths stay near the DrawOrder
			// times 1000 range, so the subtraction cannot overflow.
			return i0.GetDepth() - i1.GetDepth();
		}
	}
}
