/*
 * Game-over screen that lets the player continue for m_numCoinsToContinue coins. Start finds the
 * continue button, hooks the press handler and sets the button's look once. A press deducts the
 * cost only if the balance stays non-negative; when the player can't afford it, the button is
 * renamed "Shop" and given the other texture.
 */
using UnityEngine;

public class GameOverScreenScript : MonoBehaviour 
{
	public int m_numCoinsToContinue = 50;
	private ObjectButtonScript mContinueButton;

	ObjectButtonScript getButton( string str )
	{
		// Searches only this object's children and returns the first button with that name.
		ObjectButtonScript[] buttons = GetComponentsInChildren< ObjectButtonScript >();
		foreach( ObjectButtonScript button in buttons )
		{		
			if( button.m_buttonName == str )
			{
				return button;
			}
		}		
		return null;
	}
	void Start () 
	{
		mContinueButton = getButton( "GameOverContinueButton" );
		mContinueButton.onPressedDelegate += OnPressedButton;

		updateContinueButtonState();
	}

	private int getCurrentCost()
	{
		return m_numCoinsToContinue;
	}

	private int getCoinTotalAfterContinueCost()
	{
		if ( GameDataScript.GetInstance().HasUnlimitedCoins() )
		{
			// With unlimited coins this always reports affordable, and updateCoinTotal then stores
			// 99999 as the coin count.
			return 99999;
		}

		int coinTotal = GameDataScript.GetInstance().GetNumCoins ();
		// For example, 120 coins and a cost of 50 give 70; a negative result means the player
		// cannot afford to continue.
		return coinTotal - getCurrentCost();
		
	}	
	private void updateCoinTotal()
	{
		GameDataScript.GetInstance().SetNumCoins( getCoinTotalAfterContinueCost() );
		// The level controller rereads the saved total so its display matches the new coin count.
		LevelControllerScript.GetInstance().ReadCoinTotalFromSaveFile();
	}
	
	
	public bool OnPressedButton(ObjectButtonScript button)
	{
		bool bCanAfford = getCoinTotalAfterContinueCost() >= 0;			
		if ( bCanAfford )
		{
			updateCoinTotal();
		}

		return true;
	}
	
	private void updateContinueButtonState()
	{
		if ( mContinueButton != null )
		{		
			bool bCanAfford = getCoinTotalAfterContinueCost() >= 0;			
			// Affordability is checked only once in Start, so the name and texture are not
			// refreshed after coins change.
			mContinueButton.m_buttonName = bCanAfford ? "GameOverContinueButton" : "Shop";
			mContinueButton.SetTexture( bCanAfford );
		}

	}	
}
