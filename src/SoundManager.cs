using UnityEngine;

/// <summary>
/// Plays the scene's sounds: each is an AudioSource on a child named after it.
/// </summary>
public class SoundManager : MonoBehaviour
{
	private static SoundManager instance;

	void Awake()
	{
		instance = this;
	}

	public static void PlaySound(string soundName)
	{
		instance.transform.Find(soundName).GetComponent<AudioSource>().Play();
	}
}
