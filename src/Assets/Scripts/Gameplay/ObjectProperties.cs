using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectProperties : MonoBehaviour {
	public string objectName; // Must be named when making the levels, do not rename the prefab afterwards
	
	public int translationIndex;
	public string translation;
	public string anagram;
	
	public Vector3 objectPosition;
	
	public Animator animator;
	
	public AudioClip soundIdle; // Sound from the usual noise the object makes
	public AudioClip soundClick; // Sound from when the player clicks the object
	
	public ParticleSystem particleIdle; // Particle system from the idle state
	public ParticleSystem particleClick; // Particle system from the click state
	
	public Sprite  objectSprite;
	
	public bool isSilhouette;
	public float idleSoundPlayTimeDelay;
	/// <summary>
	/// GlobalVariables.gameMode must already be set when this object wakes, because the anagram is
	/// only made in Anagram mode.
	/// </summary>
	void Awake(){
		translation = LanguageManager.Instance.words[translationIndex];
		if (GlobalVariables.gameMode == (int)GlobalEnums.GameModes.Anagram) {
			anagram = MakeAnagram (translation);
			// The comparison is case-sensitive, and MakeAnagram capitalises each word's first
			// letter before shuffling.
			while (anagram.Equals(translation)){
				anagram = MakeAnagram (translation);
			}
		}
		objectPosition = transform.position;
		if (soundIdle != null) {
			PlayIdleSound ();
		}
		name = objectName; // Setting the name in the inspector doesn't work
	}
	
	public void PlayIdleSound (){
		StartCoroutine ("PlayIdleSoundCoroutine");
	}
	
	public void StopIdleSoundCoroutine(){
		StopCoroutine ("PlayIdleSoundCoroutine");
	}
	
	/// <summary>
	/// Restarts itself after each play, so the sound repeats every idleSoundPlayTimeDelay seconds.
	/// Stopping by name works because it is started by name.
	/// </summary>
	public IEnumerator PlayIdleSoundCoroutine(){
		yield return new WaitForSeconds(idleSoundPlayTimeDelay);
		if (SoundManager.soundOn == 1){
			transform.Find ("AnimationHolder/AudioHolder").GetComponent<AudioSource> ().Play ();
		}
		StartCoroutine ("PlayIdleSoundCoroutine");
	}
	/// <summary>
	/// Shuffles letters within each word and keeps word order and single spaces. The capital can
	/// land anywhere, so "red car" may give "dRe aCr".
	/// </summary>
	public string MakeAnagram(string s){
		string[] splitWords = s.Split (' ');
		string toReturn = string.Empty;
		
		List<string> currentWordLetters = new List<string> ();
		
		for (int i = 0; i < splitWords.Length; i++) {
			for (int j = 0; j < splitWords[i].Length; j++) {
				if (j == 0) {
					currentWordLetters.Add (splitWords [i] [j].ToString ().ToUpper ());
				} else {
					currentWordLetters.Add (splitWords [i] [j].ToString ());
				}
			}
					
			while (currentWordLetters.Count > 0) {
				int random = Random.Range (0, currentWordLetters.Count);
				toReturn += currentWordLetters [random];
				currentWordLetters.RemoveAt (random);
			}
			if (i < splitWords.Length - 1) {
				toReturn += " ";
			}
		}
		
		return toReturn;
	}
}
