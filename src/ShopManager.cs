/*
 * Keeps the in-app purchase shop UI in step with the ownership flags in GlobalVariables, and
 * applies purchases to those flags and to PlayerPrefs. Awake reads the flags once. For each
 * product it either writes the price text or switches the product to its owned state and disables
 * its button. The four bought methods do the same for one product after a purchase, then persist
 * keys, show the shared purchase pop-up through the Canvas MenuManager and play a sound. The
 * full-game product implies the other three, and owning those three marks the full-game product as
 * owned too.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
	/// <summary>
	/// Each holder needs a Text as child 0 for the price and an owned indicator as child 1, with a
	/// Button on the holder's parent. Every method here indexes those children directly, so
	/// changing the hierarchy breaks all of them.
	/// </summary>
	public GameObject
		allLevelsPriceHolder,
		removeAdsPriceHolder,
		allItemsPriceHolder,
		fullGamePriceHolder;
	/// <summary>
	/// Filled from GlobalVariables.specialOfferPrice in Awake, whatever the ownership flags are.
	/// </summary>
	public Text specialOfferPriceText;
	/// <summary>
	/// In MainScene these two are moved to y = -100, keeping their current x, once ads are removed
	/// or the full game is owned.
	/// </summary>
	public GameObject shopXButton, soundButton;

	/// <summary>
	/// One pop-up is shared by all purchases. Each bought method asks MenuManager to show it and
	/// then sets its icon and message.
	/// </summary>
	public GameObject inappBoughtPopUp;
	public Image inappImageHolder;
	public Text inappNameHolder;
	public Sprite removeAdsInappIcon, allLevelsInappIcon, allItemsInappIcon, fullGameInappIcon;

	void Awake()
	{
		// Owned means child 1 on, child 0 off, and the parent Button disabled so the product can't
		// be bought again. Otherwise only child 0's Text is set to the price string, and the other
		// children keep their scene state.
		if (GlobalVariables.removeAdsOwned)
		{
			removeAdsPriceHolder.transform.GetChild(1).gameObject.SetActive(true);
			removeAdsPriceHolder.transform.GetChild(0).gameObject.SetActive(false);
			removeAdsPriceHolder.transform.parent.GetComponent<Button>().enabled = false;

			// The repositioning happens only in MainScene. In other scenes the buttons stay where
			// they are.
			if (Application.loadedLevelName == "MainScene")
			{
				shopXButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(shopXButton.GetComponent<RectTransform>().anchoredPosition.x, -100);
				soundButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(soundButton.GetComponent<RectTransform>().anchoredPosition.x, -100);
			}
		}
		else
		{
			removeAdsPriceHolder.transform.GetChild(0).GetComponent<Text>().text = GlobalVariables.removeAdsPrice;
		}

		if (GlobalVariables.allLevelsOwned)
		{
			allLevelsPriceHolder.transform.GetChild(1).gameObject.SetActive(true);
			allLevelsPriceHolder.transform.GetChild(0).gameObject.SetActive(false);
			allLevelsPriceHolder.transform.parent.GetComponent<Button>().enabled = false;
		}
		else
		{
			allLevelsPriceHolder.transform.GetChild(0).GetComponent<Text>().text = GlobalVariables.allLevelsPrice;
		}

		if (GlobalVariables.allItemsOwned)
		{
			allItemsPriceHolder.transform.GetChild(1).gameObject.SetActive(true);
			allItemsPriceHolder.transform.GetChild(0).gameObject.SetActive(false);
			allItemsPriceHolder.transform.parent.GetComponent<Button>().enabled = false;
		}
		else
		{
			allItemsPriceHolder.transform.GetChild(0).GetComponent<Text>().text = GlobalVariables.allItemsPrice;
		}

		// The full game implies every product. This block therefore overrides what the three
		// blocks above did, including any price text they wrote, and shows all four products as
		// owned.
		if (GlobalVariables.fullGameOwned)
		{
			removeAdsPriceHolder.transform.GetChild(1).gameObject.SetActive(true);
			removeAdsPriceHolder.transform.GetChild(0).gameObject.SetActive(false);
			allLevelsPriceHolder.transform.GetChild(1).gameObject.SetActive(true);
			allLevelsPriceHolder.transform.GetChild(0).gameObject.SetActive(false);
			allItemsPriceHolder.transform.GetChild(1).gameObject.SetActive(true);
			allItemsPriceHolder.transform.GetChild(0).gameObject.SetActive(false);
			fullGamePriceHolder.transform.GetChild(1).gameObject.SetActive(true);
			fullGamePriceHolder.transform.GetChild(0).gameObject.SetActive(false);

			removeAdsPriceHolder.transform.parent.GetComponent<Button>().enabled = false;
			allLevelsPriceHolder.transform.parent.GetComponent<Button>().enabled = false;
			allItemsPriceHolder.transform.parent.GetComponent<Button>().enabled = false;
			fullGamePriceHolder.transform.parent.GetComponent<Button>().enabled = false;

			if (Application.loadedLevelName == "MainScene")
			{
				shopXButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(shopXButton.GetComponent<RectTransform>().anchoredPosition.x, -100);
				soundButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(soundButton.GetComponent<RectTransform>().anchoredPosition.x, -100);
			}
		}
		else
		{
			fullGamePriceHolder.transform.GetChild(0).GetComponent<Text>().text = GlobalVariables.fullGamePrice;
		}

		// Handles a player who bought the three products separately. The full-game product is
		// shown as owned even though fullGameOwned is still false.
		if (GlobalVariables.removeAdsOwned && GlobalVariables.allLevelsOwned && GlobalVariables.allItemsOwned)
		{
			fullGamePriceHolder.transform.GetChild(1).gameObject.SetActive(true);
			fullGamePriceHolder.transform.GetChild(0).gameObject.SetActive(false);
			
			fullGamePriceHolder.transform.parent.GetComponent<Button>().enabled = false;
		}

		specialOfferPriceText.text = GlobalVariables.specialOfferPrice;
	}

	/// <summary>
	/// Sets the flag and saves the key at once, before any UI change, so the purchase is stored
	/// even if a later step fails.
	/// </summary>
	public void RemoveAdsBought()
	{
		GlobalVariables.removeAdsOwned = true;
		PlayerPrefs.SetString("nemareklama", "tacno");
		PlayerPrefs.Save();

		removeAdsPriceHolder.transform.GetChild(1).gameObject.SetActive(true);
		removeAdsPriceHolder.transform.GetChild(0).gameObject.SetActive(false);
		removeAdsPriceHolder.transform.parent.GetComponent<Button>().enabled = false;

		if (Application.loadedLevelName == "MainScene")
		{
			shopXButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(shopXButton.GetComponent<RectTransform>().anchoredPosition.x, -100);
			soundButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(soundButton.GetComponent<RectTransform>().anchoredPosition.x, -100);
		}

		GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpMenu(inappBoughtPopUp);
		inappImageHolder.sprite = removeAdsInappIcon;
		inappNameHolder.text = "There are no ads in the game now!";

		// Hides the banner, then calls RemoveAdCompletly on each object tagged NativeAd that
		// exists right now. Objects tagged later are not touched here.
		ZenvirixCMS.Instance.HideBanner();
		GameObject[] nativeAds = GameObject.FindGameObjectsWithTag("NativeAd");
		for (int i = 0; i < nativeAds.Length; i++)
		{
			nativeAds[i].GetComponent<FacebookNativeAd>().RemoveAdCompletly();
		}

		// If this purchase completes the set of three, the full-game product is shown owned and
		// disabled, as in Awake.
		if (GlobalVariables.allLevelsOwned && GlobalVariables.allItemsOwned)
		{
			fullGamePriceHolder.transform.GetChild(1).gameObject.SetActive(true);
			fullGamePriceHolder.transform.GetChild(0).gameObject.SetActive(false);
			
			fullGamePriceHolder.transform.parent.GetComponent<Button>().enabled = false;
		}
		SoundManager.PlaySound("BigParticle");
	}

	public void AllLevelsBought()
	{
		GlobalVariables.allLevelsOwned = true;
		// Stores the whole character list under one key. It then writes names into characterLocks
		// indices 1 to 8, leaving index 0 as it was.
		PlayerPrefs.SetString("Karakteri", "ja,sugi,bugi,botko,smotko,tatko,ratko,bulatko,bekrim");
		PlayerPrefs.Save();
		GlobalVariables.characterLocks[1] = "sugi";
		GlobalVariables.characterLocks[2] = "bugi";
		GlobalVariables.characterLocks[3] = "botko";
		GlobalVariables.characterLocks[4] = "smotko";
		GlobalVariables.characterLocks[5] = "tatko";
		GlobalVariables.characterLocks[6] = "ratko";
		GlobalVariables.characterLocks[7] = "bulatko";
		GlobalVariables.characterLocks[8] = "bekrim";
		PlayerPrefs.SetString("svinivoi", "jeste");

		allLevelsPriceHolder.transform.GetChild(1).gameObject.SetActive(true);
		allLevelsPriceHolder.transform.GetChild(0).gameObject.SetActive(false);
		allLevelsPriceHolder.transform.parent.GetComponent<Button>().enabled = false;

		GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpMenu(inappBoughtPopUp);
		inappImageHolder.sprite = allLevelsInappIcon;
		inappNameHolder.text = "Now you can cure all characters!";

		// Same completion check as in RemoveAdsBought, but with the other two flags.
		if (GlobalVariables.removeAdsOwned && GlobalVariables.allItemsOwned)
		{
			fullGamePriceHolder.transform.GetChild(1).gameObject.SetActive(true);
			fullGamePriceHolder.transform.GetChild(0).gameObject.SetActive(false);
			
			fullGamePriceHolder.transform.parent.GetComponent<Button>().enabled = false;
		}
		SoundManager.PlaySound("BigParticle");
	}

	public void AllItemsBought()
	{
		GlobalVariables.allItemsOwned = true;
		// Each entry becomes i * 7 - 3 as text. For i = 0, 1, 2 that gives "-3", "4" and "11",
		// stored under Unlockables as "-3,4,11" for a three-entry array.
		for (int i = 0; i < GlobalVariables.unlockables.Length; i++)
		{
			GlobalVariables.unlockables[i] = (i * 7 - 3).ToString();
		}
		PlayerPrefs.SetString("Unlockables", string.Join(",", GlobalVariables.unlockables));
		PlayerPrefs.SetString("svealatke", "dabome");

		allItemsPriceHolder.transform.GetChild(1).gameObject.SetActive(true);
		allItemsPriceHolder.transform.GetChild(0).gameObject.SetActive(false);
		allItemsPriceHolder.transform.parent.GetComponent<Button>().enabled = false;

		GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpMenu(inappBoughtPopUp);
		inappImageHolder.sprite = allItemsInappIcon;
		inappNameHolder.text = "You can use all medical tools to treat patients!";

		// Same completion check as in the other bought methods.
		if (GlobalVariables.allLevelsOwned && GlobalVariables.removeAdsOwned)
		{
			fullGamePriceHolder.transform.GetChild(1).gameObject.SetActive(true);
			fullGamePriceHolder.transform.GetChild(0).gameObject.SetActive(false);
			
			fullGamePriceHolder.transform.parent.GetComponent<Button>().enabled = false;
		}
		SoundManager.PlaySound("BigParticle");
	}

	/// <summary>
	/// Sets all four flags and writes the keys the three single-product methods write, plus one of
	/// its own. A single PlayerPrefs.Save at the end covers them all. It hides the banner but,
	/// unlike RemoveAdsBought, does not go through NativeAd objects.
	/// </summary>
	public void FullGameBought()
	{
		GlobalVariables.removeAdsOwned = true;
		PlayerPrefs.SetString("nemareklama", "tacno");
		GlobalVariables.allLevelsOwned = true;
		PlayerPrefs.SetString("Karakteri", "ja,sugi,bugi,botko,smotko,tatko,ratko,bulatko,bekrim");
		GlobalVariables.characterLocks[1] = "sugi";
		GlobalVariables.characterLocks[2] = "bugi";
		GlobalVariables.characterLocks[3] = "botko";
		GlobalVariables.characterLocks[4] = "smotko";
		GlobalVariables.characterLocks[5] = "tatko";
		GlobalVariables.characterLocks[6] = "ratko";
		GlobalVariables.characterLocks[7] = "bulatko";
		GlobalVariables.characterLocks[8] = "bekrim";
		PlayerPrefs.SetString("svinivoi", "jeste");
		for (int i = 0; i < GlobalVariables.unlockables.Length; i++)
		{
			GlobalVariables.unlockables[i] = (i * 7 - 3).ToString();
		}
		PlayerPrefs.SetString("Unlockables", string.Join(",", GlobalVariables.unlockables));
		PlayerPrefs.SetString("svealatke", "dabome");
		GlobalVariables.allItemsOwned = true;
		PlayerPrefs.SetString("citavaigra", "braobate");
		GlobalVariables.fullGameOwned = true;
		// Unlike the single-product methods, this needs no completion check: all four products are
		// switched to owned and disabled directly.
		removeAdsPriceHolder.transform.GetChild(1).gameObject.SetActive(true);
		removeAdsPriceHolder.transform.GetChild(0).gameObject.SetActive(false);
		allLevelsPriceHolder.transform.GetChild(1).gameObject.SetActive(true);
		allLevelsPriceHolder.transform.GetChild(0).gameObject.SetActive(false);
		allItemsPriceHolder.transform.GetChild(1).gameObject.SetActive(true);
		allItemsPriceHolder.transform.GetChild(0).gameObject.SetActive(false);
		fullGamePriceHolder.transform.GetChild(1).gameObject.SetActive(true);
		fullGamePriceHolder.transform.GetChild(0).gameObject.SetActive(false);

		removeAdsPriceHolder.transform.parent.GetComponent<Button>().enabled = false;
		allLevelsPriceHolder.transform.parent.GetComponent<Button>().enabled = false;
		allItemsPriceHolder.transform.parent.GetComponent<Button>().enabled = false;
		fullGamePriceHolder.transform.parent.GetComponent<Button>().enabled = false;

		if (Application.loadedLevelName == "MainScene")
		{
			shopXButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(shopXButton.GetComponent<RectTransform>().anchoredPosition.x, -100);
			soundButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(soundButton.GetComponent<RectTransform>().anchoredPosition.x, -100);
		}

		ZenvirixCMS.Instance.HideBanner();
		GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpMenu(inappBoughtPopUp);
		inappImageHolder.sprite = fullGameInappIcon;
		inappNameHolder.text = "You unlocked all medical tools and characters!";
		SoundManager.PlaySound("BigParticle");

        PlayerPrefs.Save();
	}

	/// <summary>
	/// Only starts a purchase. The item ID is passed unchanged to ZenvirixAndroidInApps.
	/// </summary>
	public void AttemptToBuyInapp(string itemID)
	{
		ZenvirixAndroidInApps.Instance.BuyInApp(itemID);
	}

	/// <summary>
	/// Calls InAppBought directly with the SKU plus the suffix "#0", without going through
	/// BuyInApp.
	/// </summary>
	public void BuyInappTest(string sku)
    {
        ZenvirixAndroidInApps.Instance.InAppBought(sku+"#0");
    }
}
