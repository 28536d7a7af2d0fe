/*
 * Plays the assigned AudioSource from the start whenever a button calls PlayButtonClicked.
 */
using UnityEngine;

public class ButtonAudioSource : MonoBehaviour {
	
	public AudioSource audioSource;

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void PlayButtonClicked() {
		audioSource.Play ();
	}
}
