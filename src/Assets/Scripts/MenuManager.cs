using UnityEngine;

// On the menus' root of a scene. The menus (set in the scene) are active when it loads, so that lookups by
// GameObject.Find see them; Start leaves only currentMenu shown, and a popup opened before it (the second rate ask).
// Popups show over the current menu.
public class MenuManager : MonoBehaviour {
	public GameObject currentMenu;
	public GameObject[] menus;
	public bool popupOpened;
	GameObject openedPopup;

	void Start(){
		// Back from a level (it plays the loading depart animation), the menu opens on the level selection
		if (GlobalVariables.playLoadingDepartAnimation && transform.Find ("LevelSelect") != null) {
			currentMenu = transform.Find ("LevelSelect").gameObject;
		}
		foreach (GameObject menu in menus) {
			menu.SetActive (menu == currentMenu || menu == openedPopup);
		}
	}

	public void ShowMenu(GameObject menu){
		if (currentMenu != null && currentMenu != menu) {
			currentMenu.SetActive (false);
		}
		menu.SetActive (true);
		currentMenu = menu;
	}

	public void ShowPopUpMenu(GameObject popup){
		popup.SetActive (true);
		popupOpened = true;
		openedPopup = popup;
	}

	public void ClosePopUpMenu(GameObject popup){
		popup.SetActive (false);
		popupOpened = false;
	}

	public void RateButtonClicked(){
		if (GlobalVariables.isAmazon) {
			Application.OpenURL ("amzn://apps/android?p=" + GlobalVariables.applicationID);
		} else {
			Application.OpenURL ("market://details?id=" + GlobalVariables.applicationID);
		}
	}
}
