using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharacterSelectTests : GameTest
{
	/// <summary>
	/// characterLocks[i] holding names[i] marks character i as unlocked, which is how the tests
	/// below set it.
	/// </summary>
	static string[] names = { "ja", "sugi", "bugi", "botko", "smotko", "tatko", "ratko", "bulatko", "bekrim" };

	static Vector2 Scroll()
	{
		return At("LevelSelect/ScrollHolder").GetComponent<RectTransform>().anchoredPosition;
	}

	[Fact]
	public void UnlockedCharactersLoseTheirLocksAndTheSelectedOneIsScrolledTo()
	{
		GlobalVariables.characterLocks[2] = "bugi";
		GlobalVariables.characterLocks[5] = "tatko";
		GlobalVariables.lastUnlockedCharacterIndex = 5;
		GlobalVariables.selectedCharacterIndex = 2;

		Run("load MainScene");

		for (int i = 0; i < 9; i++)
			Assert.Equal(i != 0 && i != 2 && i != 5, Locked(i));
		// Selected index 2 scrolls to characterPositions[2].x, which is -400 * 2.
		Assert.Equal(-800, Scroll().x);
		Assert.Equal(0, At("LevelSelect/HomeButton").GetComponent<RectTransform>().anchoredPosition.y);
		Assert.NotNull(At("LevelSelect/NativeAd0").GetComponent<FacebookNativeAdMask>());
	}

	[Fact]
	public void OwningAllLevelsOrNoAdsChangesTheScreen()
	{
		GlobalVariables.allLevelsOwned = true;
		GlobalVariables.removeAdsOwned = true;

		Run("load MainScene");

		for (int i = 0; i < 9; i++)
			Assert.False(Locked(i));
		Assert.Equal(-100, At("LevelSelect/HomeButton").GetComponent<RectTransform>().anchoredPosition.y);
		Assert.Equal(-100, At("LevelSelect/SoundButton").GetComponent<RectTransform>().anchoredPosition.y);
		Assert.Null(At("LevelSelect/NativeAd0").GetComponent<FacebookNativeAdMask>());
	}

	[Fact]
	public void NewCharacterUnlockPlaysThenRemovesTheLock()
	{
		GlobalVariables.characterLocks[3] = "botko";
		GlobalVariables.lastUnlockedCharacterIndex = 3;
		GlobalVariables.playCharacterUnlockAnimation = true;

		Run("load MainScene");
		Assert.True(Locked(3));
		// The scroll goes to the character being unlocked, index 3: -400 * 3 = -1200.
		Assert.Equal(-1200, Scroll().x);

		// At 1 s the sound has played, but the unlock animation has not started yet.
		Run("wait 1");
		Assert.True(Played("CharacterUnlockedSound"));
		Assert.Equal("", At("LevelSelect/ScrollHolder/Character3").GetComponent<Animator>().currentState);

		Run("wait 0.3");
		Assert.Equal("CharacterUnlocked", At("LevelSelect/ScrollHolder/Character3").GetComponent<Animator>().currentState);
		Assert.False(GlobalVariables.playCharacterUnlockAnimation);
		Assert.True(Locked(3));

		// By 2.3 s the lock is gone and the loading holder no longer blocks clicks.
		Run("wait 1");
		Assert.False(Locked(3));
		Assert.False(At("Canvas/LoadingHolder").GetComponent<CanvasGroup>().blocksRaycasts);
	}

	[Fact]
	public void SelectingAnUnlockedCharacterPlaysItAndLoadsTheLevel()
	{
		Run("load MainScene");
		string output = Run("LevelSelect SelectCharacter 0");

		Assert.True(Played("CharacterSelected"));
		Assert.Contains("ShowInterstitial 11", output);
		Assert.Contains("NativeAd1 RemoveAdCompletly", output);
		Assert.True(At("Canvas/LoadingHolder").GetComponent<CanvasGroup>().blocksRaycasts);
		Assert.Equal("CharacterSelected", At("LevelSelect/ScrollHolder/Character0").GetComponent<Animator>().currentState);
		Assert.True(At("LevelSelect/ClickBlocker").activeSelf);
		Assert.False(At("LevelSelect/ScrollHolder/Character4/Particle").activeSelf);

		// The level loads between 1.1 s and 1.3 s after the selection.
		Run("wait 1.1");
		Assert.Equal("MainScene", Application.loadedLevelName);
		Run("wait 0.2");
		Assert.Equal("Level", Application.loadedLevelName);
		Assert.True(GlobalVariables.playLoadingDepart);
	}

	[Fact]
	public void SelectingALockedCharacterOnlyShakesIt()
	{
		Run("load MainScene", "LevelSelect SelectCharacter 3", "wait 2");

		Assert.Equal("CharacterLocked", At("LevelSelect/ScrollHolder/Character3").GetComponent<Animator>().currentState);
		Assert.True(Played("WrongFruitBlenderedSound"));
		Assert.False(Played("CharacterSelected"));
		Assert.False(At("LevelSelect/ClickBlocker").activeSelf);
		Assert.Equal("MainScene", Application.loadedLevelName);
		// A locked character still becomes the selected index.
		Assert.Equal(3, GlobalVariables.selectedCharacterIndex);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	[InlineData(5)]
	[InlineData(6)]
	[InlineData(7)]
	[InlineData(8)]
	public void EachCharacterIsSelectableOnceUnlocked(int character)
	{
		GlobalVariables.characterLocks[character] = names[character];
		GlobalVariables.removeAdsOwned = true;
		// HospitalSelect builds the same menus, and removeAdsOwned rules out the interstitial.
		Run("load HospitalSelect");
		Assert.False(Locked(character));

		string output = Run("LevelSelect SelectCharacter " + character, "wait 1.3");

		Assert.DoesNotContain("ShowInterstitial", output);
		Assert.Equal("Level", Application.loadedLevelName);
	}

	[Fact]
	public void NativeAdsAreHiddenAndShownAgain()
	{
		Run("load MainScene");

		string hidden = Run("LevelSelect HideNativeAds");
		// Line endings are normalised so the two lines match on any platform.
		Assert.Contains("NativeAd0 StopCheckingVisibility\nNativeAd0 RemoveAdCompletly", hidden.Replace("\r", ""));
		Assert.Null(GameObject.Find("NativeAd1"));

		string shown = Run("LevelSelect ShowNativeAds");
		Assert.Contains("NativeAd1 StartCheckingVisibilityAfterDelay 0.5", shown);
	}
}

public class MenuTests : GameTest
{
	[Fact]
	public void PanelOpensThroughItsAnimatorAndClosesOnAnimationEvents()
	{
		Run("load MainScene", "ZenvirixAndroidInApps CantBuyPopUp");
		GameObject dialog = At("Canvas/DialogPopup");
		RectTransform rect = dialog.GetComponent<RectTransform>();

		Assert.Equal(new Vector2(0, 0), rect.offsetMin);
		Assert.Equal(new Vector2(0, 0), rect.offsetMax);
		Assert.True(dialog.GetComponent<Animator>().GetBool("IsOpen"));
		dialog.GetComponent<Animator>().SetBool("IsOpen", false);
		Assert.False(dialog.GetComponent<Menu>().IsOpen);

		// A name with no object is sent first. Only the existing NativeAd0 is then deactivated,
		// and the popup stays open.
		Run("DialogPopup DisableObject NoSuchObject", "DialogPopup DisableObject NativeAd0");
		Assert.False(At("LevelSelect/NativeAd0").activeSelf);
		Assert.True(dialog.activeSelf);

		Run("DialogPopup ResetObject");
		Assert.False(dialog.activeSelf);
	}
}
