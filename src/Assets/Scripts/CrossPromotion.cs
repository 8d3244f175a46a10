using UnityEngine;
using System.Xml;
using System.Collections.Generic;

// The maker's other apps, from Resources/CrossPromotion.xml: each app's name by language code, its icon and store link.
public class CrossPromotion : MonoBehaviour {
	public class AppData {
		public Dictionary<string, string> appNameTranslations = new Dictionary<string, string> ();
		public Texture2D appIcon;
		public string link;
	}

	public static CrossPromotion Instance;
	public List<AppData> crossPromotionData = new List<AppData> ();

	void Awake(){
		if (Instance != null && Instance != this) {
			Destroy (gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad (gameObject);

		TextAsset txt = (TextAsset)Resources.Load ("CrossPromotion");
		XmlDocument doc = new XmlDocument ();
		doc.LoadXml (txt.text);
		foreach (XmlNode node in doc.SelectNodes ("crosspromotion/app")) {
			AppData app = new AppData ();
			app.link = node.Attributes ["link"].Value;
			app.appIcon = new Texture2D (128, 128); // blank: the icons are art the game does not ship here
			foreach (XmlNode name in node.ChildNodes) {
				app.appNameTranslations [name.Name] = name.InnerText;
			}
			crossPromotionData.Add (app);
		}
	}
}
