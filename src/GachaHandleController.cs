/*
 * Plays the AudioSource at the given index of _sounds.
 */
using UnityEngine;

public class GachaHandleController : MonoBehaviour {
	public AudioSource[] _sounds;

	void PlaySound(int atIndex) {
		_sounds[atIndex].Play();
	}
}
