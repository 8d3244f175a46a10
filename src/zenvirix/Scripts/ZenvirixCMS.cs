/*
 * Connects the game, in both directions, to ad and server features hosted in the Android activity.
 * Outgoing requests each look up UnityPlayer.currentActivity and call one of its Java methods by
 * name, passing ids as text, and catch any exception. Replies arrive as single strings in the
 * one-argument handlers. Most handlers split that text on '#' into a status and an id, then log it
 * or drive the level-select or gameplay popups and the saved coin total. Shared state lives in
 * static flags and id constants, and the object outlives scene loads.
 */
using UnityEngine;
using System.Collections;

public class ZenvirixCMS : MonoBehaviour {

    #region ALERT
    // ALERTs
    public const string coinsVideoReward = "6";
	/// <summary>
	/// The reward ids are string constants so they can serve as case labels for the id parsed from
	/// a reply. They go through int.Parse when they are sent back out.
	/// </summary>
	public const string doubleCoinsVideoReward = "9";
    #endregion

    #region ADS
    /// <summary>
    /// These are placement ids sent to the Java side. InterstitialStatus compares reply ids against
    /// exitInterstitial in its ToString form, so a reply id of "5" matches it.
    /// </summary>
    public static int gameOverInterstitial = 2;
	public static int pauseInterstitial = 3;
	public static int forcePauseInterstitial = 4;
    public static int exitInterstitial = 5;
	public static int startButtonInterstitial = 8;
	public static int pauseBanner = 7;
	#endregion

	#region Other
	/// <summary>
	/// These are set by SetOptionIDByButton and SetFieldIDByButton and read by
	/// GetValueFromServerByButton. Each stays null until its setter runs.
	/// </summary>
	string optionID;
	string fieldID;
    /// <summary>
    /// Only OnCMSReady writes this flag: "true" sets it, "false" clears it, and any other reply
    /// leaves it unchanged.
    /// </summary>
    public static bool CMSinitialized = false;
    #endregion

    private static ZenvirixCMS instance;
    /// <summary>
    /// On first use it finds a ZenvirixCMS in the loaded scenes and caches it. It returns null
    /// while none exists and searches again on the next access.
    /// </summary>
    public static ZenvirixCMS Instance
	{
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(ZenvirixCMS)) as ZenvirixCMS;
			}
			return instance;
		}
	}

	/// <summary>
	/// bannerReady becomes true on a "Ready" reply to BannerStatus, and nothing in this class sets
	/// it back to false.
	/// </summary>
	public static bool bannerReady = false;
	public static bool bannerVisible = false;
	public string bannerHeight;

    public static GameObject itemForUnlocking;
    public string videoRewardedMessage;

	// ON START
    void Awake()
    {
        // bannerHeight restarts at the text "0" whenever this object wakes.
        bannerHeight = "0";
        // Renaming the object to the class name gives it a fixed name for messages addressed to a
        // GameObject by name. DontDestroyOnLoad then keeps the object, and its string handlers,
        // alive across scene changes.
        gameObject.name = GetType().Name;
        DontDestroyOnLoad(gameObject);
    }

	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// Joins the three values into one '#'-separated argument, so ("Level", "id", "3") is sent as
	/// "Level#id#3". Any exception is swallowed without a log.
	/// </summary>
	public void FlurryEvent(string eventName, string key, string parameter)
	{
		try
		{
			// AndroidJavaClass and AndroidJavaObject hold JNI references, so both sit in using
			// blocks and are released as soon as the call returns. Every bridge method below
			// repeats this pattern.
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				javaObject.Call("FlurryEvent", eventName + "#" + key + "#" + parameter);
			}
		}
		catch {}
	}
	#region CMS LOGIC

	//  Is CMS ready
	void OnCMSReady(string msg)
	{
		switch (msg)
		{
		case "true":
			Debug.Log("CMS je inicijalizovan :)");
			CMSinitialized = true;
			break;
		case "false":
			Debug.Log("Doslo je do greske, CMS jos uvek nije inicijalizovan!");
			CMSinitialized = false;
			break;
		default:
			Debug.Log("GRESKA. Lose prosledjena poruka f-ji OnCMSReady");
			break;
		}
	}

	void ShowMessage(string msg)
	{
		Debug.Log("showMessage " + msg);
	}

	// Returned value from server function
	void ReturnedValueFromServer(string msg)
	{
		// Expects "value#optionID#fieldID", for example "42#10#83". Only option 10 with field 83
		// is recognized, and it is only logged. Fewer than three parts throws
		// IndexOutOfRangeException, and a value containing '#' pushes the ids into the wrong
		// slots.
		string[] result = msg.Split('#');
		string receivedValue = result[0];
		string js_optionID = result[1];
		string js_fieldID = result[2];

		switch (js_optionID)
		{
		case "10":
			switch (js_fieldID)
			{
			case "83":
				Debug.Log("Procitana vrednost sa servera je: "+receivedValue + " , za optionID: "+js_optionID + " , za fieldID: "+js_fieldID);
				break;
			default:
				Debug.Log("GRESKA. Lose prosledjena field_ID f-ji ReturnedValueFromServer iz Native dela");
				break;
			}
			break;
		default:
			Debug.Log("GRESKA. Lose prosledjena option_ID f-ji ReturnedValueFromServer iz Native dela");
			break;
		}
	}

	// BANNER status
	void BannerStatus(string message)
	{
		// Only "Ready" changes state; "NotReady" is logged and does not clear bannerReady.
		switch (message)
		{
		case "Ready":
			Debug.Log("BANNER READY");
            bannerReady = true;
			break;
		case "NotReady":
			Debug.Log("BANNER UNAVAILABLE");
			break;
		default:
			Debug.Log("GRESKA. Lose prosledjena poruka f-ji BannerStatus");
			break;
		}
	}

	// Video Reward status
	public void VideoRewardStatus(string fullMessage)
	{
		// Message parsing
		string[] parsedMessage = fullMessage.Split('#');
		// Replies have the form "status#id", so "Reward#6" gives message "Reward" and iD "6". A
		// reply without '#' throws IndexOutOfRangeException on parsedMessage[1]. The id is matched
		// first, then the status.
		string message = parsedMessage[0];
		string iD = parsedMessage[1];

		switch (iD)
		{
			case coinsVideoReward:
				switch (message)
				{
					case "Ready":
						Debug.Log("VIDEO IS READY ID " + iD);
						// For the coins reward, a "Ready" reply immediately requests playback, so
						// the availability check also triggers the video.
						ShowVideoReward(int.Parse(ZenvirixCMS.coinsVideoReward));
					break;

					case "NotReady":
						// Scene index 1 is treated as level select and any other index as
						// gameplay. The matching watch-video popup is closed before the
						// not-available popup is queued.
						if (Application.loadedLevel == 1)
						{
							LevelSelectManager.levelSelectManager.menuManager.ClosePopUpMenu(LevelSelectManager.levelSelectManager.watchVideoPopup);
						}
						else
						{
							GameplayManager.gameplayManager.menuManager.ClosePopUpMenu(GameplayManager.gameplayManager.watchVideoPanel);
						}
						// The not-available popup opens from a coroutine 0.2 seconds after the
						// close call, not in the same frame.
						StartCoroutine(ShowAppropriateVideoNotAvailablePopup());
						Debug.Log("VIDEO IS NOT READY ID " + iD);
					break;

					case "Started":
						Debug.Log("VIDEO AD STARTED");
					break;

					case "Ended":
						Debug.Log("VIDEO AD ENDED");
					break;

					case "Reward":
						Debug.Log("VIDEO AD REWARD");
						// The fixed coinsForWatchedVideo amount is added and the new total is
						// saved under "Coins" before any UI is touched. The saved reward therefore
						// does not depend on the UI steps that follow.
						GlobalVariables.coins += GlobalVariables.coinsForWatchedVideo;
						PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
						PlayerPrefs.Save();
						if (Application.loadedLevel == 1)
						{
							LevelSelectManager.levelSelectManager.menuManager.ClosePopUpMenu(LevelSelectManager.levelSelectManager.watchVideoPopup);
							LevelSelectManager.levelSelectManager.coinsNumber.text = GlobalVariables.coins.ToString();
							LevelSelectManager.levelSelectManager.StartCoroutine(LevelSelectManager.levelSelectManager.ShowPlusCoinsAnimation());
                        }
                        else
                        {
                        	GameplayManager.gameplayManager.menuManager.ClosePopUpMenu(GameplayManager.gameplayManager.watchVideoPanel);
                        	GameplayManager.gameplayManager.StartCoroutine(GameplayManager.gameplayManager.ShowPlusCoinsAnimation());
                        	// Only the gameplay path clears gamePaused.
                        	GameplayManager.gameplayManager.gamePaused = false;
						}
						GlobalVariables.globalVariables.FlurryEvent("VideoRewardClicked");
						SoundManager.Instance.Play_AddCoins();
					break;

					default:
						Debug.Log("Losa poruka prosledjena VideoADAlert-u za ID: "+ iD);
					break;
				}
			break;
			case doubleCoinsVideoReward:
				switch (message)
				{
					case "Ready":
						Debug.Log("VIDEO IS READY ID " + iD);
						// The double-coins button on the game-over panel becomes visible only
						// after a "Ready" reply. This branch always goes through GameplayManager,
						// whatever scene is loaded.
						GameplayManager.gameplayManager.gameOverPanel.transform.Find("AnimationHolder/PopupFinishBody/DoubleCoinsHolder").gameObject.SetActive(true);
					break;

					case "NotReady":
						Debug.Log("VIDEO IS NOT READY ID " + iD);
					break;

					case "Started":
						Debug.Log("VIDEO AD STARTED");
					break;

					case "Ended":
						Debug.Log("VIDEO AD ENDED");
					break;

					case "Reward":
						Debug.Log("VIDEO AD REWARD");
						// Adds coinsCollected once more and displays twice that amount. With 15
						// coins collected, 15 is added and both labels read 30, one with a leading
						// '+'.
						GlobalVariables.coins += GameplayManager.gameplayManager.coinsCollected;
						PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
						PlayerPrefs.Save();
						// Each Find path must match the panel hierarchy exactly; otherwise Find
						// returns null and the chained call throws.
						GameplayManager.gameplayManager.gameOverPanel.transform.Find("AnimationHolder/PopupFinishBody/DoubleCoinsHolder").GetComponent<Animator>().Play("DoubleCoinsButtonDepart", 0, 0);
						GameplayManager.gameplayManager.gameOverPanel.transform.Find("AnimationHolder/PopupFinishBody/+CoinsHolder").gameObject.SetActive(true);
						GameplayManager.gameplayManager.gameOverPanel.transform.Find("AnimationHolder/PopupFinishBody/+CoinsHolder/AnimationHolder/TextNumber").GetComponent<UnityEngine.UI.Text>().text = "+"+(GameplayManager.gameplayManager.coinsCollected * 2).ToString();
						GameplayManager.gameplayManager.gameOverPanel.transform.Find("AnimationHolder/PopupFinishBody/CoinsAndsStarsHolder/WoodenPart/CoinsRewardBG/NumberHolderC/TextNumber").GetComponent<UnityEngine.UI.Text>().text = (GameplayManager.gameplayManager.coinsCollected * 2).ToString();
						GlobalVariables.globalVariables.FlurryEvent("DoubleCoinsVideoRewardClicked");
						SoundManager.Instance.Play_AddCoins();
					break;

					default:
						Debug.Log("Losa poruka prosledjena VideoADAlert-u za ID: "+ iD);
					break;
				}
			break;
			default:
				// Any id other than the two reward constants is only logged.
				Debug.Log("Lose prosledjen ID " + iD + " VideoADAlert-u");
				break;
	    }
	}

	/// <summary>
	/// Opens the popup for whichever scene is loaded when the wait ends. WaitForSeconds uses scaled
	/// time, so while Time.timeScale is 0 the popup stays closed.
	/// </summary>
	IEnumerator ShowAppropriateVideoNotAvailablePopup()
	{
		yield return new WaitForSeconds(0.2f);
		if (Application.loadedLevel == 1)
		{
			LevelSelectManager.levelSelectManager.menuManager.ShowPopUpMenu(LevelSelectManager.levelSelectManager.videoNotAvailablePopup);
		}
		else
		{
			GameplayManager.gameplayManager.menuManager.ShowPopUpMenu(GameplayManager.gameplayManager.videoNotAvailablePanel);
		}
	}


	public void RewardPlayerAfterVideoWatched(string id)
	{

	}
	 
	// Reklama status
	void ADstatus(string fullMessage)
	{
		
		// Message parsing
		string[] parsedMessage = fullMessage.Split('#');
		// Uses the same "status#id" format as the other handlers, but ADstatus only logs, whatever
		// the status.
		string message = parsedMessage[0];
		string iD = parsedMessage[1];

		switch (message)
		{
			case "Ready":
				Debug.Log("Reklama sa ID: " + iD + " je spremna");
			break;

			case "NotReady":
				Debug.Log("Reklama sa ID: " + iD + " nije spremna");
			break;

			default:
				Debug.Log("GRESKA. Lose prosledjena poruka f-ji ADstatus");
			break;
		}
	}

	// Interstitial status
	void InterstitialStatus(string fullMessage)
	{
		// Message parsing
		string[] parsedMessage = fullMessage.Split('#');
		// Only the exit interstitial triggers an action: "Ready#5" shows it and "NotReady#5" quits
		// the application. Every other id is only logged.
		string message = parsedMessage[0];
		string iD = parsedMessage[1];
		
		// Check if Ready or NotReady
		switch (message)
		{
			case "Ready":
				if (iD == exitInterstitial.ToString())
				{
					ShowInterstitial(exitInterstitial);
				}
				Debug.Log("Interstitial sa ID-jem: " + iD + " je dostupan");
			break;

			case "NotReady":
				if (iD == exitInterstitial.ToString())
				{
					// If this interstitial is for exit, and is not available, then exit game
					Application.Quit();
				}
				Debug.Log("Interstitial sa ID-jem: " + iD + " nije dostupan");
			break;

			default:
				Debug.Log("GRESKA. Lose prosledjena poruka f-ji InterstitialStatus");
			break;
		}
	}

	// Stickee status
	void StickeeStatus(string fullMessage)
	{
		// Message parsing
		string[] parsedMessage = fullMessage.Split('#');
		// A "Ready" reply shows the stickee ad with the id it named, so "Ready#3" calls
		// ShowStickeeAds(3). A non-numeric id makes int.Parse throw FormatException.
		string message = parsedMessage[0];
		string iD = parsedMessage[1];
		
		// Check if Ready or NotReady
		switch (message)
		{
			case "Ready":
				Debug.Log("StickeeAd sa ID-jem: " + iD + " je dostupan");
				ShowStickeeAds(int.Parse(iD));
				break;
		
			case "NotReady":
				Debug.Log("StickeeAd sa ID-jem: " + iD + " nije dostupan");
				break;
		
			default:
				Debug.Log("GRESKA. Lose prosledjena poruka f-ji InterstitialStatus");
				break;
		}
	}

	void CurrentTime(string date)
	{
		// Only logs the date text it receives; nothing stores or parses it.
		Debug.Log("Trenutno vreme na serveru je: " + date);
	}

	/// <summary>
	/// Returns nothing to the caller; bannerReady changes only when BannerStatus receives "Ready".
	/// </summary>
	public void IsBannerAvailable(int ID)
	{
		try
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				javaObject.Call("IsBannerAvailable", ID.ToString());
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}

	public void ShowBanner (int ID)
	{
		try
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// The id goes out as decimal text, so 7 becomes "7". Neither ShowBanner nor
				// HideBanner changes bannerVisible.
				javaObject.Call("ShowBanner",ID.ToString());
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}

	public void HideBanner()
	{
		try
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				javaObject.Call("HideBanner");
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}

	public void IsInterstitialAvailable(int ID)
	{
		try
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				javaObject.Call("IsInterstitialAvailable", ID.ToString());
			}
		}
		catch
		{
			// Unlike the other bridge calls, a failure here calls Application.Quit for any id, not
			// only exitInterstitial.
			Application.Quit();
			Debug.Log("IsInterstitialAvailable:   " + ID);
		}
	}
	
	/// <summary>
	/// InterstitialStatus also calls this for the exit id; a failure is logged along with the id.
	/// </summary>
	public void ShowInterstitial(int ID)
	{
		try
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				javaObject.Call("ShowInterstitial", ID.ToString());
			}
		}catch{
			Debug.Log("ShowInterstitial:   " + ID);
		}
	}

	public void ShowStartInterstitial(int ID)
	{
		try
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				javaObject.Call("ShowStartInterstitial", ID.ToString());
			}
		}catch{
			Debug.Log("ShowStartInterstitial:   " + ID);
		}
	}

	// Video Reward

	public void IsVideoRewardAvailable(int ID)
	{
		try
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				javaObject.Call("IsVideoRewardAvailable", ID.ToString());
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}

	/// <summary>
	/// VideoRewardStatus calls this on a coins "Ready" reply, and other callers can call it too.
	/// </summary>
	public void ShowVideoReward(int ID)
	{
		try
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				javaObject.Call("ShowVideoReward", ID.ToString());
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}
	 
	// Stickee
	public void ShowStickeeAds(int ID)
	{
		try
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				javaObject.Call("ShowStickeeAds", ID.ToString());
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}
	 
	public void HideStickeeAds(int ID)
	{
		try
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// Both hiding and showing pass the id, so each stickee ad is addressed by its own
				// id.
				javaObject.Call("HideStickeeAds", ID.ToString());
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}
	 
	public void IsStickeeAdsAvailable(int ID)
	{
		try
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				javaObject.Call("IsStickeeAdsAvailable", ID.ToString());
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}

	// GET current time from server
	public void GetCurrentTimeFromServer()
	{
		try
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// Takes no arguments and returns nothing; CurrentTime only logs whatever date text
				// it receives.
				javaObject.Call("GetCurrentTimeFromServer");
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}

	// GET field value from server
	public void GetValueFromServer(int serverOptionID, int serverFieldID)
	{
		try
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// Sends both ids as text to the lower-case Java method getValueFromServer, so (10,
				// 83) becomes "10" and "83". That is the one pair ReturnedValueFromServer
				// recognizes.
				javaObject.Call("getValueFromServer", serverOptionID.ToString(), serverFieldID.ToString());
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}

	public void GetValueFromServerByButton()
	{
		try
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
	        	// Reads the ids stored by the two setters below. If either setter has not run,
	        	// calling ToString on null throws NullReferenceException, and the catch logs it as
	        	// a contact error.
	        	javaObject.Call("getValueFromServer", optionID.ToString(), fieldID.ToString());
			}
       }catch{
        Debug.Log("Error Contacting Android!");     
       }
    }

    // Setter of optionID - treba nam da bismo dohvacali sifru od neke stranice
    public void SetOptionIDByButton(int option_ID)
    {
		// Stores the id as text, so 10 becomes "10".
		optionID = option_ID.ToString();
    }

    // Setter of fieldID - treba nam da bismo dohvacali sifru od editova u zaglavlju strane
    public void SetFieldIDByButton(int field_ID)
    {
		fieldID = field_ID.ToString();
    }

    // Check if advertising ready
    public void IsADreadyForActionForID(int ID)
    {
		try
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// Returns nothing; this class records no readiness, and ADstatus only logs status
				// replies.
				javaObject.Call("IsADreadyForActionForID", ID.ToString());
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}

	public void ShowChartboostAd()
	{
		try
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject javaObject = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// Unlike the other show calls, this one passes no id.
				javaObject.Call("ShowChartboostAd");
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}

	#endregion Zenvirix_Logic
}
