/*
 * Checks in-app purchase handling. Store callbacks are sent as ZenvirixAndroidInApps commands with
 * a product and a code after '#', and the tests check the dialog, shop buttons, announcement
 * popup, PlayerPrefs and GlobalVariables flags that result in MainScene. A purchase code of 0
 * counts as bought. -1 sets the connection texts, and other nonzero codes set the cancel texts.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PurchaseTests : GameTest
{
	/// <summary>
	/// The dialog counts as open only when its object is active and its Menu also reports IsOpen.
	/// </summary>
	static bool DialogOpen()
	{
		return At("Canvas/DialogPopup").activeSelf && At("Canvas/DialogPopup").GetComponent<Menu>().IsOpen;
	}

	[Fact]
	public void BuyingShowsServiceUnavailableUntilPurchasesLoadThenAsksTheActivity()
	{
		// An OnInAppLoad code of 0 leaves purchases unavailable, so the buy attempt opens the
		// connection-error dialog instead of printing a store request.
		Run("load MainScene", "ZenvirixAndroidInApps OnInAppLoad 0#error", "ShopManager AttemptToBuyInapp remove_ads");

		Assert.True(DialogOpen());
		Assert.Equal("Connection error!", TextAt("Canvas/DialogPopup/Title"));
		Assert.Equal("Service unavailable, please try again later!", TextAt("Canvas/DialogPopup/Message"));

		// After a load code of 1 the buy request is printed. The dialog still holds the cancel
		// title, and levels remain unowned.
		string output = Run("ZenvirixAndroidInApps OnInAppLoad 1#ok", "ShopManager AttemptToBuyInapp unlock_levels");

		Assert.Contains("BuyInApp unlock_levels", output);
		Assert.Equal("Purchase canceled!", TextAt("Canvas/DialogPopup/Title"));
		Assert.False(GlobalVariables.allLevelsOwned);
	}

	/// <summary>
	/// The holder is the name prefix of the shop button, its price holder and the popup icon. Both
	/// full-game products share the FullGame holder and the same pref key.
	/// </summary>
	[Theory]
	[InlineData("remove_ads", "RemoveAds", "nemareklama", "There are no ads in the game now!")]
	[InlineData("unlock_levels", "AllLevels", "svinivoi", "Now you can cure all characters!")]
	[InlineData("unlock_items", "AllItems", "svealatke", "You can use all medical tools to treat patients!")]
	[InlineData("full_game", "FullGame", "citavaigra", "You unlocked all medical tools and characters!")]
	[InlineData("full_game_discount", "FullGame", "citavaigra", "You unlocked all medical tools and characters!")]
	public void EachPurchaseIsSavedMarkedBoughtAndAnnounced(string product, string holder, string pref, string announcement)
	{
		Run("load MainScene", "ZenvirixAndroidInApps InAppBought " + product + "#0");

		// Any non-empty saved value under the pref key is enough here.
		Assert.NotEqual("", PlayerPrefs.GetString(pref));
		Assert.True(At("ShopManager/" + holder + "Button/" + holder + "Price/Bought").activeSelf);
		Assert.False(At("ShopManager/" + holder + "Button").GetComponent<Button>().enabled);
		Assert.True(At("Canvas/InAppBoughtPopUp").GetComponent<Menu>().IsOpen);
		Assert.Equal(holder + "Icon", At("Canvas/InAppBoughtPopUp/Icon").GetComponent<Image>().sprite.name);
		Assert.Equal(announcement, TextAt("Canvas/InAppBoughtPopUp/Name"));
		Assert.True(Played("BigParticle"));
	}

	[Fact]
	public void RemovingAdsHidesBannerAndNativeAdsAndTheThirdPurchaseMarksTheFullGame()
	{
		// After levels and items alone the full-game button stays enabled, and characterLocks and
		// unlockables take the exact values asserted below.
		string output = Run("load MainScene", "ZenvirixAndroidInApps InAppBought unlock_levels#0", "ZenvirixAndroidInApps InAppBought unlock_items#0");
		Assert.True(At("ShopManager/FullGameButton").GetComponent<Button>().enabled);
		Assert.Equal("sugi", GlobalVariables.characterLocks[1]);
		Assert.Equal("-3", GlobalVariables.unlockables[0]);

		// remove_ads is the third purchase. It prints the banner hide, removes NativeAd0, moves
		// XButton to y -100 and disables the full-game button.
		output = Run("ZenvirixAndroidInApps InAppBought remove_ads#0");

		Assert.True(GlobalVariables.removeAdsOwned);
		Assert.Contains("HideBanner", output);
		Assert.Null(GameObject.Find("NativeAd0"));
		Assert.Equal(-100, At("ShopManager/XButton").GetComponent<RectTransform>().anchoredPosition.y);
		Assert.False(At("ShopManager/FullGameButton").GetComponent<Button>().enabled);
	}

	[Fact]
	public void TestPurchaseOfTheFullGameOwnsEverythingOnTheNextVisit()
	{
		// The test purchase shows on the second load of MainScene, where all four shop buttons are
		// disabled.
		Run("load MainScene", "ShopManager BuyInappTest full_game", "load MainScene");

		Assert.True(GlobalVariables.fullGameOwned && GlobalVariables.allItemsOwned);
		foreach (string holder in new[] { "RemoveAds", "AllLevels", "AllItems", "FullGame" })
			Assert.False(At("ShopManager/" + holder + "Button").GetComponent<Button>().enabled);
		Assert.True(At("ShopManager/FullGameButton/FullGamePrice/Bought").activeSelf);
	}

	/// <summary>
	/// Code 7 checks that a failure code other than 1 also gets the cancel texts.
	/// </summary>
	[Theory]
	[InlineData("-1", "Connection problem!", "No internet, please connect to internet and try again!")]
	[InlineData("1", "Purchase canceled!", "Your purchase has been canceled!")]
	[InlineData("7", "Purchase canceled!", "Your purchase has been canceled!")]
	public void FailedPurchasesSetTheDialogTexts(string code, string title, string message)
	{
		Run("load MainScene", "ZenvirixAndroidInApps InAppBought remove_ads#" + code);

		Assert.Equal(title, TextAt("Canvas/DialogPopup/Title"));
		Assert.Equal(message, TextAt("Canvas/DialogPopup/Message"));
		Assert.False(GlobalVariables.removeAdsOwned);
	}

	[Fact]
	public void OnlyACancelReenablesTheBackButtonInHospitalSelect()
	{
		Run("load MainScene", "load HospitalSelect");
		Button back = At("BackButton").GetComponent<Button>();
		// The button is disabled by hand first, so the test can see which callback turns it back
		// on: -1 must not, and 1 must.
		back.enabled = false;

		Run("ZenvirixAndroidInApps InAppBought unlock_items#-1");
		Assert.False(back.enabled);

		Run("ZenvirixAndroidInApps InAppBought unlock_items#1");
		Assert.True(back.enabled);
	}

	[Fact]
	public void NotAvailablePopUpUsesTheDialogOfTheLatestMainScene()
	{
		// HospitalSelect between two MainScene loads checks that the popup reaches the dialog of
		// the scene loaded last.
		Run("load MainScene", "load HospitalSelect", "load MainScene", "ZenvirixAndroidInApps CantBuyPopUp");

		Assert.True(DialogOpen());
		Assert.Equal("InApp Currently Not Available", TextAt("Canvas/DialogPopup/Title"));
		Assert.StartsWith("This InApp purchase is not available", TextAt("Canvas/DialogPopup/Message"));

		// No OnInAppLoad has reported purchases loaded, so the same dialog then takes the
		// connection-error title.
		Run("ShopManager AttemptToBuyInapp full_game");
		Assert.Equal("Connection error!", TextAt("Canvas/DialogPopup/Title"));
	}
}
