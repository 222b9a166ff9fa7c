/*
 * Shows a GUIText child over an object placed by TexturePlacementScript, repositioned every frame
 * inside that script's newRect. The static helpers find the child instance with a given m_name and
 * set its text or count. createText builds the GUIText lazily and once, so SetText and SetCount
 * also work before Start. An optional strike-through texture grows across the text over time.
 */
using UnityEngine;

public class UITextOnTextureScript : MonoBehaviour
{
	public string m_name = string.Empty;
	public string defaultText = string.Empty;
	public bool alignToRight;

	public float lifeTime;
	
	/// <summary>
	/// Used for y always and for x only when alignToRight.
	/// </summary>
	public float xFractionFromEdge = 0.05f;  // a fraction denoting that we want to be xFractionFromEdge away from our edge
	public float yFractionFromEdge = 0.05f;

	public Texture m_strikeThroughTexture;
	public float m_strikeThroughTextureResizeDelayTime = 2;
	public float m_strikeThroughTextureResizeTime;
	private float m_strikeThroughTextWidth;
	private GUITexture m_strikeThroughGUITexture;

	private float timeAlive;

	public int referenceFontHeight = 48;

	public TextAlignment fontAllignment;
	public TextAnchor fontAnchor;

	public GUIText m_guiText;

	void OnGUI()
	{
	}

	/// <summary>
	/// Sets the first matching child; returns null if go is null or no name matches.
	/// </summary>
	public static UITextOnTextureScript SetCount(GameObject go, string textName, int count)
	{
		if (go != null)
		{
			UITextOnTextureScript[] texts = go.GetComponentsInChildren<UITextOnTextureScript>();
			foreach (UITextOnTextureScript text in texts)
			{
				if (text.m_name == textName)
				{
					text.SetCount(count);
					return text;
				}
			}
		}
		return null;
	}

	public static UITextOnTextureScript SetText(GameObject go, string textName, string text)
	{
		if (go != null)
		{
			UITextOnTextureScript[] texts = go.GetComponentsInChildren<UITextOnTextureScript>();
			foreach (UITextOnTextureScript t in texts)
			{
				if (t.m_name == textName)
				{
					t.SetText(text);
					return t;
				}
			}
		}
		return null;
	}

	// Use this for initialization
	void Start () 
	{
		timeAlive = 0;
		createText();
		
		if (defaultText != string.Empty)
		{
			SetText(defaultText);
		}
	}
	
	/// <summary>
	/// The guard makes creation happen once; a GUIText assigned in the inspector skips both
	/// creation and font setup.
	/// </summary>
	void createText()
	{
		if (m_guiText != null) return;
		
		GameObject go = new GameObject( gameObject.name + ":text" );
		go.transform.parent = gameObject.transform;
		go.transform.localPosition = new Vector4(0,0,go.transform.parent.position.z + 0.1f);
		go.AddComponent("GUIText");
		m_guiText = go.GetComponent<GUIText>();
		TexturePlacementScript tps = GetComponent<TexturePlacementScript>();
		 
		if (tps != null)
		{
			// Ensures newRect is computed before Update reads it.
			tps.UpdateTextureSize();
		}
		
		FontManager fm = (FontManager)FindObjectOfType(typeof(FontManager));
		// Requires a FontManager in the scene.
		FontManager.FontRecord fr = fm.GetFontByName("BasicWhiteUIFont", referenceFontHeight);
		
		m_guiText.font = fr.font;
		m_guiText.material = fr.material;
		
		m_guiText.alignment = fontAllignment;
		m_guiText.anchor = fontAnchor;
	}
	
	public void AddStrikeThrough()
	{
		if (m_strikeThroughTexture != null)
		{
			// Update runs first so pixelOffset is current before the text is measured.
			Update();
			
			m_guiText.gameObject.AddComponent("GUITexture");
			
			m_strikeThroughGUITexture = m_guiText.gameObject.GetComponent<GUITexture>();
			
			GUIStyle tempStyle = new GUIStyle();
			tempStyle.font = m_guiText.font;
				
			Vector2 size = tempStyle.CalcSize(new GUIContent(m_guiText.text));
		
			// The bar starts half the text width left of the offset and is vertically centred on
			// its y.
			float x = m_guiText.pixelOffset.x - (size.x / 2);
			float y = m_guiText.pixelOffset.y;
			m_strikeThroughTextWidth = size.x;
			
			m_strikeThroughGUITexture.texture = m_strikeThroughTexture;
			
			m_strikeThroughGUITexture.pixelInset = new Rect(x, y - (float)m_strikeThroughTexture.height / 2, size.x, m_strikeThroughTexture.height);
		}
	}
	
	public void Update()
	{
		timeAlive += Time.deltaTime;
		
		float x = 0;
		float y = 0;
		
		TexturePlacementScript tps = transform.GetComponent<TexturePlacementScript>();
		Rect parentSize = tps.newRect;
		
		if (alignToRight)
		{
			// Example: with rect x 100, width 200 and fraction 0.05, x is 300 minus 10, giving
			// 290.
			x = (parentSize.x + parentSize.width) - (xFractionFromEdge * parentSize.width);
		}
		else
		{
			//Align to left not yet supported
			x = parentSize.x + (parentSize.width / 2);
		}
		
		//Align to center-left for now
		y = parentSize.y + (parentSize.height / 2) + (-(yFractionFromEdge * parentSize.height ));
		
		createText();
		
		m_guiText.pixelOffset = new Vector2(x, y);
		
		m_guiText.lineSpacing = 1.0f;	

		// render a strike through over the text we have
		if (m_strikeThroughGUITexture != null && m_strikeThroughTextureResizeTime != 0)
		{
			// Stays 0 until the delay passes, then rises linearly to 1. With delay 2, time 1 and
			// timeAlive 2.5, it is 0.5, so the bar covers half the text.
			float amountDone = Mathf.Clamp((timeAlive - m_strikeThroughTextureResizeDelayTime) / m_strikeThroughTextureResizeTime, 0, 1);

			Rect rect = m_strikeThroughGUITexture.pixelInset;
			rect.width = m_strikeThroughTextWidth * amountDone;
			m_strikeThroughGUITexture.pixelInset = rect;
		}

	}

	public void SetCount(int count)
	{
		createText();
	
		string str = string.Empty + count;
		
		m_guiText.text = str;
	}

	public void SetText( string _text )
	{
		createText();
		
		// "##" marks a line break, so "A##B" shows on two lines.
		string str = _text.Replace("##", "\n");

		m_guiText.text = str;
	}
}
