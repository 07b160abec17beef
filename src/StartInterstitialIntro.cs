/*
 * Fills a progress bar on the intro screen, then either shows the start interstitial or loads the
 * Splash scene. A coroutine fills the bar over timeout seconds, or faster after SpeedUp is called.
 * When the coroutine ends, HandleStartInterstitial uses ZenvirixCMS.adLoaded to pick the path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class StartInterstitialIntro : MonoBehaviour
{
	private static StartInterstitialIntro instance;
	/// <summary>
	/// Found lazily with FindObjectOfType on first access, and null if no instance is in the scene.
	/// </summary>
	public static StartInterstitialIntro Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(StartInterstitialIntro)) as StartInterstitialIntro;
			}
			return instance;
		}
	}

	public Image progressBar;
	public Image blackBg;

	public static float timeout = 8;
	public static float normalStep;
	public static float speedupStep;
	/// <summary>
	/// Shared by the coroutine and SpeedUp. It holds a fill fraction in normal mode and a per-frame
	/// increment after SpeedUp.
	/// </summary>
	public static float step = 0;

	private bool stopTimer;
	private bool speedUp;
    private bool interstitialCalled;

	void Start()
	{
		speedupStep = 0.017f;

		StartCoroutine("StartProgressBar");
	}

	IEnumerator StartProgressBar()
	{
		yield return new WaitForSeconds(0.2f);
		float currentTime = Time.time;

		// Normal mode sets fill to elapsed / timeout, so 4 s of 8 gives 0.5. After SpeedUp the
		// fill grows by 0.017 per frame, so from 0.5 it reaches 1 in 30 frames, since Image clamps
		// fillAmount to 1. The loop also ends once timeout has passed.
		while (Time.time - currentTime <= timeout && !stopTimer)
		{
			if (!speedUp)
			{
				step = (Time.time - currentTime) / timeout;
				progressBar.fillAmount = step;
			}
			else
			{
				progressBar.fillAmount += step;
			}

			if (progressBar.fillAmount == 1)
			{
				stopTimer = true;
			}
			yield return null;
		}

		progressBar.fillAmount = 1;
		HandleStartInterstitial();
	}

	public void SpeedUp()
	{
		speedUp = true;
		step = speedupStep;
	}

	void HandleStartInterstitial()
	{
		if (ZenvirixCMS.Instance.adLoaded)
		{
			interstitialCalled = true;
			blackBg.enabled = true;
			ZenvirixCMS.Instance.ShowStartInterstitial(ZenvirixCMS.START_INTERSTITIAL_ID);
		}
		else
		{
			ZenvirixCMS.Instance.CMSLoadingHidden();
			EnableFakeLoadingAndLoadSplash();
		}
	}

	public void EnableFakeLoadingAndLoadSplash()
	{
		FakeLoading.showFakeLoading = true;
		ZenvirixCMS.Instance.AppStartFinished();
		ZenvirixCMS.Instance.CMSLoadingHidden();
		Application.LoadLevel("Splash");
	}

	/// <summary>
	/// On resume, an ad that loaded but hasn't been shown is marked unloaded, so the end of the bar
	/// takes the Splash path.
	/// </summary>
	void OnApplicationPause(bool status)
	{
		if (status == false && ZenvirixCMS.Instance.adLoaded && interstitialCalled == false)
        {
            ZenvirixCMS.Instance.adLoaded = false;
        }
    }
}
