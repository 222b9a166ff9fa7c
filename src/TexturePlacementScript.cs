using UnityEngine;
using System;

/// <summary>
/// Places a GUITexture, GUIText or quad in screen pixels from a position, unit types and separate
/// anchors on the texture and the screen.
/// </summary>
public class TexturePlacementScript : MonoBehaviour
{
	[Serializable]
	public enum Units
	{
		Pixels,
		Texels, //pixels on the texture - depends on the screen resolution
		ScreenWidthFraction, //fraction of the screen width - requires input 0 - 1
		ScreenHeightFraction, //fraction of the screen height - requires input 0 - 1
		TextureWidthFraction, //fraction of the texture width - requires input 0 - 1 - non-deterministic
		TextureHeightFraction, //fraction of the texture height - requires input 0 - 1 - non-deterministic
		ParentTextureWidthFraction, //fraction of the parent width - requires input 0 - 1 - non-deterministic
		ParentTextureHeightFraction //fraction of the parent height - requires input 0 - 1 - non-deterministic
	}

	[Serializable]
	public enum AnchorPoint
	{
		TopLeft,
		Top,
		TopRight,
		CentreLeft,
		Centre,
		CentreRight,
		BottomLeft,
		BottomCentre,
		BottomRight
	}

	[Serializable]
	public enum AspectRatio
	{
		None,
		ForceWidthToTextureAspectRatio,
		ForceHeightToTextureAspectRatio
	}

	public AnchorPoint m_textureAnchor;
	public AnchorPoint m_screenAnchor;

	Units widthUnits = Units.TextureWidthFraction;
	Units heightUnits = Units.TextureHeightFraction;

	public Units xPositionUnits;
	public Units yPositionUnits;

	public Vector2 position = new Vector2(0,0);
	Vector2 size = new Vector2(1.0f, 1.0f);

	public bool relativeToParent = false; //if true: position is placed relative to parents texture, and its size are in this textures space
	public bool m_useGUI2Texture;
	public Texture2D m_guiTexture2;
	public int m_textureDepth = 1;
	public Draw2dQuadScript.RenderQuad m_renderQuad = new Draw2dQuadScript.RenderQuad();
	public float m_angle;

	private bool m_hasUpdated = false;

	// Use this for initialization
	void Start ()
	{
		// Size is always a fraction of the texture, and with the default size of 1,1 the texture
		// is drawn at its full scaled size.
		widthUnits = Units.TextureWidthFraction; 
		heightUnits = Units.TextureHeightFraction;
		// Must run before the quad is registered so the quad already has its rect and texture.
		UpdateTextureSize();
		if (m_useGUI2Texture)
		{
			Draw2dQuadScript 
			script = FindObjectOfType( typeof( Draw2dQuadScript ) ) as Draw2dQuadScript;
			if (script != null)
			{
				script.AddQuad(m_renderQuad);
			}
		}
	}

	public void OnDestroy()
	{
		if (m_useGUI2Texture)
		{
			Draw2dQuadScript 
			script = FindObjectOfType( typeof( Draw2dQuadScript ) ) as Draw2dQuadScript;
			if (script != null)
			{
				script.RemoveQuad(m_renderQuad);
			}
		}
	}

	public Vector2 GetSize()
	{
		return size;
	}

	public void Update()
	{
		m_renderQuad.angle = m_angle;
	}

	/// <summary>
	/// Clears the once-only guard so the next calculation is not skipped.
	/// </summary>
	public void ForceRecalculateTexture()
	{
		m_hasUpdated = false;
		UpdateTextureSize();
	}

	public Rect newRect;
	
	public void UpdateTextureSize()
	{
		// The rect is computed only once; later calls do nothing until ForceRecalculateTexture.
		if ( m_hasUpdated )
		{
			return;
		}
		m_hasUpdated = true;

		newRect = new Rect(position.x, position.y, size.x, size.y);
		newRect.x = convertUnitToPixels(newRect.x, xPositionUnits, false);  //what are my co-ordinates from my left corner
		newRect.y = convertUnitToPixels(newRect.y, yPositionUnits, false); 
		newRect.width = convertUnitToPixels(newRect.width, widthUnits, true);
		newRect.height = convertUnitToPixels(newRect.height, heightUnits, true);
		//get sorted with our anchor point on the texure
		switch (m_textureAnchor)
		{
			case AnchorPoint.Centre:
			case AnchorPoint.CentreLeft:
			case AnchorPoint.CentreRight:
				newRect.y -= newRect.height / 2.0f;
				break;

			case AnchorPoint.Top:
			case AnchorPoint.TopLeft:
			case AnchorPoint.TopRight:
				//do nothing, just make sure our texture spans the origin, and not the lower right
				break;

			case AnchorPoint.BottomLeft:
			case AnchorPoint.BottomCentre:
			case AnchorPoint.BottomRight:
				newRect.y -= newRect.height * 1.0f;
				break;
			default:
				break;
		}

		switch (m_textureAnchor)
		{
			case AnchorPoint.Centre:
			case AnchorPoint.Top:
			case AnchorPoint.BottomCentre:
				newRect.x -= newRect.width / 2;
				break;

			case AnchorPoint.TopRight:
			case AnchorPoint.CentreRight:
			case AnchorPoint.BottomRight:
				newRect.x -= newRect.width;
				break;

			case AnchorPoint.TopLeft:
			case AnchorPoint.CentreLeft:
			case AnchorPoint.BottomLeft:
				break;
			default:
				break;
		}

		// now put us on the screen

		switch (m_screenAnchor)
		{
			case AnchorPoint.Centre:
			case AnchorPoint.CentreLeft:
			case AnchorPoint.CentreRight:
				if ( yPositionUnits == Units.ParentTextureHeightFraction )
				{
					newRect.y += convertUnitToPixels(0.5f, Units.ParentTextureHeightFraction, true);
				}
				else
				{
					newRect.y += Screen.height / 2.0f;
				}
				break;
			
			case AnchorPoint.Top:
			case AnchorPoint.TopLeft:
			case AnchorPoint.TopRight:
				//do nothing
				break;

			case AnchorPoint.BottomLeft:
			case AnchorPoint.BottomCentre:
			case AnchorPoint.BottomRight:
				if ( yPositionUnits == Units.ParentTextureHeightFraction )
				{
					newRect.y += convertUnitToPixels(1.0f, Units.ParentTextureHeightFraction, true);
				}
				else
				{
					newRect.y += Screen.height;
				}
	
				break;
			
			default:
				break;
		}

		switch (m_screenAnchor)
		{
			case AnchorPoint.Centre:
			case AnchorPoint.Top:
			case AnchorPoint.BottomCentre:
				if ( xPositionUnits == Units.ParentTextureWidthFraction )
				{
					newRect.x += convertUnitToPixels(0.5f, Units.ParentTextureWidthFraction, true);
				}
				else
				{
					newRect.x += Screen.width / 2.0f;
				}
				break;
			
			case AnchorPoint.TopLeft:
			case AnchorPoint.CentreLeft:
			case AnchorPoint.BottomLeft:
				//DoNothin;
				break;

			case AnchorPoint.BottomRight:
			case AnchorPoint.TopRight:
			case AnchorPoint.CentreRight:
				if ( xPositionUnits == Units.ParentTextureWidthFraction )
				{
					newRect.x += convertUnitToPixels(1.0f, Units.ParentTextureWidthFraction, true);
				}
				else
				{
					newRect.x += Screen.width;
				}
				break;
			default:
				break;
		}

		if (relativeToParent)
		{
			if (transform.parent != null)
			{
				// A parent inset x of zero is taken to mean the parent has not been placed yet, so
				// it is placed first.
				if ( transform.parent.guiTexture.pixelInset.x == 0 )
				{
					TexturePlacementScript 
					script = transform.parent.GetComponent<TexturePlacementScript>();
					
					if ( script != null )
					{
						script.UpdateTextureSize();
					}
				}	
				
				// use larent cordinates
				newRect.x += transform.parent.guiTexture.pixelInset.x;
				// Flips y into the parent's bottom-up space, measured down from the parent's top
				// edge.
				newRect.y = transform.parent.guiTexture.pixelInset.y + transform.parent.guiTexture.pixelInset.height - newRect.y;
				newRect.y -= newRect.height;
			} 
		} 
		else
		{
			// Converts the top-down rect into the bottom-up screen space that GUITexture uses.
			newRect.y = Screen.height - newRect.y - newRect.height;
		}

		if (m_useGUI2Texture)
		{
			// The quad path flips y back, so quads use top-down coordinates.
			newRect.y = Screen.height - newRect.y - newRect.height;
		}
		

		if (guiTexture != null)
		{
			guiTexture.pixelInset = newRect;
		}
		
		if (guiText != null)
		{
			guiText.pixelOffset = new Vector2(newRect.x, newRect.y);
		}
		if (m_useGUI2Texture)
		{
			m_renderQuad.screenPixelRect = newRect;
			m_renderQuad.texture = m_guiTexture2;
			m_renderQuad.depth = m_textureDepth;
			m_renderQuad.angle = m_angle;
			m_renderQuad.gameObject = gameObject;
		}
	}

	//returns the scale factor required to take pixel sizes for the iphone 640x960 to the current screen size
	float GetScreenSizeScaleFactor()
	{
		float scale = 1.0f;
		
		if ( Screen.width < 640 )
		{
			scale = Screen.width / 640.0f;
		}
		
		if ( Screen.width > 640 )
		{
			scale = Screen.width / 640.0f;
		}
		return scale;	
	}
	
	/// <summary>
	/// With the quad path sizes come from the quad texture; otherwise this texture or its parent
	/// must have a GUITexture, or this throws.
	/// </summary>
	float convertUnitToPixels( float offset, Units unit, bool scaleDownDims )
	{
		float ret = offset;
		
		float sizeScale = GetScreenSizeScaleFactor();
		
		int width = 0;
		int height = 0;
		
		if (m_useGUI2Texture)
		{
			width = m_guiTexture2.width;
			height = m_guiTexture2.height;
		}
		else
		{
			if( unit == Units.ParentTextureWidthFraction )
			{
				width = transform.parent.guiTexture.texture.width; 
			}
			else
			{
				width = guiTexture.texture.width;
			}
			
			if( unit == Units.ParentTextureHeightFraction )
			{
				height = transform.parent.guiTexture.texture.height; 
			}
			else
			{
				height = guiTexture.texture.height;
			}
		}
		
		switch( unit )
		{
		// take: Screen width or height ie the ammount of pixels the users screen supports
		// return: the number of pixels we need to get the requested fraction of their screen
		case Units.ScreenWidthFraction:
			ret = offset * Screen.width;
			break;
		case Units.ScreenHeightFraction:
			ret = offset * Screen.height;
			break;
			
			// take: texture width or height - not orignal pixels ie the ammount of pixels the users screen supports
			// return: the number of pixels we need to get the requested fraction of their screen
		case Units.ParentTextureWidthFraction:
		case Units.TextureWidthFraction:
			ret = offset * width;
			ret *= sizeScale;
			break;
		case Units.ParentTextureHeightFraction:
		case Units.TextureHeightFraction:
			ret = offset * height;
			ret *= sizeScale;
			break;
		// Pixels and Texels are only multiplied by the screen scale factor.
		default:
			// A 320x480 iphone image should show up as 640x960 on a iphone4
			ret *= sizeScale;
			break;
		}
		
		return ret;
	}
	
	/// <summary>
	/// Screen fractions come back unchanged; texture fractions become texture pixels with no screen
	/// scaling.
	/// </summary>
	float convertUnitToScreenFraction( float offset, Units unit )
	{
		float ret = offset;
		
		switch( unit )
		{
		// take:  a value 0 to 1 that represents the texturesize we want.
		// return: the number of pixels we need to get the requested fraction of their screen
		case Units.ScreenWidthFraction:
			break;
		case Units.ScreenHeightFraction:
			break;
			
			// take:  a value 0 to 1 that represents the texturesize we want.
			// return: And the same value multiplied by the size ie turn to an absolte number ie pixel or texel information
		case Units.TextureWidthFraction:
			ret = offset * guiTexture.texture.width;
			break;
		case Units.TextureHeightFraction:
			ret = offset * guiTexture.texture.height;
			break;
		}
		
		return ret;
	}

	public void SetTexture( Texture texture )
	{
		gameObject.guiTexture.texture = texture;
	}
}
