/*
 * Runs the coin shop screen. On Start it shows the coin HUD popup and finds each buy button among
 * the child buttons by the names in m_buttonNames. It labels each button with the purchasing
 * manager's price for the same index and routes every press to OnButtonPress. A buy press starts a
 * purchase for that index and blocks further input until OnPurchaseComplete. A successful purchase
 * adds the coins, shows coin particles and leaves the shop. m_buttonNames, m_coinAmountPerButton
 * and the product indices must line up.
 */
using UnityEngine;

public class ShopScreenScript : MonoBehaviour 
{
	/// <summary>
	/// Coins granted per product, indexed like m_buttonNames and the purchasing manager's product
	/// indices.
	/// </summary>
	public int[] m_coinAmountPerButton;
	public string[] m_buttonNames;
	public GameObject m_coinUISpawnerPrefab;
	public Texture m_backButtonTexture;

	private ObjectButtonScript m_returnButton;
	private ObjectButtonScript[] m_buyButtons;
	private UIElementScript coinAmountText;
	private UIPopup m_coinPopupUI;

	private PurchasingManager m_purchasingManager;
	private NotificationManager m_notificationManager;
	/// <summary>
	/// Set after a successful TryPurchaseProduct and cleared in OnPurchaseComplete; while set,
	/// OnButtonPress ignores every press, ShopDoneButton included.
	/// </summary>
	private bool m_waitingForPurchase;
	
	/// <summary>
	/// Returns the first child button whose m_buttonName matches, or null if there is none.
	/// </summary>
	private ObjectButtonScript getButton(string str)
	{
		ObjectButtonScript[] buttons = GetComponentsInChildren<ObjectButtonScript>();
		foreach (ObjectButtonScript btn in buttons)
		{
			if (btn.m_buttonName == str)
			{
				return btn;
			}
		}
		return null;
	}

	// Use this for initialization
	void Start () 
	{
		m_coinPopupUI = LevelControllerScript.GetInstance().ShowCoinHudPopup();

		// The return button gets m_backButtonTexture only when the shop was not entered from the
		// Frontend state.
		if (LevelControllerScript.GetInstance().GetPreviousState() != LevelControllerScript.State.Frontend)
		{
			SetBackTextureOnReturnButton();
		}
	
		// getGameObject returns null until the popup has a background object, so this relies on
		// ShowCoinHudPopup having brought it on.
		coinAmountText = m_coinPopupUI.getGameObject().GetComponent<UIElementScript>();
		m_purchasingManager = FindObjectOfType(typeof(PurchasingManager)) as PurchasingManager;
		m_notificationManager = FindObjectOfType(typeof(NotificationManager)) as NotificationManager;
		m_waitingForPurchase = false;
		updateCoinTotalUI();

		// Sized to the larger count; only the first m_buttonNames.Length slots are filled. For
		// example, 3 names and 5 products give 5 slots, and slots 3 and 4 stay null.
		m_buyButtons = new ObjectButtonScript[ Mathf.Max(m_buttonNames.Length, m_purchasingManager.GetNumProducts()) ];
		for(int i=0; i<m_buttonNames.Length; ++i)
		{
			m_buyButtons[i] = getButton(m_buttonNames[i]);

			//Disable buy unlimibtted if the player is unlimited
			if(GameDataScript.GetInstance().HasUnlimitedCoins())
			{
				// DisableButton returns early on null, so a name with no matching child does
				// nothing here.
				DisableButton(true, m_buyButtons[i]);
			}

			// A button whose index has no product is destroyed and nulled, so it gets no price and
			// no handler.
			if (m_buyButtons[i] != null && i >= m_purchasingManager.GetNumProducts())
			{
				// this must never exist - there will be no purchase data to support it!
				// should be disabled in Unity, if someone did forget - remove it from the game!
				Destroy(m_buyButtons[i].gameObject);
				m_buyButtons[i] = null;
			}
			
			if (m_buyButtons[i] != null)
			{
				Transform priceText = m_buyButtons[i].transform.FindChild("PriceText");
				priceText.GetComponent<UIElementScript>().SetText( m_purchasingManager.GetPriceTextForProduct(i) );
			}
		}

		m_returnButton = getButton("ShopDoneButton");
		
		// Null slots, whether unmatched, destroyed or padding, get no handler.
		foreach(ObjectButtonScript script in m_buyButtons)
		{
			if (script != null)
			{
				script.onPressedDelegate += this.OnButtonPress;
			}
		}
		
		m_returnButton.onPressedDelegate += this.OnButtonPress;
	}

	void OnDestroy()
	{
		m_coinPopupUI.TakeOff();
	}

	void updateCoinTotalUI()
	{
		coinAmountText.SetText(GameDataScript.GetInstance().GetNumCoinsString());
	}
	
	/// <summary>
	/// Reached from OnPurchaseComplete with the purchased index, which must be valid in both
	/// m_coinAmountPerButton and m_buttonNames.
	/// </summary>
	void IncrementCoinTotal(int index)
	{
		AnalyticsManager.GetInstance().LogEventWithData("ShopPurchase", "Index", index);
		
		if (m_coinUISpawnerPrefab != null)
		{
			GameObject go = Instantiate(m_coinUISpawnerPrefab) as GameObject;
			ParticleCounterScript spawnerScript = go.GetComponent<ParticleCounterScript>();
			
			spawnerScript.m_startPosition = new Vector2(0.5f, 0.5f);
			// One particle per coin granted: a 100-coin product spawns 100 particles.
			spawnerScript.m_numParticles = m_coinAmountPerButton[index];
			spawnerScript.m_onParticleSpawnedDelegate = null;
			spawnerScript.m_randomDelay = 0.5f;
		}

		string buttonName = m_buttonNames[index];

		// The unlimited product sets the flag and disables every buy button, then still adds its
		// coin amount below.
		if(buttonName == "BuyUnlimited")
		{
			GameDataScript.GetInstance().SetPurchasedUnlimitedCoins(true);
			foreach(ObjectButtonScript script in m_buyButtons)
			{
				DisableButton(true, script);
			}
		}	

		GameDataScript.GetInstance().SetNumCoins( GameDataScript.GetInstance().GetNumCoins() + m_coinAmountPerButton[index] );
		updateCoinTotalUI();
	}

	/// <summary>
	/// With disable true, this enables the "Disabled" overlay's UIElementScript and deactivates the
	/// button; false reverses both.
	/// </summary>
	void DisableButton(bool disable, ObjectButtonScript btn)
	{
		if (btn == null)
		{
			return;
		}

		Transform disabled = btn.transform.FindChild ("Disabled");
		
		if (disabled != null)
		{
			UIElementScript uies = disabled.GetComponent<UIElementScript>();
			if (uies != null)
			{
				uies.enabled = disable;
			}
		}
		
		btn.setActive(!disable);
	}

	void LeaveShop()
	{
		LevelControllerScript.GetInstance().ReturnToPreviousState();
	}
	
	/// <summary>
	/// Returns false only while a purchase is pending, and true otherwise, even when no name
	/// matches.
	/// </summary>
	public bool OnButtonPress(ObjectButtonScript buttonScript)
	{
		if (m_waitingForPurchase)
		{
			// Ignore it
			return false;
		}
		
		if (buttonScript.m_buttonName == "ShopDoneButton")
		{
			LeaveShop();
		}
		else
		{
			for(int i=0; i<m_buttonNames.Length; ++i)
			{
				if (buttonScript.m_buttonName == m_buttonNames[i])
				{
					// The product index is the button's position in m_buttonNames; it comes back
					// to OnPurchaseComplete as productIndex.
					bool success = m_purchasingManager.TryPurchaseProduct(i, new PurchasingManager.PurchaseCompleteCallback(OnPurchaseComplete));
					if (success)
					{
						m_notificationManager.ShowWaitingProgress(true);
						m_waitingForPurchase = true;
					}
				}
			}
		}
		
		return true;
	}
	
	void OnPurchaseComplete(bool success, int productIndex)
	{
		m_notificationManager.ShowWaitingProgress(false);
		m_waitingForPurchase = false;
		
		// A productIndex of -1 grants nothing, and on failure the shop stays open.
		if (success && productIndex != -1)
		{
			IncrementCoinTotal(productIndex);
			LeaveShop();
		}
	}

	public void SetBackTextureOnReturnButton()
	{
		// Finds the button itself because Start calls this before it assigns m_returnButton.
		m_returnButton = getButton("ShopDoneButton");
		
		if (m_returnButton != null)
		{
			UIElementScript uies = m_returnButton.gameObject.GetComponent<UIElementScript>();
			
			uies.SetTexture(m_backButtonTexture);
		}
	}
}
