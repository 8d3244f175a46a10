/*
 * Keeps one persistent sound player. Awake keeps a single instance and reads both switches, which
 * default to on. The Play_ methods route every effect through PlaySound and each music through
 * PlayMusic, and these check the matching switch.
 */
using UnityEngine;

// The game's sounds and its two musics, one AudioSource each (set in the scene, clip and looping music included).
// Effects play while soundOn == 1, the musics while musicOn == 1; both are saved by the on/off buttons.
public class SoundManager : MonoBehaviour {
	public static SoundManager Instance;
	public static int soundOn;
	public static int musicOn;

	public AudioSource buttonClick, addCoins, hintClicked, hintInactive, correctClick, wrong, lastFiveSeconds;
	public AudioSource levelFinished, winStar, levelSelected, levelUnlock, lockedWorldClick;
	public AudioSource menuMusic, gameplayMusic;

	void Awake(){
		if (Instance != null && Instance != this) {
			Destroy (gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad (gameObject);
		// Only the value 1 plays: an unsaved key gives 1, and any other saved value mutes.
		soundOn = PlayerPrefs.HasKey ("SoundOn") ? PlayerPrefs.GetInt ("SoundOn") : 1;
		musicOn = PlayerPrefs.HasKey ("MusicOn") ? PlayerPrefs.GetInt ("MusicOn") : 1;
	}

	void PlaySound(AudioSource source){
		if (soundOn == 1) {
			// Play on a source that is already playing restarts its clip, so quick repeats cut
			// each other off.
			source.Play ();
		}
	}

	void PlayMusic(AudioSource source){
		// The isPlaying check keeps a repeated call from restarting a music that is already
		// running.
		if (musicOn == 1 && !source.isPlaying) {
			source.Play ();
		}
	}

	public void Play_ButtonClick(){ PlaySound (buttonClick); }
	public void Play_AddCoins(){ PlaySound (addCoins); }
	public void Play_HintClicked(){ PlaySound (hintClicked); }
	public void Play_HintInactive(){ PlaySound (hintInactive); }
	public void Play_CorrectClick(){ PlaySound (correctClick); }
	public void Play_Wrong(){ PlaySound (wrong); }
	public void Play_LastFiveSeconds(){ PlaySound (lastFiveSeconds); }
	public void Play_LevelFinished(){ PlaySound (levelFinished); }
	public void Play_WinStar(){ PlaySound (winStar); }
	public void Play_LevelSelected(){ PlaySound (levelSelected); }
	public void Play_LevelUnlock(){ PlaySound (levelUnlock); }
	public void Play_LockedWorldClick(){ PlaySound (lockedWorldClick); }

	public void Play_MenuMusic(){ PlayMusic (menuMusic); }
	/// <summary>
	/// Stopping ignores musicOn, so a music can always be stopped.
	/// </summary>
	public void Stop_MenuMusic(){ menuMusic.Stop (); }
	public void Play_GameplayMusic(){ PlayMusic (gameplayMusic); }
	public void Stop_GameplayMusic(){ gameplayMusic.Stop (); }
}
