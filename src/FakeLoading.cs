using UnityEngine;

/// <summary>
/// The Splash scene's loading screen; the intro sets showFakeLoading before it loads Splash.
/// </summary>
public class FakeLoading : MonoBehaviour
{
	public static bool showFakeLoading;
}
