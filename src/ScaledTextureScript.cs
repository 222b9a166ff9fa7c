using UnityEngine;

/// <summary>
/// Fits the GUI texture inside the screen minus the border fractions, keeping the texture's own
/// width-to-height ratio when aspectRatio is positive.
/// </summary>
public class ScaledTextureScript : MonoBehaviour
{
	public float aspectRatio;

	public float leftBorder = 0.2f;

	public float rightBorder = 0.2f;

	public float topBorder = 0.2f;

	public float bottomBorder = 0.2f;

	private void Start()
	{
		float num = (float)base.guiTexture.texture.width / (float)base.guiTexture.texture.height;
		float num2 = (1f - this.rightBorder - this.leftBorder) * (float)Screen.width;
		float num3 = (1f - this.topBorder - this.bottomBorder) * (float)Screen.height;
		float num4 = 0f;
		float num5 = 0f;
		if (this.aspectRatio > 0f)
		{
			// Example: a 600x400 area and a 2:1 texture gives a height of 300, which fits, so the
			// rect is 600x300.
			float num6 = num2 / num;
			if (num6 > num3)
			{
				num2 = num3 * num;
			}
			else
			{
				num3 = num6;
			}
			// Negative offsets centre the rect on the object's position.
			num4 = -num2 / 2f;
			num5 = -num3 / 2f;
		}
		else
		{
			num4 = 0f;
			num5 = 0f;
		}
		Rect pixelInset = new Rect(num4, num5, num2, num3);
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
