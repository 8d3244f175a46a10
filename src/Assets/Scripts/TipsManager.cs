using UnityEngine;
using System.Xml;
using System.Collections.Generic;

// The loading tips in the selected language, from the <tip>s of Resources/Languages/<code>.xml.
public class TipsManager : MonoBehaviour {
	public List<string> tips = new List<string> ();

	void Start(){
		ParseTips (); // after LanguageManager's Awake has read the selected language
	}

	public void ParseTips(){
		TextAsset txt = (TextAsset)Resources.Load ("Languages/" + LanguageManager.selectedLanguage);
		XmlDocument doc = new XmlDocument ();
		doc.LoadXml (txt.text);
		tips.Clear ();
		foreach (XmlNode node in doc.SelectNodes ("language/tip")) {
			tips.Add (node.InnerText);
		}
	}
}
