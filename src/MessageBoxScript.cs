/*
 * Modal message box: Start deactivates every ObjectButtonScript in the scene, then reactivates
 * only its own accept and cancel buttons and routes both to OnPress, which passes the pressed
 * button's name to the press callback. Open and Close bring the box's BackgroundObjectScript on
 * and off, and Close also destroys the "bgmask" child. When the box is destroyed, every scene
 * button is activated again.
 */
using UnityEngine;

public class MessageBoxScript : MonoBehaviour 
{
	private StringCallbackFn m_pressCallback;

	// Use this for initialization
	void Start () 
	{
		// This must run before the box's own buttons are reactivated, or they would be switched
		// off as well.
		EnableButtons(false);
		
		Transform acceptButtonTransform = transform.FindChild("AcceptButton");
		if( acceptButtonTransform != null )
		{
			ObjectButtonScript acceptButton = acceptButtonTransform.GetComponent<ObjectButtonScript>();
			if( acceptButton != null )
			{
				// Assignment replaces any handler already on the button.
				acceptButton.onPressedDelegate = OnPress;
				acceptButton.setActive(true);
			}
		}
		Transform cancelButtonTransform = transform.FindChild("CancelButton");
		if( cancelButtonTransform != null )
		{
			ObjectButtonScript cancelButton = cancelButtonTransform.GetComponent<ObjectButtonScript>();
			if( cancelButton != null )
			{
				cancelButton.onPressedDelegate = OnPress;
				cancelButton.setActive(true);
			}
		}
	}
	
	public void Open()
	{
		BackgroundObjectScript BackgroundObject = gameObject.GetComponent<BackgroundObjectScript>();
		if( BackgroundObject != null )
		{
			BackgroundObject.BringOn();
		}					
	}

	public void Close()
	{
		Transform maskTransform = transform.FindChild("bgmask");
		if( maskTransform != null )
		{
			Destroy(maskTransform.gameObject);
		}

		BackgroundObjectScript BackgroundObject = gameObject.GetComponent<BackgroundObjectScript>();
		if( BackgroundObject != null )
		{
			BackgroundObject.TakeOff();
		}		
	}

	void OnDestroy()
	{
		// This activates every button in the scene rather than restoring the states they had
		// before the box opened.
		EnableButtons(true);
	}


	// Update is called once per frame
	void Update () 
	{
	}
	
	private void EnableButtons( bool enable )
	{
		// turn on and off all buttons in the scene...
		ObjectButtonScript[] buttons = FindSceneObjectsOfType( typeof( ObjectButtonScript ) ) as ObjectButtonScript[];		
		foreach ( ObjectButtonScript button in buttons )
		{
			button.setActive( enable );
		}
	}

	public void RemoveButton(string buttonName)
	{
		// Only direct children with that exact name are found; a missing button is ignored.
		Transform buttonTransform = transform.FindChild(buttonName);
		if( buttonTransform != null )
		{	
			Destroy(buttonTransform.gameObject);
		}
	}

	public void SetPressCallback(StringCallbackFn callback)
	{
		m_pressCallback = callback;
	}

	public void SetTextFields(string titleText, string bodyText)
	{
		// Changes all of the text
		Transform titleTransform = transform.FindChild("MessageBoxTitle");
		// Both the title and body children must exist; a missing one throws a
		// NullReferenceException.
		titleTransform.GetComponent<UIElementScript>().SetText(titleText);

		Transform bodyTransform = transform.FindChild("MessageBoxBody");
		bodyTransform.GetComponent<UIElementScript>().SetText(bodyText);

	}

	private bool OnPress(ObjectButtonScript btn)
	{

		if (m_pressCallback != null)
		{
			// The callback's second argument is always null here.
			m_pressCallback(btn.m_buttonName, null);
		}

		return true;

	}
}
