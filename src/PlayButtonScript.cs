using UnityEngine;

/// <summary>
/// An older menu button, hit-tested through the UIElementScript on its object. A press calls
/// onPressedDelegate; when there is none, or it returns false, levelToPlay is loaded.
/// </summary>
public class PlayButtonScript : MonoBehaviour
{
	public delegate bool OnPressedDelegate(PlayButtonScript button);
	
	public OnPressedDelegate onPressedDelegate;
	public int levelToPlay;
	
	void Update()
	{
		UIElementScript uiElement = GetComponent<UIElementScript>();
		
		if (Input.GetMouseButtonDown(0) && uiElement != null && uiElement.IsPositionWithinTexture(Input.mousePosition))
		{
			if (onPressedDelegate == null || !onPressedDelegate(this))
			{
				Application.LoadLevel(levelToPlay);
			}
		}
	}
}
