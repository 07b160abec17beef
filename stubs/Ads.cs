// Stand-in for the ad SDK (the CMS with its banner and interstitials, and the native ads). No ad
// network is reached: each call prints one line, and adLoaded stays false unless a test sets it.
using UnityEngine;

public class ZenvirixCMS
{
    public const int START_INTERSTITIAL_ID = 0;
    public static ZenvirixCMS Instance = new ZenvirixCMS();
    public bool adLoaded;

    public void ShowInterstitial(int id)
    {
        Debug.Log("ZenvirixCMS ShowInterstitial " + id);
    }

    public void ShowStartInterstitial(int id)
    {
        Debug.Log("ZenvirixCMS ShowStartInterstitial " + id);
    }

    public void CMSLoadingHidden()
    {
        Debug.Log("ZenvirixCMS CMSLoadingHidden");
    }

    public void AppStartFinished()
    {
        Debug.Log("ZenvirixCMS AppStartFinished");
    }

    public void HideBanner()
    {
        Debug.Log("ZenvirixCMS HideBanner");
    }
}

/// <summary>The holder of a native ad. With no ad network, its visibility checks just show the holder again.</summary>
public class FacebookNativeAdMask : MonoBehaviour
{
    public void StopCheckingVisibility()
    {
        Debug.Log(name + " StopCheckingVisibility");
    }

    public void StartCheckingVisibilityAfterDelay(float delay)
    {
        Debug.Log(name + " StartCheckingVisibilityAfterDelay " + delay);
        gameObject.SetActive(true);
    }

    public void RemoveAdCompletly()
    {
        Debug.Log(name + " RemoveAdCompletly");
        gameObject.SetActive(false);
    }
}

public class FacebookNativeAd : MonoBehaviour
{
    public void RemoveAdCompletly()
    {
        Debug.Log(name + " native ad RemoveAdCompletly");
        gameObject.SetActive(false);
    }
}
