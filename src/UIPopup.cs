/*
 * Wraps a background object, instantiated from the background object library by name, in an on/off
 * wanted state. BringOn creates and shows it; TakeOff hides it and drops the reference. It is a
 * plain class, so Unity never calls Start or Update on it. The owner must call Update to run the
 * timed auto-off and to recreate the object while it is wanted on.
 */
using UnityEngine;

public class UIPopup
{
	public string backgroundObjectName;

	private enum State
	{
		Off,
		On
	}
	
	private BackgroundObjectScript mBackgroundObject;
	private State mWantedState = State.Off;
	/// <summary>
	/// A positive value counts down by Time.deltaTime in Update and turns the popup off at zero or
	/// below. For example, 2.0 at 60 fps lasts about 120 frames.
	/// </summary>
	private float mTimeToStayOn = 0.0f;			// 0 = stay on forever
	
	public UIPopup( string popupName )
	{
		backgroundObjectName = popupName;
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	public void BringOn( float timeToStayOn = 0.0f )
	{
		BringOn( timeToStayOn, null );
	}
	
	/// <summary>
	/// Creates the object only if none exists, so a repeat call just resets the timer; inParams are
	/// applied only on creation.
	/// </summary>
	public void BringOn( float timeToStayOn, BackgroundObjectScript.AnimationParams inParams)
	{
		mTimeToStayOn = timeToStayOn;
		
		if( mBackgroundObject == null )
		{
			BackgroundObjectLibraryScript s = BackgroundObjectLibraryScript.GetInstance();
			
			if( s != null )
			{
				GameObject go = (GameObject)Object.Instantiate( s.GetObject(backgroundObjectName).backgroundObject );
				mBackgroundObject = go.GetComponent<BackgroundObjectScript>();
				
				if( inParams != null )
				{
					mBackgroundObject.SetAnimationParams( inParams, null );
				}
			
				mBackgroundObject.BringOn();
			} 
		}
	
		mWantedState = State.On;
	}
	
	public void TakeOff()
	{
		mWantedState = State.Off;
	
		if( mBackgroundObject != null )
		{
			mBackgroundObject.TakeOff();
			// Clearing the reference lets a later BringOn or Update create a fresh instance.
			mBackgroundObject = null;
		}
	}
	
	// Update is called once per frame
	public void Update () 
	{
		if( mTimeToStayOn > 0.0f && mWantedState == State.On )
		{
			mTimeToStayOn -= Time.deltaTime;
	
			if( mTimeToStayOn <= 0.0f )
			{
				TakeOff();
			}
		}
	
		if( mWantedState == State.Off )
		{
			if( mBackgroundObject != null )
			{
				mBackgroundObject.TakeOff();
				mBackgroundObject = null;
			}
		}
		else
		{
			if( mBackgroundObject == null )
			{
				// This path applies no animation params, and it finds the library by search rather
				// than GetInstance.
				BackgroundObjectLibraryScript s = Object.FindObjectOfType( typeof( BackgroundObjectLibraryScript ) ) as BackgroundObjectLibraryScript;
		
				if( s != null )
				{
					GameObject go = (GameObject)Object.Instantiate( s.GetObject(backgroundObjectName).backgroundObject );
					mBackgroundObject = go.GetComponent<BackgroundObjectScript>();
					mBackgroundObject.BringOn();
				} 
			}
		}
	}
	
	/// <summary>
	/// Null before the first BringOn and after TakeOff.
	/// </summary>
	public GameObject getGameObject()
	{
		if( mBackgroundObject == null )
			return null;
		
		return mBackgroundObject.gameObject;
	}
}
