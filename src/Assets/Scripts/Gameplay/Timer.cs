/*
 * Updates the on-screen clock every frame according to GameplayManager's pause flag and mode,
 * counting down in time attack mode and up otherwise, and shows it as mm:ss. miliseconds runs on a
 * 0 to 100 scale fed by Time.deltaTime*100, so one full sweep equals one second. AddTime moves the
 * clock and renormalises minutes and seconds. When the countdown takes minutes below zero, the
 * text is pinned to 00:00 and GameplayManager.GameOver is called once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {
	public Text timer;
	
	public float minutes;
	public float seconds;
	
	float miliseconds;
	
	public bool gameOver;
	
	string secondsString;
	string milisecondsString;
	
	public bool gameoverCalled;
	public bool gamePaused;
	
	public static Timer instance;
	
	public bool countDownFiveSec;
	void Awake(){
		gameoverCalled = false;
		gamePaused = false;
		gameOver = false;
		countDownFiveSec = false;
		instance = this;
	}
	
	public void AddTime(float sec){
		seconds += sec;
		
		// For example, 50 seconds plus 75 gives 125, so minutes gains 2 and seconds becomes 5.
		if (seconds >= 60) {
			minutes += Mathf.Floor (seconds / 60);
			seconds = seconds % 60;
		}else if (seconds <= 0 && minutes + Mathf.Floor (seconds / 60) >= 0){
			minutes += Mathf.Floor (seconds / 60);
			seconds -= Mathf.Floor (seconds / 60) * 60;
		}else if (seconds <= 0){
			minutes = 0;
			seconds = 0;
		}
	}
	void Update () {
		if (!GameplayManager.gameplayManager.gamePaused && GameplayManager.gameplayManager.gameMode == (int)GlobalEnums.GameModes.TimeAttackMode) { // If we're in time attack mode
			// Each time the hundredths run out, one second is taken, and at 0 seconds a minute is
			// borrowed. At 0:00 this drives minutes to -1, which triggers game over below.
			if (miliseconds <= 0) {
				if (seconds <= 0) {
					minutes --;
					seconds = 59;
				} else if (seconds >= 0) {
					seconds --;
				}
				miliseconds = 100;
			}
			miliseconds -= Time.deltaTime*100;
			if (seconds < 10){
				secondsString = "0" + seconds.ToString();
			}else{
				secondsString = seconds.ToString();
			}
		
			if (seconds < 5 && minutes < 1) {
				Color tempColor = timer.color;
				tempColor.r = 1; tempColor.g = 0; tempColor.b = 0;
				timer.color = tempColor;
				// countDownFiveSec is reset only in Awake, so the bump animation and the sound
				// fire only once per Timer.
				if (!countDownFiveSec){
					countDownFiveSec = true;
					timer.GetComponent<Animator>().Play("TimerBump", 0, 0f);
					SoundManager.Instance.Play_LastFiveSeconds();
				}
			} else {
				Color tempColor = timer.color;
				tempColor.r = 1; tempColor.g = 1; tempColor.b = 1;
				timer.color = tempColor;
			}
			
			if (miliseconds < 10) {
				milisecondsString = "0" + ((int)miliseconds).ToString ();
			} else {
				milisecondsString = ((int)miliseconds).ToString ();
			}
		
			if (minutes >= 0) {
				if (minutes < 10) {
					timer.text = "0" + minutes.ToString () + ":" + secondsString;
				} else {
					timer.text = minutes.ToString () + ":" + secondsString;
				}
			} else {
				timer.text = "00:00";
				if (!gameoverCalled) {
					gameOver = true;
					timer.GetComponent<Animator>().StopPlayback();
					GameplayManager.gameplayManager.GameOver ();
					gameoverCalled = true;
				}
			}
		} else if (!GameplayManager.gameplayManager.gamePaused && GameplayManager.gameplayManager.gameMode != (int)GlobalEnums.GameModes.TimeAttackMode) { // If we're in standard gameplay or any other mode besides time attack
			if (miliseconds >= 100) {
				// At 59 seconds the count rolls over to the next minute instead of showing 60.
				if (seconds >= 59) {
					minutes ++;
					seconds = 0;
				} else if (miliseconds >= 100) {
					seconds ++;
				}
				miliseconds = 0;
			}
			miliseconds += Time.deltaTime*100;
			if (seconds < 10){
				secondsString = "0" + seconds.ToString();
			}else{
				secondsString = seconds.ToString();
			}
			
			if (miliseconds < 10) {
				milisecondsString = "0" + ((int)miliseconds).ToString ();
			} else {
				milisecondsString = ((int)miliseconds).ToString ();
			}
			
			if (minutes < 10) {
				timer.text = "0" + minutes.ToString () + ":" + secondsString;
			} else {
				timer.text = minutes.ToString () + ":" + secondsString;
			}
		}
	}
}
