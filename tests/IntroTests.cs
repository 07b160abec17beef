/*
 * Checks the Intro scene's progress bar and start-interstitial handling by sending example
 * commands, then reading the bar, the printed output, static flags and the loaded level name.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class IntroTests : GameTest
{
	[Fact]
	public void ProgressBarFillsOverEightSecondsThenSplashLoadsWithFakeLoading()
	{
		Image bar = At("Intro/ProgressBar").GetComponent<Image>();
		// Two waits of 4.2 straddle the eight-second fill: the bar is about half full after the
		// first and full after the second.
		Run("wait 4.2");
		Assert.InRange(bar.fillAmount, 0.45f, 0.55f);

		string output = Run("wait 4.2");

		Assert.Equal(1, bar.fillAmount);
		Assert.Contains("CMSLoadingHidden", output);
		Assert.Contains("AppStartFinished", output);
		Assert.True(FakeLoading.showFakeLoading);
		Assert.Equal("Splash", Application.loadedLevelName);
	}

	[Fact]
	public void SpeedUpFillsTheBarInAboutASecond()
	{
		// The speed-up must finish the remaining fill within 1.2 more seconds.
		Run("wait 0.5", "Intro SpeedUp", "wait 1.2");

		Assert.Equal("Splash", Application.loadedLevelName);
	}

	[Fact]
	public void LoadedAdShowsTheStartInterstitialAndKeepsItOnResume()
	{
		ZenvirixCMS.Instance.adLoaded = true;

		string output = Run("wait 9", "Intro OnApplicationPause false");

		Assert.Contains("ShowStartInterstitial " + ZenvirixCMS.START_INTERSTITIAL_ID, output);
		Assert.DoesNotContain("CMSLoadingHidden", output);
		Assert.True(At("Intro/BlackBg").GetComponent<Image>().enabled);
		Assert.Equal("Intro", Application.loadedLevelName);
		Assert.True(ZenvirixCMS.Instance.adLoaded);
	}

	[Fact]
	public void ResumingFromAPauseDropsALoadedUnshownAd()
	{
		ZenvirixCMS.Instance.adLoaded = true;

		// Pausing alone keeps the unshown ad. Only the later resume drops it, so the run goes on
		// to Splash.
		Run("Intro OnApplicationPause true");
		Assert.True(ZenvirixCMS.Instance.adLoaded);

		Run("Intro OnApplicationPause false", "wait 9");
		Assert.False(ZenvirixCMS.Instance.adLoaded);
		Assert.Equal("Splash", Application.loadedLevelName);
	}
}
