/*
 * Holds active and inactive textures and can find a child ObjectButtonScript by m_buttonName,
 * returning the first match or null; Start and Update do nothing.
 */
using UnityEngine;

public class RadioButton : MonoBehaviour
{
	public Texture inactiveTexture;

	public Texture activeTexture;

	private ObjectButtonScript getButton(string str)
	{
		ObjectButtonScript[] buttons = base.GetComponentsInChildren<ObjectButtonScript>();
		for (int i = 0; i < buttons.Length; i++)
		{
			ObjectButtonScript objectButtonScript = buttons[i];
			if (objectButtonScript.m_buttonName == str)
			{
				return objectButtonScript;
			}
		}
		return null;
	}

	private void Start()
	{
	}

	public void Update()
	{
	}
}
