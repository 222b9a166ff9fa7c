/*
 * Draws a texture, a text label and an optional animated double strikethrough at a position given
 * as a fraction of the screen. That position is the sum of the transform chain's local positions.
 * Update recomputes the position, and only when it has moved does it redo the pixel centre,
 * rectangles and strikethrough bars. The element registers with the draw controller in Start, and
 * the controller calls Render during OnGUI in depth order.
 */
using UnityEngine;

public class UIElementScript : MonoBehaviour 
{
	// Use this for initialization
	void Awake () 
	{
		m_active = true;
		m_scale = 1.0f;
		
		m_wantStrikethrough = false;
		m_wantedStrikethroughWidth = 0;
		
		m_strikethroughWidth1 = 0;
		m_strikethroughWidth2 = 0;
		
		m_animatedStrikethrough1 = false;
		
		// Sort depth is DrawOrder times 1000 plus the sub-depth. For example, Normal (1) with
		// sub-depth 5 sorts at 1005, below PreWipeBack at 3000, and WorldSpace gives -1000.
		// m_drawOrder is read only here.
		m_layerMainDepth = (int) m_drawOrder * 1000;
		SetLayerSubDepth(0);
		// The style takes wrap, colour and alignment from the inspector fields once. Later changes
		// to those fields are not picked up.
		m_style = new GUIStyle();
		
		m_style.wordWrap = m_wordWrap;
		m_style.normal.textColor = m_textColour;

		m_style.alignment = m_alignment;
		
		m_myObj = this.gameObject;
	}
	
	void Start () 
	{
		UIDrawControllerScript.GetInstance().RegisterUIElement(this);
		
		// Zeroing the current size makes SetFontSize fetch a font now, unless m_fontSize is itself
		// 0.
		m_currentFontSize = 0;
		SetFontSize(m_fontSize);
		
		// m_myTransform must be set before Update runs, because Update reads it every frame.
		m_myTransform = transform;
		m_myPosition = GetScreenPosition(m_myTransform);
		m_lastPosition = m_myPosition;
		RecalcCentrePixels();
	}
	
	void OnDestroy()
	{
		UIDrawControllerScript mc = UIDrawControllerScript.GetInstance();
		// If the controller is already gone or destroyed, GetInstance yields null and
		// unregistering is skipped.
		if (mc != null) {
			mc.UnregisterUIElement (this);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		m_myPosition = GetScreenPosition(m_myTransform);
		if (m_myPosition != m_lastPosition) 
		{
			RecalcCentrePixels();
			m_lastPosition = m_myPosition;
		}
	}
	
	public void SetFontSize(int fontSize)
	{
		// Calls with an unchanged size skip the font lookup and the strikethrough rebuild.
		if(m_currentFontSize != fontSize)
		{
			m_style.font = UIDrawControllerScript.GetInstance().GetFont(fontSize);
			m_currentFontSize = fontSize;
			
			RecalculateStrikethrough();
		}
	}
	
	public void AddStrikethrough()
	{
		// The bar's full width is the text width in the current font, measured at call time.
		Vector2 size = m_style.CalcSize(new GUIContent(m_text));
		m_wantedStrikethroughWidth = size.x;
		
		// The first bar grows from 0 after m_delayBeforeCrossOut. iTween calls UpdateStrikethrough
		// by name on m_myObj each step, then calls OnStrikethroughComplete.
		iTween.ValueTo( m_myObj, 
			   iTween.Hash ( "from" , 0, "to", m_wantedStrikethroughWidth, 
							 "onupdate", "UpdateStrikethrough", "oncomplete", "OnStrikethroughComplete", 
			   				 "delay", m_delayBeforeCrossOut, "time", m_crossOutAnimationTime, "easetype", "linear" ) );
			
		m_wantStrikethrough = true;
	}
	
	void UpdateStrikethrough(float width)
	{
		if(!m_animatedStrikethrough1)
		{
			m_strikethroughWidth1 = width;
		}
		else
		{
			m_strikethroughWidth2 = width;
		}
	
		RecalculateStrikethrough();
	}
	
	void OnStrikethroughComplete()
	{
		// When the first bar finishes, the flag flips and a second tween, with no delay, grows bar
		// two. When that tween completes the flag is already set, so nothing more starts.
		if(!m_animatedStrikethrough1)
		{
			m_animatedStrikethrough1 = true;
			iTween.ValueTo( m_myObj, 
			   iTween.Hash ( "from" , 0, "to", m_wantedStrikethroughWidth, 
							 "onupdate", "UpdateStrikethrough", "oncomplete", "OnStrikethroughComplete", 
			   				 "time", m_crossOutAnimationTime, "easetype", "linear" ) );
		}
		
	}
	
	void RecalculateStrikethrough()
	{
		if(m_wantStrikethrough)
		{
			// Both bars are centred on m_centrePixels. For example, a centre of (400,300), width
			// 120 and thickness 3 gives a rect at x 340, y 298.5, sized 120 by 3.
			m_strikethroughRect1 =  new Rect(m_centrePixels.x-0.5f*m_strikethroughWidth1, m_centrePixels.y-0.5f*m_strikethroughThickness,
											m_strikethroughWidth1, m_strikethroughThickness);
											
			m_strikethroughRect2 =  new Rect(m_centrePixels.x-0.5f*m_strikethroughWidth2, m_centrePixels.y-0.5f*m_strikethroughThickness,
											m_strikethroughWidth2, m_strikethroughThickness);
		}
	}
	
	
	Vector3 GetScreenPosition(Transform trans)
	{
		Vector3 p = trans.localPosition;
		if (trans.parent != null) {
			if (trans.parent.GetComponent<UIElementScript>() != null) {
				// A child's y offset under another UI element is scaled by the camera aspect.
				// Offsets then add up the parent chain, so with aspect 1.5 a local y of 0.1
				// contributes 0.15.
				p.y *= Camera.main.aspect;
			}
			p += GetScreenPosition (trans.parent);
		}
		return p;
	}
	
	public void SetActive(bool active)
	{
		m_active = active;
	}
	
	public void SetAngle(float angle)
	{
		m_angle = angle;
	}
	
	public float GetAngle()
	{
		return m_angle;
	}
	
	public Vector3 GetCentre()
	{
		return GetScreenPosition (m_myTransform);
	}

	public void SetScale(float newScale)
	{
		m_scale = newScale;
		RecalcRectangle();
	}
	
	public void SetText(string text)
	{
		m_text = text;
		// The text "∞" gets triple the font size, and any other text restores m_fontSize.
		if(m_text == "∞")
		{
			SetFontSize(m_fontSize*3);
		}
		else
		{
			SetFontSize(m_fontSize);
		}
		
		RecalculateStrikethrough();
	}
	
	public void SetTextColour(Color colour)
	{
		m_style.normal.textColor = colour;
	}
	
	
	public void SetTexture(Texture tex)
	{
		m_texture = tex;
	}
	
	
	void RecalcCentrePixels()
	{
		// Fractions become GUI pixels, which run top-down. For example, (0.5,0.25) on an 800 by
		// 600 screen gives (400,150).
		m_centrePixels = new Vector2(m_myPosition.x*Screen.width, m_myPosition.y*Screen.height);		
		RecalcRectangle();
	}
	
	void RecalcRectangle()
	{
		float sw = m_size.x*Screen.width*m_scale;
		float sh = m_size.y*Screen.height*m_scale;
		
		if (m_keepAspectRatio) {
			// With the camera aspect equal to width over height, equal m_size parts give a square.
			// For example, (0.1,0.1) on 1600 by 900 gives sw 160 and sh 90 times 1.78, which is
			// also 160.
			sh *= Camera.main.aspect;
		}
		

		float hw = sw*0.5f;
		float hh = sh*0.5f;
		
		m_rect = new Rect(m_centrePixels.x-hw, m_centrePixels.y-hh, sw, sh);
		
		// The text rect shares the centre, scaled by m_textRectScale. For example, 160 px at 0.85
		// gives 136 px.
		m_textRect = new Rect(m_centrePixels.x-hw*m_textRectScale, m_centrePixels.y-hh*m_textRectScale,
										sw*m_textRectScale, sh*m_textRectScale);
		
		RecalculateStrikethrough();
	}
	
	public bool IsPositionWithinTexture(Vector3 pos)
	{
		// Converts the top-down GUI rect to a bottom-up rect, the convention Input.mousePosition
		// uses, by taking y as Screen.height minus yMax.
		Rect r = new Rect(m_rect.xMin, Screen.height - m_rect.yMax, m_rect.width, m_rect.height);
		
		return MathsScript.IsWithinRect(pos, r);
	}

	[System.Serializable]
	public enum DrawOrder 
	{
		WorldSpace = -1,
		NormalBack = 0,
		Normal = 1,
		NormalFront = 2,

		
		
		PreWipeBack = 3,
		PreWipe = 4,
		PreWipeFront = 5,
		
		Wipe = 6,
		
		PostWipeBack = 7,
		PostWipe = 8,
		PostWipeFront = 9,
	};
	
	public int GetDepth()
	{
		return m_sortDepth;
	}
	
	public void SetLayerSubDepth(int layerDepth)
	{
		m_layerSubDepth = layerDepth;
		// The controller sorts only when an element registers, so changing the sub-depth after
		// Start does not reorder drawing.
		m_sortDepth = m_layerMainDepth +  m_layerSubDepth;
	}



	public bool m_keepAspectRatio = true;
	public DrawOrder m_drawOrder = DrawOrder.Normal;
	public float m_textRectScale = 0.85f;
	public Texture m_texture;
	public int m_fontSize = 24;
	public Color m_textColour = Color.white;
	public TextAnchor m_alignment = TextAnchor.MiddleCenter;
	public bool m_wordWrap = true;
	public Vector2 m_size;
	public float m_angle = 0;
	public string m_text;
	
	public Texture m_strikethroughTexture;
	public float m_strikethroughThickness = 3;
	public float m_crossOutAngle = 5;
	public float m_delayBeforeCrossOut = 1.5f;
	public float m_crossOutAnimationTime = 0.5f;
	
	GameObject m_myObj;
	GUIStyle m_style;
	
	Transform m_myTransform;
	Vector3 m_lastPosition = new Vector3();
	Vector3 m_myPosition = new Vector3();
	
	Vector2 m_centrePixels = new Vector2();
	Rect m_rect = new Rect();
	
	Rect m_textRect = new Rect();
	
	int m_currentFontSize = 0;
	float m_scale;
	
	bool m_wantStrikethrough = false;
	float m_wantedStrikethroughWidth = 0;
	
	float m_strikethroughWidth1 = 0;
	float m_strikethroughWidth2 = 0;
	
	Rect m_strikethroughRect1 = new Rect();
	Rect m_strikethroughRect2 = new Rect();
	bool m_animatedStrikethrough1 = false;
		
	int m_sortDepth = 0;
	int m_layerMainDepth = 0;
	int m_layerSubDepth = 0;
	
	bool m_active;
	
	public void Render()
	{
		// An element is hidden through SetActive, by disabling the component, or by deactivating
		// its GameObject.
		if (!m_active || this.enabled == false ||  !m_myObj.active) {
			return;
		}
		
		// The matrix is saved so that rotations made here are undone at the end and do not carry
		// into the next element's Render.
		Matrix4x4 oldMat = GUI.matrix;
		
		//we need to draw the box
		if(m_texture!=null)
		{
			if(m_angle!=0)
			{
				// This rotation also applies to the label drawn next. Text is rotated only when a
				// texture is set.
				GUIUtility.RotateAroundPivot(m_angle, m_centrePixels);
			}
			
			//this means if we want to rotate something we need to pass the old GUI.matrix
			//in order to not have transoforms from one action affect the others
			GUI.DrawTexture(m_rect, m_texture);
		}
		

		//the text
		if(m_text != string.Empty)
		{	
			GUI.Label(m_textRect, m_text, m_style);
		}
		
		//strikethrough
		if(m_wantStrikethrough && m_strikethroughTexture != null)
		{
			// The first bar sits at m_angle minus m_crossOutAngle, and the extra rotation puts the
			// second at m_angle plus m_crossOutAngle. With angle 0 and 5 this gives -5 and +5
			// degrees. The texture's own rotation is undone first, so m_angle is applied once.
			GUI.matrix = oldMat;
			GUIUtility.RotateAroundPivot(m_angle-m_crossOutAngle, m_centrePixels);
			GUI.DrawTexture(m_strikethroughRect1, m_strikethroughTexture, ScaleMode.StretchToFill);
			
			GUIUtility.RotateAroundPivot(2*m_crossOutAngle, m_centrePixels);
			GUI.DrawTexture(m_strikethroughRect2, m_strikethroughTexture, ScaleMode.StretchToFill);
		}
		
		
		GUI.matrix = oldMat;
	}
}
