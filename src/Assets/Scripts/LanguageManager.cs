/*
 * Loads one language's strings at start and on each change. LoadLanguage reads the XML for
 * selectedLanguage, writes each text into its static field by reflection and rebuilds words. Awake
 * keeps a single instance across scenes and picks the saved code, and ChangeLanguage reloads
 * before it saves the code.
 */
using UnityEngine;
using System.Xml;

// The game's texts and the hidden objects' names in the selected language, from Resources/Languages/<code>.xml:
// every <text name="x"> sets the static field x, the <word>s are the names by translationIndex.
public class LanguageManager : MonoBehaviour {
	public static LanguageManager Instance;
	public static string selectedLanguage;

	public static string play, start, hiddenObjects, nameOfApplication, moreSimilarGames, selectYourLanguage, like;
	public static string english, french, german, russian, italian, spanish, portuguese, turkish;
	public static string dutch, danish, finnish, swedish, serbian, indonesian, ukrainian;
	public static string settings, language, notificationsON, notificationsOFF, resetAllTutorials;
	public static string areYouReadyForOurNewGames, yes, no, ok, rate, pleaseTakeMomentToReview, later;
	public static string pleaseTurnOnInternetConnection, noInternetConnection, downloadingContentForNewWorld, downloading;
	public static string watchVideoToGetMoreCoins, watchVideo, videoNotAvailable, installNow;
	public static string world, locked, youNeed3StarsToUnlockThisLevel, pointsToNextStar;
	public static string classic, timeAttack, hiddenPictures, silhouettes, jumbledWords, flashlight, sceneParts, findTheDifference, mosaic, memoryGame;
	public static string pause, resume, quit, pointsWon, coinsReward20, continue_, fillStar, doubleCoins, ready, go;

	public string[] words;

	void Awake(){
		if (Instance != null && Instance != this) {
			Destroy (gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad (gameObject);
		// With nothing saved, the code "en" is used.
		selectedLanguage = PlayerPrefs.HasKey ("Language") ? PlayerPrefs.GetString ("Language") : "en";
		LoadLanguage ();
	}

	public void ChangeLanguage(string code){
		selectedLanguage = code;
		// Loading comes before saving, so if the load throws, the saved code stays the old one.
		LoadLanguage ();
		PlayerPrefs.SetString ("Language", selectedLanguage);
		PlayerPrefs.Save ();
	}

	void LoadLanguage(){
		// selectedLanguage must name a text asset under Resources/Languages: Resources.Load gives
		// null otherwise, and txt.text then throws.
		TextAsset txt = (TextAsset)Resources.Load ("Languages/" + selectedLanguage);
		XmlDocument doc = new XmlDocument ();
		doc.LoadXml (txt.text);
		foreach (XmlNode node in doc.SelectNodes ("language/text")) {
			// Each name must match one of the public static fields above: GetField returns null
			// for any other name, and SetValue then throws.
			typeof(LanguageManager).GetField (node.Attributes ["name"].Value).SetValue (null, node.InnerText);
		}
		XmlNodeList wordList = doc.SelectNodes ("language/word");
		words = new string[wordList.Count];
		for (int i = 0; i < wordList.Count; i++) {
			words [i] = wordList [i].InnerText;
		}
	}
}
