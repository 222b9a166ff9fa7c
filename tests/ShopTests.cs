/*
 * Drives the shop through a game session, using the PurchasingManager found in the scene as the
 * store. A purchase ends unpaid unless ApproveNextPurchase was called before it. SetStoreAnswers
 * makes the store report missing product data or no payment permission. Coins are read from the
 * CoinTotal and UnlimitedCoins prefs, and bought items are read from the recorded ShopPurchase
 * call.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
	[Fact]
	public void BuyingEndsUnpaidUnlessTheStoreApprovesThenCoinsAreCredited()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1), ("CoinTotal", 500));
		game.Press("Shop");
		Assert.Equal(LevelControllerScript.State.ShopScreen, game.State());
		Assert.Contains("$2.99", game.VisibleTexts());

		// The store ends this purchase unpaid: nothing is credited and the shop stays up.
		game.Press("BuyCoins500");
		// Without approval, coins stay at 500 and the shop stays up, with no ShopPurchase
		// recorded.
		Assert.Equal(LevelControllerScript.State.ShopScreen, game.State());
		Assert.Equal(500, PlayerPrefs.GetInt("CoinTotal"));
		Assert.Empty(FlurryAndroid.Calls.FindAll(c => c.name == "ShopPurchase"));

		// One approval covers one purchase, so it is set again before each buy that should go
		// through.
		Store().ApproveNextPurchase();
		game.Press("BuyCoins500");
		// 500 held plus 500 bought gives 1000, and a paid purchase closes the shop to Frontend.
		Assert.Equal(1000, PlayerPrefs.GetInt("CoinTotal"));
		Assert.Equal(LevelControllerScript.State.Frontend, game.State());
		// BuyCoins500 is recorded with Index 1.
		Assert.Equal("1", FlurryAndroid.Calls.Find(c => c.name == "ShopPurchase").parameters["Index"]);
		game.NoExceptions();
	}

	[Fact]
	public void WithoutProductDataOrPaymentsAMessageBoxExplainsAndBlocksTheMenuUntilAccepted()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1));
		// The two answers are tried in turn: the first false brings one message, the second false
		// brings the permission message, and both true open the shop.
		Store().SetStoreAnswers(false, true);
		game.Press("Shop");
		Assert.Equal(LevelControllerScript.State.Frontend, game.State());
		Assert.Contains("Can't Access iTunes", game.VisibleTexts());

		// Every other button is dead while the box is up.
		game.Press("Play");
		Assert.Equal(LevelControllerScript.State.Frontend, game.State());
		game.Press("AcceptButton");
		Assert.DoesNotContain("Can't Access iTunes", game.VisibleTexts());

		Store().SetStoreAnswers(true, false);
		game.Press("Shop");
		Assert.Contains("Can't Access Shop", game.VisibleTexts());
		Assert.Contains("Your account doesn't have permission to purchase from the store.", game.VisibleTexts());
		game.Press("AcceptButton");

		Store().SetStoreAnswers(true, true);
		game.Press("Shop");
		Assert.Equal(LevelControllerScript.State.ShopScreen, game.State());
		game.NoExceptions();
	}

	[Fact]
	public void BuyingUnlimitedCoinsGivesUnlimitedAndDisablesEveryBuyButton()
	{
		GameSession game = TestGame.Start(("TutorialLevelPlayed", 1), ("CoinTotal", 20));
		game.Press("Shop");
		Store().ApproveNextPurchase();
		game.Press("BuyUnlimited");
		Assert.Equal(LevelControllerScript.State.Frontend, game.State());
		Assert.Equal(1, PlayerPrefs.GetInt("UnlimitedCoins"));
		// With UnlimitedCoins set, the coins value shows the infinity sign instead of a number.
		Assert.Equal("∞", game.Values()["coins"]);

		// Back in the shop every buy button is covered as owned and buys nothing.
		game.Press("Shop");
		Assert.Contains("Owned", game.VisibleTexts());
		// Even with a fresh approval, BuyCoins100 leaves the shop up: an owned button buys
		// nothing.
		Store().ApproveNextPurchase();
		game.Press("BuyCoins100");
		Assert.Equal(LevelControllerScript.State.ShopScreen, game.State());
		game.NoExceptions();
	}

	static PurchasingManager Store()
	{
		// The as cast gives null if no PurchasingManager is in the scene.
		return Object.FindObjectOfType(typeof(PurchasingManager)) as PurchasingManager;
	}
}
