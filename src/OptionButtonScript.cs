/*
 * Base class for buttons whose press handling lives in a subclass. Start assigns the virtual
 * OnPressed to the sibling ObjectButtonScript's delegate, replacing any handler already there, and
 * then calls Init. The default OnPressed returns false, which rejects the press, so no effect or
 * cooldown follows.
 */
using System;
using UnityEngine;

public class OptionButtonScript : MonoBehaviour
{
	[Serializable]
	public class Option
	{
		public string displayedName;
	}

	public GameObject m_textObject;

	public OptionButtonScript.Option[] optionList;

	private GUIText m_textComponent;

	protected virtual void Start()
	{
		ObjectButtonScript button = base.GetComponent<ObjectButtonScript>();
		if (button != null)
		{
			button.onPressedDelegate = new ObjectButtonScript.OnPressedDelegate(this.OnPressed);
			this.Init(button);
		}
	}

	private void Update()
	{
	}

	public void SetText(string text)
	{
		if (this.m_textObject != null)
		{
			// The text component is looked up again on every call.
			this.m_textComponent = this.m_textObject.guiText;
			this.m_textComponent.text = text;
		}
	}

	public virtual void Init(ObjectButtonScript button)
	{
	}

	public virtual bool OnPressed(ObjectButtonScript button)
	{
		return false;
	}
}
