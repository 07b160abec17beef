// The Unity host's part for the menu scripts: it makes the scenes in code, with the objects and
// references the scripts look up, loads Intro, then runs one command a line from standard input:
//   <object> <method> [argument]   SendMessage to that active object (a button, an animation event,
//                                  or the Android side's UnitySendMessage)
//   wait <seconds>                 frames of 1/60 s
//   load <scene>                   a scene load, as the engine does it
//   show <object>                  that object and its children, with each component's state
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Holds the last scene reported, so each change prints exactly one "loaded" line.
	/// </summary>
	static string scene;

	public static void Main()
	{
		Start();
		string line;
		while ((line = Console.ReadLine()) != null)
			Command(line);
	}

	public static void Start()
	{
		// The order gives the build index passed to OnLevelWasLoaded: Intro 0, Splash 1, MainScene
		// 2, HospitalSelect 3, Level 4. Splash and Level stay empty, and HospitalSelect is the
		// menus plus a BackButton.
		SceneManager.SetBuildList(("Intro", Intro), ("Splash", () => { }), ("MainScene", Menus),
			("HospitalSelect", () => { Menus(); new GameObject("BackButton").AddComponent<Button>(); }), ("Level", () => { }));
		// Goes through Command so the load runs inside a frame and its "Scene Intro loaded" line
		// is printed.
		Command("load Intro");
	}

	public static void Command(string line)
	{
		// Splits into at most three parts, so the argument keeps any spaces it has.
		string[] words = line.Trim().Split(' ', 3);
		// The lookup happens before the blank-line check and finds only active objects. For "show"
		// the object is the second word.
		GameObject target = GameObject.Find(words.Length == 2 && words[0] == "show" ? words[1] : words[0]);
		if (words[0] == "")
			return;
		// Parsed with the invariant culture, so "0.3" reads the same everywhere. For example, 0.3
		// s gives 18 frames, and zero or a negative time runs none.
		if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
		{
			for (int frames = (int)Math.Round(seconds * 60); frames > 0; frames--)
				Frame();
		}
		else if (words.Length == 2 && words[0] == "load")
		{
			// This only marks the scene as pending. The frame below builds it, so the scene exists
			// when the command returns.
			SceneManager.LoadScene(words[1]);
			Frame();
		}
		else if (words.Length == 2 && words[0] == "show")
		{
			if (target == null)
				Console.WriteLine("No active object " + words[1]);
			else
				Show(target.transform, "");
		}
		else if (target != null && words.Length > 1)
			target.SendMessage(words[1], words.Length > 2 ? words[2] : null);
		else
			Console.WriteLine("Unknown object or command: " + line);
	}

	static void Frame()
	{
		SceneManager.RunFrame();
		if (Application.loadedLevelName != scene)
			Console.WriteLine("Scene " + (scene = Application.loadedLevelName) + " loaded");
	}

	static void Show(Transform node, string indent)
	{
		string states = string.Join("; ", node.gameObject.GetComponents<Component>().Select(Describe).Where(s => s != null));
		Console.WriteLine(indent + node.name + (node.gameObject.activeSelf ? "" : " (inactive)") + (states == "" ? "" : ": " + states));
		for (int i = 0; i < node.childCount; i++)
			Show(node.GetChild(i), indent + "  ");
	}

	static string Describe(Component component)
	{
		switch (component)
		{
			// A position is shown only when it has moved off the origin.
			case RectTransform rect: return rect.anchoredPosition.x == 0 && rect.anchoredPosition.y == 0 ? null : "position " + rect.anchoredPosition;
			case Text text: return "Text \"" + text.text + "\"";
			case Image image: return "Image " + (image.enabled ? "enabled" : "disabled") + " fill " + image.fillAmount.ToString(CultureInfo.InvariantCulture) + (image.sprite == null ? "" : " sprite " + image.sprite.name);
			case Button button: return "Button " + (button.enabled ? "enabled" : "disabled");
			case Animator animator: return "Animator state \"" + animator.currentState + "\" IsOpen " + animator.GetBool("IsOpen");
			case CanvasGroup group: return "CanvasGroup blocksRaycasts " + group.blocksRaycasts;
			case AudioSource sound: return "AudioSource" + (sound.isPlaying ? " played" : "");
			case MonoBehaviour script: return script.GetType().Name;
			default: return null;
		}
	}

	static void Intro()
	{
		StartInterstitialIntro intro = new GameObject("Intro").AddComponent<StartInterstitialIntro>();
		intro.progressBar = Child<Image>(intro, "ProgressBar");
		// Starts empty, whereas Image defaults to full.
		intro.progressBar.fillAmount = 0;
		intro.blackBg = Child<Image>(intro, "BlackBg");
		// Stays hidden until the start interstitial is shown.
		intro.blackBg.enabled = false;
		new GameObject("ZenvirixAndroidInApps").AddComponent<ZenvirixAndroidInApps>();
	}

	static void Menus()
	{
		MenuManager canvas = new GameObject("Canvas").AddComponent<MenuManager>();
		canvas.loadingHolder = Child<CanvasGroup>(canvas, "LoadingHolder").gameObject;
		canvas.loadingHolder.SetActive(false);
		Menu dialog = Popup(canvas, "DialogPopup");
		canvas.dialogTitle = Child<Text>(dialog, "Title");
		canvas.dialogMessage = Child<Text>(dialog, "Message");
		canvas.disabledObjects = new GameObject[5];
		// Only slot 4, the dialog, is filled; the other four stay null.
		canvas.disabledObjects[4] = dialog.gameObject;
		Menu bought = Popup(canvas, "InAppBoughtPopUp");

		ShopManager shop = new GameObject("ShopManager").AddComponent<ShopManager>();
		shop.removeAdsPriceHolder = PriceHolder(shop, "RemoveAds");
		shop.allLevelsPriceHolder = PriceHolder(shop, "AllLevels");
		shop.allItemsPriceHolder = PriceHolder(shop, "AllItems");
		shop.fullGamePriceHolder = PriceHolder(shop, "FullGame");
		shop.specialOfferPriceText = Child<Text>(shop, "SpecialOfferPrice");
		shop.shopXButton = Child<Button>(shop, "XButton").gameObject;
		shop.soundButton = Child<Button>(shop, "SoundButton").gameObject;
		shop.inappBoughtPopUp = bought.gameObject;
		shop.inappImageHolder = Child<Image>(bought, "Icon");
		shop.inappNameHolder = Child<Text>(bought, "Name");
		shop.removeAdsInappIcon = new Sprite { name = "RemoveAdsIcon" };
		shop.allLevelsInappIcon = new Sprite { name = "AllLevelsIcon" };
		shop.allItemsInappIcon = new Sprite { name = "AllItemsIcon" };
		shop.fullGameInappIcon = new Sprite { name = "FullGameIcon" };

		LevelSelectManager levels = new GameObject("LevelSelect").AddComponent<LevelSelectManager>();
		levels.scrollRectHolder = Node(levels, "ScrollHolder");
		levels.listOfLevels = new List<GameObject>();
		levels.characterPositions = new Vector3[9];
		levels.particles = new GameObject[9];
		for (int i = 0; i < 9; i++)
		{
			Animator character = Child<Animator>(levels.scrollRectHolder.transform, "Character" + i);
			Child<Image>(character, "LockImage");
			levels.particles[i] = Node(character, "Particle");
			levels.listOfLevels.Add(character.gameObject);
			// Characters are placed 400 apart, so Character2 sits at -800. That is the scroll the
			// tests expect for selected index 2.
			levels.characterPositions[i] = new Vector3(-400 * i, 0, 0);
		}
		levels.homeButton = Child<Button>(levels, "HomeButton").gameObject;
		levels.soundButton = Child<Button>(levels, "SoundButton").gameObject;
		levels.currentLevelParticle = Node(levels, "CurrentLevelParticle");
		levels.clickBlocker = Node(levels, "ClickBlocker");
		// Stays inactive until a selection turns it on.
		levels.clickBlocker.SetActive(false);
		levels.nativeAdHolders = new FacebookNativeAdMask[2];
		for (int i = 0; i < 2; i++)
		{
			levels.nativeAdHolders[i] = Child<FacebookNativeAdMask>(levels, "NativeAd" + i);
			// Tagged NativeAd so that FindGameObjectsWithTag finds both holders while they are
			// active.
			levels.nativeAdHolders[i].gameObject.tag = "NativeAd";
			levels.nativeAdHolders[i].gameObject.AddComponent<FacebookNativeAd>();
		}

		SoundManager sounds = new GameObject("SoundManager").AddComponent<SoundManager>();
		foreach (string sound in new[] { "CharacterUnlockedSound", "CharacterSelected", "WrongFruitBlenderedSound", "BigParticle" })
			Child<AudioSource>(sounds, sound);
	}

	/// <summary>A hidden panel with its Menu, and offsets left from the editor that Menu zeroes.</summary>
	static Menu Popup(Component parent, string name)
	{
		Menu popup = Child<Menu>(parent, name);
		popup.gameObject.AddComponent<Animator>();
		// The offsets are nonzero so a test can see Menu reset them to zero.
		popup.GetComponent<RectTransform>().offsetMin = popup.GetComponent<RectTransform>().offsetMax = new Vector2(20, 20);
		popup.gameObject.SetActive(false);
		return popup;
	}

	/// <summary>A product's button; under it the holder, with child 0 the price and child 1 the bought mark.</summary>
	static GameObject PriceHolder(Component shop, string product)
	{
		// Builds ShopManager/<product>Button/<product>Price, which holds Price and Bought; these
		// are the paths the purchase tests read.
		GameObject holder = Node(Child<Button>(shop, product + "Button"), product + "Price");
		Child<Text>(holder, "Price");
		Node(holder, "Bought").SetActive(false);
		return holder;
	}

	static GameObject Node(object parent, string name)
	{
		GameObject node = new GameObject(name);
		// The parent must be a GameObject or a Component. Anything else throws
		// InvalidCastException, and null throws NullReferenceException.
		node.transform.parent = parent is GameObject o ? o.transform : ((Component)parent).transform;
		return node;
	}

	static T Child<T>(object parent, string name) where T : Component, new()
	{
		return Node(parent, name).AddComponent<T>();
	}
}
