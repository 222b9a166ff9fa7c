/*
 * Lets the player pick one of three tiers in each of three upgrade rows (score multiplier, stone
 * type, number of stones), totals their coin cost, and stores the choice in the shared
 * LevelControllerScript.mUpgrades. Start finds the child buttons by m_buttonName, subscribes
 * OnButtonPress to them, then loads the stored upgrades so the screen opens on the current
 * selection. OnButtonPress changes the row indices, redraws highlights and the play button, and
 * either writes the selection back and refreshes the coin display or, for the play buttons,
 * deducts the cost and starts the level. Tutorial mode limits the stone-count row and slides in a
 * separate play popup that Update ticks.
 */
using UnityEngine;

public class UpgradesScreen : MonoBehaviour
{
	public bool m_isTutorial = false;
	/// <summary>
	/// Used only in tutorial mode: brought on after NumStones2 is picked, and ticked in Update only
	/// while m_isTutorial is set.
	/// </summary>
	private UIPopup m_playButton = new UIPopup ("PlayButton");
	
	/// <summary>
	/// Indexed by multiplierActiveIndex, so it needs at least three entries;
	/// setLevelControllerUpgrades reads the chosen one into mUpgrades.
	/// </summary>
	public float[] multiplierValues;
	/// <summary>
	/// Start overwrites these slots; in each row index 0 is the free tier, and indices 1 and 2 cost
	/// the matching *2 and *3 fields below.
	/// </summary>
	public ObjectButtonScript[] multiplierButtons = new ObjectButtonScript[3];
	public ObjectButtonScript[] rockButtons = new ObjectButtonScript[3];
	public ObjectButtonScript[] numRockButtons = new ObjectButtonScript[3];
	
	private ObjectButtonScript mPlayButton;
	private UIElementScript coinTotalText;
	
	private int multiplierActiveIndex = 0;
	private int rockButtonActiveIndex = 0;
	private int numRockButtonActiveIndex = 0;
	
	/// <summary>
	/// getCurrentCost adds one cost per row. For example, Multiplier2 (40) plus Stone3Button (100)
	/// plus NumStones1 (0) costs 140.
	/// </summary>
	public int costOfMultipler2 = 40;
	public int costOfMultipler3 = 100;
	
	public int costOfStoneType2 = 40;
	public int costOfStoneType3 = 100;
	
	public int costOfNumStones2 = 40;
	public int costOfNumStones3 = 100;

	/// <summary>
	/// When a row's flag is false, presses on that row's buttons return false before any state
	/// changes.
	/// </summary>
	public bool m_multiplierRowActive = true;
	public bool m_numStonesRowActive = true;
	public bool m_stoneRowActive = true;
	private bool m_isFirstTick = true;
	
	/// <summary>
	/// Scans every child ObjectButtonScript on each call and returns the first whose m_buttonName
	/// matches, or null.
	/// </summary>
	private ObjectButtonScript getButton (string str)
	{
		ObjectButtonScript[] buttons = GetComponentsInChildren<ObjectButtonScript>();
		foreach (ObjectButtonScript button in buttons)
		{
			if (button.m_buttonName == str) return button;
		}
		return null;
	}
		
	void Start ()
	{
		mPlayButton = getButton ("StartGame");
		
		if (mPlayButton != null) mPlayButton.onPressedDelegate += OnButtonPress;
		
		// Needs a scene object named "Total" with a UIElementScript; without it this line throws.
		coinTotalText = GameObject.Find("Total").GetComponent<UIElementScript>();
		
		multiplierButtons[0] = getButton("Multiplier1");
		multiplierButtons[1] = getButton("Multiplier2");
		multiplierButtons[2] = getButton("Multiplier3");
		
		rockButtons[0] = getButton("Stone1Button");
		rockButtons[1] = getButton("Stone2Button");
		rockButtons[2] = getButton("Stone3Button");
		
		numRockButtons[0] = getButton("NumStones1");
		numRockButtons[1] = getButton("NumStones2");
		numRockButtons[2] = getButton("NumStones3");
		
		// All nine lookups above must find their button, because each one is dereferenced here.
		for (int i = 0; i < 3; i++)
		{
			multiplierButtons[i].onPressedDelegate += OnButtonPress;
			rockButtons[i].onPressedDelegate += OnButtonPress;
			numRockButtons[i].onPressedDelegate += OnButtonPress;
		}
		
		// Reads the stored selection first, so that the textures, play button and coin total below
		// reflect it.
		setUpgradesFromLevelController();
		SetUpgradeCostsOnButtons();
		updateTextures();
		updatePlayButtonState();
		updateCoinTotal();
	}
	
	void SetUpgradeCostsOnButtons()
	{
		// Only tiers 2 and 3 have cost labels. CostPower labels show the stone-type costs and
		// CostStone labels show the stone-count costs, and any missing label is skipped.
		Transform cost2x = transform.FindChild("Background/Buttons/CostMultiplier2");
		Transform cost3x = transform.FindChild("Background/Buttons/CostMultiplier3");
		
		Transform cost2power = transform.FindChild("Background/Buttons/CostPower2");
		Transform cost3power = transform.FindChild("Background/Buttons/CostPower3");
		
		Transform cost2multi = transform.FindChild("Background/Buttons/CostStone2");
		Transform cost3multi = transform.FindChild("Background/Buttons/CostStone3");
		
		if(cost2x != null) cost2x.GetComponent<UIElementScript>().SetText(costOfMultipler2.ToString());
		if(cost3x != null) cost3x.GetComponent<UIElementScript>().SetText(costOfMultipler3.ToString());
		
		if(cost2power != null) cost2power.GetComponent<UIElementScript>().SetText(costOfStoneType2.ToString());
		if(cost3power != null) cost3power.GetComponent<UIElementScript>().SetText(costOfStoneType3.ToString());
		
		if(cost2multi != null) cost2multi.GetComponent<UIElementScript>().SetText(costOfNumStones2.ToString());
		if(cost3multi != null) cost3multi.GetComponent<UIElementScript>().SetText(costOfNumStones3.ToString());
	}
	
	int getCurrentCost()
	{
		int total = 0;
		if(multiplierActiveIndex == 1)
			total += costOfMultipler2;
		else if(multiplierActiveIndex == 2)
			total += costOfMultipler3;
		
		if(rockButtonActiveIndex == 1)
			total += costOfStoneType2;
		else if(rockButtonActiveIndex == 2)
			total += costOfStoneType3;
		
		if(numRockButtonActiveIndex == 1)
			total += costOfNumStones2;
		else if(numRockButtonActiveIndex == 2)
			total += costOfNumStones3;
		
		return total;
	}
	
	/// <summary>
	/// With unlimited coins this returns 99999, so every affordability check passes. Otherwise it
	/// can go negative: 100 coins with a 140-coin selection gives -40.
	/// </summary>
	int getCoinTotalWithUpgradesTakenIntoAccount()
	{
		if (GameDataScript.GetInstance ().HasUnlimitedCoins())
		{
			return 99999;
		}
		else
		{
			int total = GameDataScript.GetInstance().GetNumCoins();
			return total - getCurrentCost();
		}
	}
	
	void updateCoinTotal()
	{	
		// Unlimited mode shows the game data's own coin string instead of the 99999 placeholder.
		if (GameDataScript.GetInstance ().HasUnlimitedCoins())
		{
			coinTotalText.SetText(GameDataScript.GetInstance ().GetNumCoinsString());
		}
		else
		{
			coinTotalText.SetText(getCoinTotalWithUpgradesTakenIntoAccount().ToString());
		}
	}
	
	void updateTextures()
	{	
		for(int i = 0 ; i < 3 ; i++)
		{
			multiplierButtons[i].SetTexture(i == multiplierActiveIndex);
			rockButtons[i].SetTexture(i == rockButtonActiveIndex);
			numRockButtons[i].SetTexture(i == numRockButtonActiveIndex);
		}
	}
	
	void updatePlayButtonState()
	{	
		if (mPlayButton != null)
		{
			// A negative remainder means the selection can't be paid for. Renaming the button
			// matters because OnButtonPress dispatches by name.
			bool canBuyUpgrades = getCoinTotalWithUpgradesTakenIntoAccount() >= 0;
			
			// Switch back and forth between "StartGame" and "Shop"
			mPlayButton.m_buttonName = canBuyUpgrades ? "StartGame" : "Shop";
			mPlayButton.SetTexture(canBuyUpgrades);
		}
	}
	
	public bool OnButtonPress(ObjectButtonScript buttonScript)
	{		
		// "NumStones" must be tested before "Stone", since every NumStones name also contains
		// "Stone" and would otherwise be gated by m_stoneRowActive.
		if(buttonScript.m_buttonName.Contains("Multiplier"))
		{
			if(!m_multiplierRowActive)
			{
				return false;
			}
		}
		else if(buttonScript.m_buttonName.Contains("NumStones"))
		{
			if(!m_numStonesRowActive)
			{
				return false;
			}
		}
		else if(buttonScript.m_buttonName.Contains("Stone"))
		{
			if(!m_stoneRowActive)
			{
				return false;
			}
		}
			
		if(buttonScript.m_buttonName == "Multiplier1")
		{
			multiplierActiveIndex = 0;
		}
		else if(buttonScript.m_buttonName == "Multiplier2")
		{
			multiplierActiveIndex = 1;
		}
		else if(buttonScript.m_buttonName == "Multiplier3")
		{
			multiplierActiveIndex = 2;
		}
		
		if(buttonScript.m_buttonName == "Stone1Button")
		{
			rockButtonActiveIndex = 0;
		}
		else if(buttonScript.m_buttonName == "Stone2Button")
		{
			rockButtonActiveIndex = 1;
		}
		else if(buttonScript.m_buttonName == "Stone3Button")
		{
			rockButtonActiveIndex = 2;
		}
		
		// In the tutorial only the middle stone-count tier can be picked; the other two return
		// false and leave the index unchanged.
		if(buttonScript.m_buttonName == "NumStones1")
		{
			if (m_isTutorial)
			{
				return false;
			}
			
			numRockButtonActiveIndex = 0;
		}
		else if(buttonScript.m_buttonName == "NumStones2")
		{
			numRockButtonActiveIndex = 1;
		}
		else if(buttonScript.m_buttonName == "NumStones3")
		{
			if (m_isTutorial)
			{
				return false;
			}
			
			numRockButtonActiveIndex = 2;
		}
		
		
		
		updateTextures();
		updatePlayButtonState();

		// Picking NumStones2 in the tutorial locks that row, slides the popup play button in from
		// 0.4 units above over half a second, hooks it to this handler and removes the highlight
		// object.
		if (m_isTutorial && buttonScript.m_buttonName == "NumStones2")
		{
			m_numStonesRowActive = false;
			
			BackgroundObjectScript.AnimationParams animParams = new BackgroundObjectScript.AnimationParams();
			animParams.delayBeforeAnim = 0.0f;
			animParams.animTime = 0.5f;
			animParams.animType = "easeOutQuad";
			animParams.offsetToOffscreenPos = new Vector3(0.0f, 0.4f, 0.0f);
			
			m_playButton.BringOn(0.0f, animParams);
			ObjectButtonScript playButtonButtonScript = m_playButton.getGameObject().GetComponent<ObjectButtonScript>();
			playButtonButtonScript.onPressedDelegate += OnButtonPress;
			
			GameObject highlightTexture = GameObject.Find("HighlightTexture");
			if (highlightTexture != null) Destroy(highlightTexture); 
		}
		
		// All three names try to start the game, but nothing happens unless the remaining balance
		// is zero or more.
		if(buttonScript.m_buttonName == "StartGame"
			|| buttonScript.m_buttonName == "Shop"
			|| buttonScript.m_buttonName == "Play")
		{
			bool canPlay = getCoinTotalWithUpgradesTakenIntoAccount() >= 0;
			if (canPlay)
			{
				// Stores the remaining balance as the new coin count; in unlimited mode this
				// writes 99999.
				GameDataScript.GetInstance().SetNumCoins(getCoinTotalWithUpgradesTakenIntoAccount());
				
				//Log the shop selections as events
				int total = rockButtonActiveIndex + numRockButtonActiveIndex + multiplierActiveIndex;
				AnalyticsManager.GetInstance().LogEventWithMultipleData("UpgradesSelected",
					new AnalyticsManager.LoggableData<int>("StonePower", rockButtonActiveIndex),
					new AnalyticsManager.LoggableData<int>("BagSize", numRockButtonActiveIndex),
					new AnalyticsManager.LoggableData<int>("ScoreMult", multiplierActiveIndex),
					new AnalyticsManager.LoggableData<int>("Total", total));
				
				if (m_isTutorial && m_playButton != null)
				{
					m_playButton.TakeOff();
					GameDataScript.GetInstance().SetHasPlayedTutorial(true);
				}
				
				// Needs a LevelControllerScript in the scene.
				LevelControllerScript controller = FindObjectOfType(typeof(LevelControllerScript)) as LevelControllerScript;
				controller.SetState(LevelControllerScript.State.Start);
			}
		} 
		else
		{
			// Every tier press writes the shared upgrades here, so on the start path mUpgrades
			// already holds the selection.
			setLevelControllerUpgrades();
			updateCoinTotal();
		}
		
		return true;
	}
	
	/// <summary>
	/// Maps stored values back to indices: 1, 3 and 5 stones become 0, 1 and 2; Default, Splitter3
	/// and Splitter5 also become 0, 1 and 2; the multiplier must exactly equal one of
	/// multiplierValues. A value that matches none leaves its index as it was.
	/// </summary>
	public void setUpgradesFromLevelController()
	{
		if(LevelControllerScript.mUpgrades.mStartNumStones == 1)
		{
			numRockButtonActiveIndex = 0;
		}
		else if(LevelControllerScript.mUpgrades.mStartNumStones == 3)
		{
			numRockButtonActiveIndex = 1;
		}
		else if(LevelControllerScript.mUpgrades.mStartNumStones == 5)
		{
			numRockButtonActiveIndex = 2;
		}
		
		if(LevelControllerScript.mUpgrades.mStoneType == NutScript.StoneType.Default)
		{
			rockButtonActiveIndex = 0;
		}
		else if(LevelControllerScript.mUpgrades.mStoneType == NutScript.StoneType.Splitter3)
		{
			rockButtonActiveIndex = 1;
		}
		else if(LevelControllerScript.mUpgrades.mStoneType == NutScript.StoneType.Splitter5)
		{
			rockButtonActiveIndex = 2;
		}
		
		for(int i = 0; i < 3; i++)
		{
			if(LevelControllerScript.mUpgrades.mScoreMultipler == multiplierValues[i])
			{
				multiplierActiveIndex = i;
				break;
			}
		}
		
		updateTextures();
	}
	
	/// <summary>
	/// The reverse of setUpgradesFromLevelController, so the stored values always use the same
	/// three tiers that it reads back.
	/// </summary>
	void setLevelControllerUpgrades()
	{
		if(numRockButtonActiveIndex == 0)
		{
			LevelControllerScript.mUpgrades.mStartNumStones = 1;
		}
		else if(numRockButtonActiveIndex == 1)
		{
			LevelControllerScript.mUpgrades.mStartNumStones = 3;
		}
		else if(numRockButtonActiveIndex == 2)
		{
			LevelControllerScript.mUpgrades.mStartNumStones = 5;
		}
		
		if(rockButtonActiveIndex == 0)
		{
			LevelControllerScript.mUpgrades.mStoneType = NutScript.StoneType.Default;
		}
		else if(rockButtonActiveIndex == 1)
		{
			LevelControllerScript.mUpgrades.mStoneType = NutScript.StoneType.Splitter3;
		}
		else if(rockButtonActiveIndex == 2)
		{
			LevelControllerScript.mUpgrades.mStoneType = NutScript.StoneType.Splitter5;
		}
		
		LevelControllerScript.mUpgrades.mScoreMultipler = multiplierValues[multiplierActiveIndex];
	}
	
	// Update is called once per frame
	public void Update ()
	{
		// Redraws the highlights and play button once more on the first frame, after every
		// component's Start has run.
		if (m_isFirstTick)
		{
			updateTextures();
			updatePlayButtonState();
			
			m_isFirstTick = false;
		}
		
		if (m_isTutorial)
		{
			// The tutorial popup is advanced once per frame here.
			m_playButton.Update();
		}
	}
}
