using UnityEngine;

public class RadioButton : MonoBehaviour
{
	public Texture inactiveTexture;

	public Texture activeTexture;

	/// <summary>
	/// Searches only this object's children for a button with the given name, returning null if
	/// none matches.
	/// </summary>
	private ObjectButtonScript getButton(string str)
	{
		ObjectButtonScript[] componentsInChildren = base.GetComponentsInChildren<ObjectButtonScript>();
		ObjectButtonScript[] array = componentsInChildren;
		for (int i = 0; i < array.Length; i++)
		{
			ObjectButtonScript objectButtonScript = array[i];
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
