/*
 * At Start, sizes the GUITexture's pixel inset to the screen area left after the fractional
 * borders. Any positive aspectRatio, whose value is not otherwise used, fits the inset to the
 * texture's own aspect and centres it on the origin; otherwise the inset fills the area with its
 * corner at 0,0.
 */
using UnityEngine;

public class ScaledTextureScript : MonoBehaviour
{
	public float aspectRatio;

	public float leftBorder = 0.2f;

	public float rightBorder = 0.2f;

	public float topBorder = 0.2f;

	public float bottomBorder = 0.2f;

	private void Start()
	{
		float textureAspect = (float)base.guiTexture.texture.width / base.guiTexture.texture.height;
		float width = (1f - this.rightBorder - this.leftBorder) * Screen.width;
		float height = (1f - this.topBorder - this.bottomBorder) * Screen.height;
		float x = 0f;
		float y = 0f;
		if (this.aspectRatio > 0f)
		{
			// For example, a 1000x600 area with a 2:1 texture gives a height of 500 at full width,
			// which fits, so the inset becomes (-500, -250, 1000, 500).
			float heightAtFullWidth = width / textureAspect;
			if (heightAtFullWidth > height)
			{
				width = height * textureAspect;
			}
			else
			{
				height = heightAtFullWidth;
			}
			x = -width / 2f;
			y = -height / 2f;
		}
		else
		{
			x = 0f;
			y = 0f;
		}
		Rect pixelInset = new Rect(x, y, width, height);
		base.guiTexture.pixelInset = pixelInset;
	}

	private void Update()
	{
	}

	public void SetTexture(Texture texture)
	{
		base.gameObject.guiTexture.texture = texture;
	}
}
