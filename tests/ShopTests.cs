/*
 * Checks how the store's price answer and saved PlayerPrefs values decide shop prices and bought
 * marks. StoreAnswer is one PriceForAllInApps command. Its entries are split by '!', and each
 * holds a product, a price and an owned flag split by '#'. Store fills in the five flags, which
 * are false by default.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
	/// <summary>
	/// unlock_items has an empty price. For example, Store(levels: "true") yields
	/// "unlock_levels#1,99 EUR#true" with every other flag false.
	/// </summary>
	const string StoreAnswer = "ZenvirixAndroidInApps PriceForAllInApps remove_ads#0,99 EUR#{0}!unlock_levels#1,99 EUR#{1}!unlock_items##{2}!full_game#2,99 EUR#{3}!full_game_discount#1,49 EUR#{4}";

	static string Store(string removeAds = "false", string levels = "false", string items = "false", string fullGame = "false", string discount = "false")
	{
		return string.Format(StoreAnswer, removeAds, levels, items, fullGame, discount);
	}

	static bool Bought(string product)
	{
		// A product counts as bought only when its Bought mark shows, its price is hidden and its
		// button is disabled.
		return At("ShopManager/" + product + "Button/" + product + "Price/Bought").activeSelf
			&& !At("ShopManager/" + product + "Button/" + product + "Price/Price").activeSelf
			&& !At("ShopManager/" + product + "Button").GetComponent<Button>().enabled;
	}

	[Fact]
	public void ShopShowsTheStorePricesAndDefaultsForEmptyOnes()
	{
		// A stale price is set first, so the empty store price must fall back to
		// defaultAllItemsPrice rather than keep it.
		GlobalVariables.allItemsPrice = "price of an earlier answer";
		Run(Store(), "load MainScene");

		Assert.Equal("0,99 EUR", TextAt("ShopManager/RemoveAdsButton/RemoveAdsPrice/Price"));
		Assert.Equal("1,99 EUR", TextAt("ShopManager/AllLevelsButton/AllLevelsPrice/Price"));
		Assert.Equal(GlobalVariables.defaultAllItemsPrice, TextAt("ShopManager/AllItemsButton/AllItemsPrice/Price"));
		Assert.Equal("2,99 EUR", TextAt("ShopManager/FullGameButton/FullGamePrice/Price"));
		Assert.Equal("1,49 EUR", TextAt("ShopManager/SpecialOfferPrice"));
		Assert.False(Bought("RemoveAds") || Bought("AllLevels") || Bought("AllItems") || Bought("FullGame"));
		Assert.Equal(0, At("ShopManager/XButton").GetComponent<RectTransform>().anchoredPosition.y);
	}

	[Fact]
	public void ProductsOwnedAtTheStoreAreSavedAndMarkedBought()
	{
		Run(Store(removeAds: "true", levels: "true", items: "true"), "load MainScene");

		Assert.Equal("tacno", PlayerPrefs.GetString("nemareklama"));
		Assert.Equal("jeste", PlayerPrefs.GetString("svinivoi"));
		Assert.Equal("dabome", PlayerPrefs.GetString("svealatke"));
		// Owning levels sets lastUnlockedCharacterIndex to 8.
		Assert.Equal(8, GlobalVariables.lastUnlockedCharacterIndex);
		Assert.True(Bought("RemoveAds") && Bought("AllLevels") && Bought("AllItems"));
		// Owning the other three products marks FullGame as bought even though the store says
		// full_game is not owned.
		Assert.True(Bought("FullGame"));
		Assert.Equal(-100, At("ShopManager/XButton").GetComponent<RectTransform>().anchoredPosition.y);
		Assert.Equal(-100, At("ShopManager/SoundButton").GetComponent<RectTransform>().anchoredPosition.y);
	}

	[Theory]
	[InlineData("true", "false")]
	[InlineData("false", "true")]
	public void FullGameOwnedAtTheStoreOwnsEverything(string fullGame, string discount)
	{
		// Either full-game product owned alone sets all four flags and the pref. Unlike the
		// three-product case, XButton stays at y 0.
		Run(Store(fullGame: fullGame, discount: discount), "load HospitalSelect");

		Assert.True(GlobalVariables.fullGameOwned && GlobalVariables.removeAdsOwned && GlobalVariables.allLevelsOwned && GlobalVariables.allItemsOwned);
		Assert.Equal("braobate", PlayerPrefs.GetString("citavaigra"));
		Assert.True(Bought("RemoveAds") && Bought("AllLevels") && Bought("AllItems") && Bought("FullGame"));
		Assert.Equal(0, At("ShopManager/XButton").GetComponent<RectTransform>().anchoredPosition.y);
	}

	[Fact]
	public void SavedPurchasesAreRestoredWhenTheStoreSaysNotOwned()
	{
		// These saved values are restored as bought even though the store answer owns nothing.
		PlayerPrefs.SetString("nemareklama", "tacno");
		PlayerPrefs.SetString("svinivoi", "jeste");
		Run(Store(), "load MainScene");

		Assert.True(Bought("RemoveAds") && Bought("AllLevels"));
		Assert.False(Bought("AllItems") || Bought("FullGame"));
		Assert.Equal(8, GlobalVariables.lastUnlockedCharacterIndex);
	}

	[Fact]
	public void InternetConnectionRestoresSavedAdRemovalOnlyWhenOffline()
	{
		PlayerPrefs.SetString("nemareklama", "tacno");

		// Going online leaves ad removal off. Only going offline applies the saved value.
		Run("ZenvirixAndroidInApps InternetConnectionOn true");
		Assert.True(ZenvirixAndroidInApps.internetOn);
		Assert.False(GlobalVariables.removeAdsOwned);

		Run("ZenvirixAndroidInApps InternetConnectionOn false");
		Assert.False(ZenvirixAndroidInApps.internetOn);
		Assert.True(GlobalVariables.removeAdsOwned);
	}
}
