/*
 * Plays its sound on the first collision after GachaController sets _isEnabled, then clears the
 * flag.
 */
using UnityEngine;

public class Dish : MonoBehaviour {
	private AudioSource _konSound;

	public bool _isEnabled;
	
	void Start () {
		_konSound = GetComponent<AudioSource>();
	}
	
	void Update () {
		
	}

	void OnCollisionEnter(Collision collision)
	{
		//GachaController側でOKを待っている間はカプセルが当たる
		//その時に音を鳴らしてほしくないのでenableで制御
		if (_isEnabled) {
			_konSound.Play();
			_isEnabled = false;
		}
	}
}
