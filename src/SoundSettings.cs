/*
 * Declares a MonoBehaviour component that has no fields or behavior.
 */
using UnityEngine;

public class SoundSettings : MonoBehaviour {
}
