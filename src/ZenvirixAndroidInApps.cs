/*
 * Bridges the game and a native Android purchase layer: a persistent singleton sends purchase
 * requests to the current Android activity and receives string callbacks whose fields are
 * separated by '#'. Product data arrives as entries separated by '!', which set prices and
 * ownership flags in GlobalVariables and mirror ownership into PlayerPrefs, so later callbacks can
 * restore it from the saved values. Purchase results go to the ShopManager on success or into the
 * dialog texts on failure. The dialog references come from the Canvas MenuManager and are rebound
 * each time scene index 2 loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZenvirixAndroidInApps : MonoBehaviour {

	/// <summary>
	/// Set true only by OnInAppLoad and never reset in this class; BuyInApp checks it before
	/// contacting Android.
	/// </summary>
	public static bool canBuyInApp = false;

	public static bool internetOn = false;

	public GameObject dialogPopup;
	public Text dialogMessage;
	public Text dialogTitle;

	private static ZenvirixAndroidInApps instance = null;
	/// <summary>
	/// Falls back to a scene search when read before Awake has assigned the instance.
	/// </summary>
	public static ZenvirixAndroidInApps Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(ZenvirixAndroidInApps)) as ZenvirixAndroidInApps;
			}
			
			return instance;
		}
	}
	
	private void Awake()
	{
		instance = this;
		
		internetOn = false;
		
		// Renames the object to the class name and keeps it alive across scene loads, so the
		// static flags and the dialog bindings persist. Anything that locates it by name relies on
		// the rename.
		transform.name = GetType().Name;
		DontDestroyOnLoad(gameObject);
	}

	void InternetConnectionOn(string message)
	{
		if(message == "true")
		{
			internetOn = true;
		}
		else
		{
			internetOn = false;
			// When offline, ad-removal ownership is restored from the preference that
			// PriceForAllInApps saves.
			if(PlayerPrefs.GetString("nemareklama") == "tacno")
			{
				GlobalVariables.removeAdsOwned = true;
			}
		}
	}
	
	void OnLevelWasLoaded(int level)
	{
		// Objects from the previous scene are destroyed on load, so the dialog references are
		// fetched again from the Canvas MenuManager. Element 4 of disabledObjects is taken as the
		// popup.
		if(level == 2)
		{
			MenuManager canvasManager = GameObject.Find("Canvas").GetComponent<MenuManager>();
			dialogPopup = canvasManager.disabledObjects[4];
			dialogMessage = canvasManager.dialogMessage;
			dialogTitle = canvasManager.dialogTitle;
		}
	}
	
	void OnInAppLoad(string fullsg)
	{
		// Expects at least two '#'-separated fields, e.g. "1#x". A message with no '#' throws on
		// ainfo[1]. Only a first field of "1" enables purchases.
		string[] ainfo = fullsg.Split('#');
		string info = ainfo[0];
		string additional = ainfo[1];
		if(info.Equals("1"))
		{
			canBuyInApp = true;
		}
	}
	
	public void InAppBought(string message)
	{
		// Format is scenario#code, where code "0" means success. For example, "unlock_items#0"
		// calls AllItemsBought, and "remove_ads#1" shows the cancel text.
		string[] parsedMessage = message.Split('#');
		string scenario = parsedMessage[0];
		string onFailure = parsedMessage[1];
		if(onFailure == "0")
		{
			switch(scenario)
			{
				case "remove_ads" :
				{
					GameObject.Find("ShopManager").GetComponent<ShopManager>().RemoveAdsBought();
					
				}break;
				
				case "unlock_levels" :
				{
					GameObject.Find("ShopManager").GetComponent<ShopManager>().AllLevelsBought();
				}
					break;
					
				case "unlock_items" :
				{
					GameObject.Find("ShopManager").GetComponent<ShopManager>().AllItemsBought();
				}
					break;
					
				case "full_game" :
				{
					GameObject.Find("ShopManager").GetComponent<ShopManager>().FullGameBought();
				}
					break;
					
				// The discounted product grants the same content as the full game.
				case "full_game_discount" :
				{
					GameObject.Find("ShopManager").GetComponent<ShopManager>().FullGameBought();
				}
				
				break;
			}
		}
		else
		{
			// Failure branches only set the dialog texts; this method never calls ShowPopUpMenu.
			switch(onFailure)
			{
				case "-1" :
				{
					dialogTitle.text = "Connection problem!";
					dialogMessage.text = "No internet, please connect to internet and try again!";
				}
					break;
					
				case "1" :
				{
					dialogTitle.text = "Purchase canceled!";
					dialogMessage.text = "Your purchase has been canceled!";
					
					if(Application.loadedLevelName == "HospitalSelect")
					{
						GameObject.Find("BackButton").GetComponent<Button>().enabled = true;
					}
				}
					break;
					
				default :
				{
					dialogTitle.text = "Purchase canceled!";
					dialogMessage.text = "Your purchase has been canceled!";
				}
				break;
			}
		}
	}
	
	void PriceForAllInApps(string fullmsg)
	{
		// Entries are separated by '!', and each must be id#price#bought with at least three
		// fields. For example, "remove_ads#0.99#true!unlock_levels##false" sets the ad price to
		// 0.99 and marks ads as removed. In the same message, unlock_levels gets its default price
		// and counts as owned only if its preference was saved earlier.
		string[] parts = fullmsg.Split('!');
		
		for(int i = 0; i < parts.Length; i++)
		{
			string[] keyValue = parts[i].Split('#');
			string prodId = keyValue[0];
			string prodPrice = keyValue[1];
			string prodBought = keyValue[2];
			
			switch(prodId)
			{
				case "remove_ads" :
					if(prodPrice != string.Empty)
					{
						GlobalVariables.removeAdsPrice = prodPrice;
					}
					else
					{
						GlobalVariables.removeAdsPrice = GlobalVariables.defaultRemoveAdsPrice;
					}
					
					// A reported purchase is saved to PlayerPrefs; otherwise a previously saved
					// value still grants it, so this method never revokes ownership.
					if(prodBought == "true")
					{
						GlobalVariables.removeAdsOwned = true;
						PlayerPrefs.SetString("nemareklama", "tacno");
						PlayerPrefs.Save();
					}
					else
					{
						if(PlayerPrefs.GetString("nemareklama") == "tacno")
						{
							GlobalVariables.removeAdsOwned = true;
						}
					}
					
					break;
					
				case "unlock_levels" :
					if(prodPrice != string.Empty)
					{
						GlobalVariables.allLevelsPrice = prodPrice;
					}
					else
					{
						GlobalVariables.allLevelsPrice = GlobalVariables.defaultAllLevelsPrice;
					}
					
					if(prodBought == "true")
					{
						GlobalVariables.allLevelsOwned = true;
						// Pointing the last unlocked index at the final characterLocks slot
						// unlocks every character.
						GlobalVariables.lastUnlockedCharacterIndex = GlobalVariables.characterLocks.Length - 1;
						PlayerPrefs.SetString("svinivoi", "jeste");
						PlayerPrefs.Save();
					}
					else
					{
						if(PlayerPrefs.GetString("svinivoi") == "jeste")
						{
							GlobalVariables.allLevelsOwned = true;
							GlobalVariables.lastUnlockedCharacterIndex = GlobalVariables.characterLocks.Length - 1;
						}
					}
					
					break;
					
				case "unlock_items" :
					if(prodPrice != string.Empty)
					{
						GlobalVariables.allItemsPrice = prodPrice;
					}
					else
					{
						GlobalVariables.allItemsPrice = GlobalVariables.defaultAllItemsPrice;
					}
					
					if(prodBought == "true")
					{
						GlobalVariables.allItemsOwned = true;
						PlayerPrefs.SetString("svealatke", "dabome");
						PlayerPrefs.Save();
					}
					else
					{
						if(PlayerPrefs.GetString("svealatke") == "dabome")
						{
							GlobalVariables.allItemsOwned = true;
						}
					}
					
					break;
					
				case "full_game" :
					if(prodPrice != string.Empty)
					{
						GlobalVariables.fullGamePrice = prodPrice;
					}
					else
					{
						GlobalVariables.fullGamePrice = GlobalVariables.defaultFullGamePrice;
					}
					
					// Owning the full game grants and persists the other three products as well.
					// Unlike those products, a false report here does not consult a saved
					// preference.
					if(prodBought == "true")
					{
						GlobalVariables.fullGameOwned = true;
						GlobalVariables.allLevelsOwned = true;
						GlobalVariables.allItemsOwned = true;
						GlobalVariables.removeAdsOwned = true;
						GlobalVariables.lastUnlockedCharacterIndex = GlobalVariables.characterLocks.Length - 1;
						PlayerPrefs.SetString("citavaigra", "braobate");
						PlayerPrefs.SetString("svinivoi", "jeste");
						PlayerPrefs.SetString("svealatke", "dabome");
						PlayerPrefs.SetString("nemareklama", "tacno");
						PlayerPrefs.Save();
					}
					
					break;
					
				case "full_game_discount" :
					if(prodPrice != string.Empty)
					{
						GlobalVariables.specialOfferPrice = prodPrice;
					}
					else
					{
						GlobalVariables.specialOfferPrice = GlobalVariables.defaultSpecialOfferPrice;
					}
					
					if(prodBought == "true")
					{
						GlobalVariables.fullGameOwned = true;
						GlobalVariables.allLevelsOwned = true;
						GlobalVariables.allItemsOwned = true;
						GlobalVariables.removeAdsOwned = true;
						GlobalVariables.lastUnlockedCharacterIndex = GlobalVariables.characterLocks.Length - 1;
						PlayerPrefs.SetString("citavaigra", "braobate");
						PlayerPrefs.SetString("svinivoi", "jeste");
						PlayerPrefs.SetString("svealatke", "dabome");
						PlayerPrefs.SetString("nemareklama", "tacno");
						PlayerPrefs.Save();
					}
					
					break;
			}
		}
	}
	
	void CantBuyPopUp()
	{
		// Requires a Canvas object with a MenuManager in the current scene.
		GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpDialogTitleText("InApp Currently Not Available");
		GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpDialogCustomMessageText("This InApp purchase is not available at this moment. Thank you for understanding.");
	}
	
	public void BuyInApp(string ID)
	{
		if(canBuyInApp)
		{
			try
			{
				// Calls the Java method BuyInApp on UnityPlayer.currentActivity with the product
				// ID. The using blocks release the Java references, and any exception, such as one
				// raised when not running on Android, is only logged.
				using(AndroidJavaClass  UnityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					using(AndroidJavaObject  Activity = UnityClass.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						Activity.Call("BuyInApp", new object[1]{ID.ToString()});
					}
				}
			}
			catch{
				Debug.Log("Error Contacting Android - BuyInApp! " + ID);
			}
		}
		else
		{
			// Without canBuyInApp the request never reaches Android. The error popup uses the
			// dialog references bound in OnLevelWasLoaded.
			dialogMessage.text = "Service unavailable, please try again later!";
			dialogTitle.text = "Connection error!";
			GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpMenu(dialogPopup);
			Debug.Log("Can't buy in-app! " + ID);
		}
	}
}
