/*
 * Holds game-wide settings and player progress in static fields that other scripts read and write
 * directly. Awake resets per-session state and allocates the fixed-size arrays. It then fills them
 * by parsing a bundled XML resource and merging it with values saved in PlayerPrefs, so it has to
 * run before anything reads these fields. Per-world level points and stars live in memory as lists
 * and are written back as packed strings by SaveLevelPointsAndStarsToPrefs. The other methods
 * forward analytics and platform queries to the Android activity through the Java bridge and
 * ignore any failure, while two public setters store the placement ID and the store flag.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class GlobalVariables : MonoBehaviour {
	public static int selectedWorld;
	public static int selectedLevel;
	
	public static int lastPlayedWorld;
	public static int lastPlayedLevel;
	
	public static bool quitGame;
	
	public static string applicationID;

	public static int gameMode;
	
	public static int hiddenObjectsNumber;
	
	public static int numberOfOfferedObjectsForSearching;
	
	public static float hintCountDownTime;
	
	public static float timeAttackModeTime;
	
	public static string lastTwoObjects;
	
	public static int basicPointsValue;
	public static int hintCost;
	public static int coins;
	
	public static int maxBonusMultiplier;
	public static int bonusTime;

	public static int coinsForWatchedVideo;
	public static int coinsForFacebookPageLike;

	/// <summary>
	/// Five values each, indexed 0 to 4 from the star1 to star5 attributes of the XML level node
	/// whose ID equals the digit in the field name; the arrays are allocated in Awake.
	/// </summary>
	public static int[] starValuesLevel1;
	public static int[] starValuesLevel2;
	public static int[] starValuesLevel3;
	public static int[] starValuesLevel4;
	public static int[] starValuesLevel5;
	
	/// <summary>
	/// Coin prices from the star1 to star5 attributes of the fillstarcoins node, one per index.
	/// </summary>
	public static int[] fillStarPrices;
	public static int[] hiddenObjectsByDifficulty;
	
	/// <summary>
	/// These three arrays are indexed by world in XML document order, and each list holds one entry
	/// per level of that world.
	/// </summary>
	public static List<int>[] levelTypes;
	public static List<int> [] levelPoints;
	public static List<int> []levelStars;

	/// <summary>
	/// One entry per world, taken from that world node's starsrequirement attribute.
	/// </summary>
	public static int[] worldRequirements;
	
	public static string worldLevelUnlock;
	
	public static bool alreadyEnteredLevelSelectPhase;
	
	public static bool playLoadingDepartAnimation;

	public static string sceneToLoad;

	public static int totalPlayerStars;
	public static bool oneLevelFinished;

	public static bool notificationsOn;

	public static bool tutorialCompletedRegular;
	public static bool tutorialCompletedTimeAttack;
	public static bool tutorialCompletedPictures;
	public static bool tutorialCompletedSilhouettes;
	public static bool tutorialCompletedAnagram;
	public static bool tutorialCompletedFlashlight;
	public static bool tutorialCompletedSceneParts;
	public static bool tutorialCompletedFindTheDifference;
	public static bool tutorialCompletedMosaicGame;
	public static bool tutorialCompletedMemoryGame;

	public static bool isTablet;

	public static bool isAmazon;

	public static GlobalVariables globalVariables;

	public static string nativeAdPlacementID = null;
	
	void Awake(){
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		quitGame = false;
		sceneToLoad = string.Empty;
		alreadyEnteredLevelSelectPhase = false;
		playLoadingDepartAnimation = false;
		selectedLevel = 0;
		selectedWorld = 0;
		lastPlayedWorld = 0;
		lastPlayedLevel = 0;
		lastTwoObjects = string.Empty;
		worldLevelUnlock = string.Empty;
		// The arrays have to exist before ParseXMLForStarValues writes into them by index, and
		// allocating them here drops any values left from an earlier Awake.
		starValuesLevel1 = new int[5];
		starValuesLevel2 = new int[5];
		starValuesLevel3 = new int[5];
		starValuesLevel4 = new int[5];
		starValuesLevel5 = new int[5];
		fillStarPrices = new int[5];
		hiddenObjectsByDifficulty = new int[3];
		
		applicationID = Application.bundleIdentifier;
		ParseXMLForStarValues ();
		
		// Rating dialog PlayerPrefs setup
		if (!PlayerPrefs.HasKey ("AlreadyRated")) {
			// On first launch all rating keys start at 0.
			PlayerPrefs.SetInt ("AlreadyRated", 0);
			PlayerPrefs.SetInt ("SecondEnter", 0);
			PlayerPrefs.SetInt ("Rate1", 0);
			PlayerPrefs.SetInt ("Rate2", 0);
			PlayerPrefs.SetInt ("Rate3", 0);
			PlayerPrefs.Save ();
		} else {
			// On every later launch SecondEnter is forced to 7, and it is saved only when the
			// stored value differs.
			if (PlayerPrefs.GetInt("SecondEnter") != 7){
				PlayerPrefs.SetInt("SecondEnter", 7);
				PlayerPrefs.Save();
			}
		}

		// Notifications default to on and are stored as 1; after that, any stored value other than
		// 1 reads as off.
		if (!PlayerPrefs.HasKey ("NotificationsOn")) {
			notificationsOn = true;
			PlayerPrefs.SetInt ("NotificationsOn", 1);
			PlayerPrefs.Save ();
		} else {
			if (PlayerPrefs.GetInt("NotificationsOn") == 1){
				notificationsOn = true;
			}else{
				notificationsOn = false;
			}
		}
		
		if (!PlayerPrefs.HasKey ("AlreadyLiked")) {
			PlayerPrefs.SetInt ("AlreadyLiked", 0);
			PlayerPrefs.Save ();
		}
		
		isTablet = IsTablet ();
		
		oneLevelFinished = false;
		
		// Only the first instance is stored in globalVariables, yet every instance calls
		// DontDestroyOnLoad and survives scene loads.
		if (globalVariables == null) {
			globalVariables = this;
		}
		DontDestroyOnLoad(this);
		
		// A tutorial counts as completed when its key exists at all, whatever value it holds;
		// these flags are only ever set to true here.
		if (PlayerPrefs.HasKey("TutorialCompletedRegular")){
			tutorialCompletedRegular = true;
		}
		if (PlayerPrefs.HasKey("TutorialCompletedTimeAttack")){
			tutorialCompletedTimeAttack = true;
		}
		if (PlayerPrefs.HasKey("TutorialCompletedPictures")){
			tutorialCompletedPictures = true;
		}
		if (PlayerPrefs.HasKey("TutorialCompletedSilhouettes")){
			tutorialCompletedSilhouettes = true;
		}
		if (PlayerPrefs.HasKey("TutorialCompletedAnagram")){
			tutorialCompletedAnagram = true;
		}
		if (PlayerPrefs.HasKey("TutorialCompletedFlashlight")){
			tutorialCompletedFlashlight = true;
		}
		if (PlayerPrefs.HasKey("TutorialCompletedSceneParts")){
			tutorialCompletedSceneParts = true;
		}
		if (PlayerPrefs.HasKey("TutorialCompletedFindTheDifference")){
			tutorialCompletedFindTheDifference = true;
		}
		if (PlayerPrefs.HasKey("TutorialCompletedMosaicGame")){
			tutorialCompletedMosaicGame = true;
		}
		if (PlayerPrefs.HasKey("TutorialCompletedMemoryGame")){
			tutorialCompletedMemoryGame = true;
		}
		// These calls return nothing to this code; nativeAdPlacementID and isAmazon change only
		// through SetNativePlacementID and SetAndroidStore.
		SetPlacementIDFromNative ();
		SetIsAmazonFromNative ();
	}
	
	public void ParseXMLForStarValues(){
		// The resource must exist and hold valid XML. A null asset throws on txt.text, and so does
		// any missing node or attribute or non-numeric value parsed below.
		TextAsset txt = (TextAsset)Resources.Load ("WorldLevelStarsPoints");
		XmlDocument doc = new XmlDocument ();
		doc.LoadXml (txt.text);
		
		XmlNodeList starsList = doc.SelectNodes ("levelstarspoints/level");
		
		foreach (XmlNode node in starsList) {
			// Only IDs "1" to "5" are stored and others are skipped; a repeated ID overwrites the
			// values read earlier.
			switch(node.Attributes["ID"].Value){
			case "1":
				starValuesLevel1[0] = int.Parse(node.Attributes["star1"].Value);
				starValuesLevel1[1] = int.Parse(node.Attributes["star2"].Value);
				starValuesLevel1[2] = int.Parse(node.Attributes["star3"].Value);
				starValuesLevel1[3] = int.Parse(node.Attributes["star4"].Value);
				starValuesLevel1[4] = int.Parse(node.Attributes["star5"].Value);
				break;
			case "2":
				starValuesLevel2[0] = int.Parse(node.Attributes["star1"].Value);
				starValuesLevel2[1] = int.Parse(node.Attributes["star2"].Value);
				starValuesLevel2[2] = int.Parse(node.Attributes["star3"].Value);
				starValuesLevel2[3] = int.Parse(node.Attributes["star4"].Value);
				starValuesLevel2[4] = int.Parse(node.Attributes["star5"].Value);
				break;
			case "3":
				starValuesLevel3[0] = int.Parse(node.Attributes["star1"].Value);
				starValuesLevel3[1] = int.Parse(node.Attributes["star2"].Value);
				starValuesLevel3[2] = int.Parse(node.Attributes["star3"].Value);
				starValuesLevel3[3] = int.Parse(node.Attributes["star4"].Value);
				starValuesLevel3[4] = int.Parse(node.Attributes["star5"].Value);
				break;
			case "4":
				starValuesLevel4[0] = int.Parse(node.Attributes["star1"].Value);
				starValuesLevel4[1] = int.Parse(node.Attributes["star2"].Value);
				starValuesLevel4[2] = int.Parse(node.Attributes["star3"].Value);
				starValuesLevel4[3] = int.Parse(node.Attributes["star4"].Value);
				starValuesLevel4[4] = int.Parse(node.Attributes["star5"].Value);
				break;
			case "5":
				starValuesLevel5[0] = int.Parse(node.Attributes["star1"].Value);
				starValuesLevel5[1] = int.Parse(node.Attributes["star2"].Value);
				starValuesLevel5[2] = int.Parse(node.Attributes["star3"].Value);
				starValuesLevel5[3] = int.Parse(node.Attributes["star4"].Value);
				starValuesLevel5[4] = int.Parse(node.Attributes["star5"].Value);
				break;
			default:
				break;
			}
		}

		basicPointsValue = int.Parse (doc.SelectSingleNode ("levelstarspoints/basicpoints").Attributes ["value"].Value);
		numberOfOfferedObjectsForSearching = int.Parse (doc.SelectSingleNode ("levelstarspoints/objectsofferedininterface").Attributes ["value"].Value);
		// float.Parse uses the current culture, so the decimal separator it accepts follows the
		// device locale.
		hintCountDownTime = float.Parse (doc.SelectSingleNode ("levelstarspoints/hintbuttonanimationtime").Attributes ["value"].Value);
		timeAttackModeTime = float.Parse (doc.SelectSingleNode ("levelstarspoints/timeattacktime").Attributes ["value"].Value);
		hintCost = int.Parse (doc.SelectSingleNode ("levelstarspoints/hintcost").Attributes ["value"].Value);
		maxBonusMultiplier = int.Parse (doc.SelectSingleNode ("levelstarspoints/maxbonusmultiplier").Attributes ["value"].Value);
		bonusTime = int.Parse (doc.SelectSingleNode ("levelstarspoints/bonustimeduration").Attributes ["value"].Value);
		coinsForWatchedVideo = int.Parse (doc.SelectSingleNode ("levelstarspoints/coinsforwatchedvideo").Attributes ["value"].Value);
		coinsForFacebookPageLike = int.Parse (doc.SelectSingleNode ("levelstarspoints/coinsforfacebooklike").Attributes ["value"].Value);

		fillStarPrices [0] = int.Parse (doc.SelectSingleNode ("levelstarspoints/fillstarcoins").Attributes ["star1"].Value);
		fillStarPrices [1] = int.Parse (doc.SelectSingleNode ("levelstarspoints/fillstarcoins").Attributes ["star2"].Value);
		fillStarPrices [2] = int.Parse (doc.SelectSingleNode ("levelstarspoints/fillstarcoins").Attributes ["star3"].Value);
		fillStarPrices [3] = int.Parse (doc.SelectSingleNode ("levelstarspoints/fillstarcoins").Attributes ["star4"].Value);
		fillStarPrices [4] = int.Parse (doc.SelectSingleNode ("levelstarspoints/fillstarcoins").Attributes ["star5"].Value);

		// Only the first three comma-separated values are read: "5,8,12" gives 5, 8 and 12, extra
		// entries are ignored, and fewer than three throws.
		string[] tempHiddenObjectsDifficulty = doc.SelectSingleNode ("levelstarspoints/hiddenobjectnumberbydifficulty").Attributes ["value"].Value.Split(',');

		for (int i = 0; i < hiddenObjectsByDifficulty.Length; i++) {
			hiddenObjectsByDifficulty [i] = int.Parse (tempHiddenObjectsDifficulty [i]);
		}

		// The XML start value is used only when no coin count has been saved; after that the saved
		// count wins.
		if (!PlayerPrefs.HasKey ("Coins")) {
			coins = int.Parse (doc.SelectSingleNode ("levelstarspoints/startcoinsnumber").Attributes ["value"].Value);
			PlayerPrefs.SetInt ("Coins", coins);
			PlayerPrefs.Save ();
		} else {
			coins = PlayerPrefs.GetInt ("Coins");
		}

		starsList = doc.SelectNodes ("levelstarspoints/world"); // This is when we check how many worlds are in the XML
		// counter is the world's zero-based position in document order and forms the suffix of its
		// PlayerPrefs keys, so reordering world nodes reassigns saved progress.
		int counter = 0;
		
		levelTypes = new List<int>[starsList.Count]; // The levels for all worlds and specifically their gamemode (regular, time attack, anagram, silhouettes)
		levelPoints = new List<int>[starsList.Count]; // The levels and the points for every one of them
		levelStars = new List<int>[starsList.Count]; // The levels and the stars for every one of them
		
		worldRequirements = new int[starsList.Count];
		
		foreach (XmlNode node in starsList) {
			// The types attribute sets the level count: "0,1,0" gives three levels with types 0, 1
			// and 0.
			string[] arrayTypes = node.Attributes["types"].Value.Split(',');
			levelTypes[counter] = new List<int>();
			
			levelStars[counter] = new List<int>();
			levelPoints[counter] = new List<int>();
			
			for (int i = 0; i < arrayTypes.Length; i++) {
				levelTypes[counter].Add(int.Parse(arrayTypes[i]));
			}
			
			// One "0" per level joined by commas, such as "0,0,0" for three levels; it is written
			// only when missing and is not loaded into memory here.
			if (!PlayerPrefs.HasKey("Difficulties_World" + counter.ToString())){
				string difficulties = string.Empty;
				for (int i = 0; i < arrayTypes.Length; i++){
					if (i < arrayTypes.Length - 1){
						difficulties += "0,";
					}else{
						difficulties += "0";
					}
				}
				PlayerPrefs.SetString("Difficulties_World" + counter.ToString(), difficulties);
				PlayerPrefs.Save();
			}
			
			// Each level is stored as "points,stars", and levels are joined by '#'. With three
			// levels, world 0 starts as "0,0#0,-1#0,-1" and every other world as "0,-1#0,-1#0,-1".
			if (!PlayerPrefs.HasKey("StarsPoints_World"+counter.ToString())){
				string starsPointsBaked = string.Empty;
				for (int i = 0; i < arrayTypes.Length; i++){
					// Only the first level of world 0 starts with 0 stars; every other level
					// starts at -1.
					switch(counter){
					case 0:
						if (i < arrayTypes.Length-1){
							if (i == 0){
								starsPointsBaked += "0,0#";
								levelPoints[counter].Add(0);
								levelStars[counter].Add(0);
							}else{
								starsPointsBaked += "0,-1#";
								levelPoints[counter].Add(0);
								levelStars[counter].Add(-1);
							}
						}else
						{
							starsPointsBaked += "0,-1";
							levelPoints[counter].Add(0);
							levelStars[counter].Add(-1);
						}
						break;
					default:
						if (i < arrayTypes.Length-1){
							starsPointsBaked += "0,-1#";
							levelPoints[counter].Add(0);
							levelStars[counter].Add(-1);
						}else
						{
							starsPointsBaked += "0,-1";
							levelPoints[counter].Add(0);
							levelStars[counter].Add(-1);
						}
						break;
					}
				}
				PlayerPrefs.SetString("StarsPoints_World"+counter.ToString(), starsPointsBaked);
				PlayerPrefs.Save();
			}
			else
			{
				// On later runs the level count comes from the saved string rather than from
				// types, so these lists can differ in length from levelTypes if the XML gains
				// levels.
				string[] tempLevelsNumbers = PlayerPrefs.GetString("StarsPoints_World"+counter.ToString()).Split('#');
				for (int i = 0; i < tempLevelsNumbers.Length; i++){
					string[] tempPointsAndStars = tempLevelsNumbers[i].Split(',');
					levelPoints[counter].Add(int.Parse(tempPointsAndStars[0]));
					levelStars[counter].Add(int.Parse(tempPointsAndStars[1]));
				}
			}
			worldRequirements[counter] = int.Parse(node.Attributes["starsrequirement"].Value);
			counter++;
		}
		
		// Only positive star values are summed, so 0 and -1 add nothing: stars 3, -1 and 2 give 5.
		totalPlayerStars = 0;
		for (int i = 0; i < levelStars.Length; i++) {
			for(int j = 0; j < levelStars[i].Count; j++){
				if (levelStars[i][j] > 0){
					totalPlayerStars += levelStars[i][j];
				}
			}
		}
	}
	
	/// <summary>
	/// Rebuilds each world's "points,stars#..." string from the in-memory lists, the same format
	/// the parser reads, and saves after each world.
	/// </summary>
	public void SaveLevelPointsAndStarsToPrefs(){
		for (int i = 0; i < levelPoints.Length; i++) {
			string starsPointsBaked = string.Empty;
			for (int j = 0; j < levelPoints[i].Count; j++){
				if (j < levelPoints[i].Count-1){
					// levelStars[i] is indexed up to levelPoints' count, so both lists of a world
					// have to stay the same length.
					starsPointsBaked += levelPoints[i][j].ToString()+","+levelStars[i][j]+"#";
				}else
				{
					starsPointsBaked += levelPoints[i][j].ToString()+","+levelStars[i][j];
				}
			}
			PlayerPrefs.SetString("StarsPoints_World"+i.ToString(), starsPointsBaked);
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// The three arguments are joined with '#', so ("Win", "Level", "3") is sent as "Win#Level#3";
	/// any exception, such as one from a missing Java method, is discarded.
	/// </summary>
	public void FlurryEvent(string eventName, string key, string parameter){
		try{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
					jo.Call("FlurryEvent", eventName+"#"+key+"#"+parameter);
				}
			}
		}catch{}
	}
	
	/// <summary>
	/// Sends only the event name to a separate activity method.
	/// </summary>
	public void FlurryEvent(string eventName){
		try{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
					jo.Call("FlurryEventEmpty", eventName);
				}
			}
		}catch{}
	}
	
	/// <summary>
	/// ("Unlock", "2", "5") is sent as "Unlock#World,2#Level,5".
	/// </summary>
	public void LevelUnlockedFlurryEvent(string eventName, string world, string level){
		try{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
					jo.Call("LevelUnlockedFlurryEvent", eventName+"#World,"+world+"#Level,"+level);
				}
			}
		}catch{}
	}
	
	public void SetNativePlacementID(string id){
		nativeAdPlacementID = id;
	}
	
	public void SetPlacementIDFromNative () {
		try{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
					jo.Call("SetFacebookPlacementInUnity");
				}
			}
		}catch{}
	}
	
	/// <summary>
	/// Screen pixels divided by dpi give inches; for example, 1080 by 1920 at 480 dpi is 2.25 by 4
	/// inches, a diagonal of about 4.59, so this returns false because the threshold is 6 inches.
	/// </summary>
	public static bool IsTablet() {
		try {
			// A dpi of 0 means the density is unknown, so returning early avoids dividing by zero.
			if (Screen.dpi == 0) return false;
			float screenWidthInches = Screen.width / Screen.dpi;
			float screenHeightInches = Screen.height / Screen.dpi;
			double screenDiagonalInches = Mathf.Sqrt (Mathf.Pow (screenWidthInches, 2) + Mathf.Pow (screenHeightInches, 2));
			return screenDiagonalInches >= 6;
		} catch (UnityException) {
			return false;
		}
	}
	
	public void SetIsAmazonFromNative () {
		try{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
					jo.Call("CheckAndroidStore");
				}
			}
		}catch{}
	}
	
	/// <summary>
	/// Only the exact string "true" sets the flag; "True", any other text or null falls through to
	/// false.
	/// </summary>
	public void SetAndroidStore(string isStoreAmazon){
		switch (isStoreAmazon){
			case "true":
				isAmazon = true;
				break;
			case "false":
				isAmazon = false;
				break;
			default:
				isAmazon = false;
				break;
		}
	}
}
