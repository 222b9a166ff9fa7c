using UnityEngine;

/// <summary>
/// The scene's named fonts. Each record is a font made at one height; GetFontByName returns, of
/// the records with the asked name, the one whose height is nearest the asked height, or null.
/// </summary>
public class FontManager : MonoBehaviour
{
	[System.Serializable]
	public class FontRecord
	{
		public string name;
		public int height;
		public Font font;
		public Material material;
	}
	
	public FontRecord[] m_fonts;
	
	public FontRecord GetFontByName(string name, int referenceHeight)
	{
		FontRecord best = null;
		
		foreach (FontRecord record in m_fonts)
		{
			if (record.name == name && (best == null || Mathf.Abs(record.height - referenceHeight) < Mathf.Abs(best.height - referenceHeight)))
			{
				best = record;
			}
		}
		
		return best;
	}
}
