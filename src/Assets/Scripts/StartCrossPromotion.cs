using UnityEngine;
using UnityEngine.UI;

// On the main menu's cross-promotion holder (MainMenu/AnimationHolder/CrossPromotionHolder) and, as ExitCrossPromotion, on the exit panel's: shows the maker's other apps in the selected language.
// Layout (set in the scene): appsHolder's child i is app i of CrossPromotion.xml, with a Text child "AppName".
public class StartCrossPromotion : MonoBehaviour {
	public Transform appsHolder;

	public void RefreshAppNames(){
		for (int i = 0; i < appsHolder.childCount && i < CrossPromotion.Instance.crossPromotionData.Count; i++) {
			appsHolder.GetChild (i).Find ("AppName").GetComponent<Text> ().text = CrossPromotion.Instance.crossPromotionData [i].appNameTranslations [LanguageManager.selectedLanguage];
		}
	}
}
