/*
 * Plays the object's AudioSource clip every timeDelay seconds, starting after one delay, while
 * sound is on; a missing source or clip skips playback.
 */
using UnityEngine;

public class ObjectSound : MonoBehaviour {
	AudioSource audioSource;
	
	public float timeDelay;
	
	void Awake(){
		if (GetComponent<AudioSource> () != null) {
			audioSource = GetComponent<AudioSource>();
		}
		InvokeRepeating ("PlayAudioAfterDelay", timeDelay, timeDelay);
	}
	
	public void PlayAudioAfterDelay(){
		if (audioSource != null && audioSource.clip != null && SoundManager.soundOn == 1) {
			audioSource.Play ();
		}
	}
}
