using UnityEngine;
using System.Collections.Generic;

// Flashlight mode (5), on flashLightHolder's first child: the light. It stays at the centre of the view (CameraZoom
// pans the camera while a finger rests near the screen's edge); a hidden object is lit while its position is
// within radius (world units) of the light. Only lit objects can be found.
public class FlashLightControler : MonoBehaviour {
	public float radius = 2f;
	public List<ObjectProperties> objectsInsideFlashlight = new List<ObjectProperties> ();
	public Vector3 hintObjectPosition;

	void Update () {
		Vector3 cameraPosition = Camera.main.transform.position;
		transform.position = new Vector3 (cameraPosition.x, cameraPosition.y, transform.position.z);

		objectsInsideFlashlight.Clear ();
		if (GameplayManager.gameplayManager == null || GameplayManager.gameplayManager.hiddenObjectsHolder == null)
			return;
		foreach (Transform hiddenObject in GameplayManager.gameplayManager.hiddenObjectsHolder.transform) {
			Vector2 distance = hiddenObject.position - transform.position;
			if (distance.magnitude <= radius)
				objectsInsideFlashlight.Add (hiddenObject.GetComponent<ObjectProperties> ());
		}
	}

	// Moves the view, and with it the light, onto the hinted object
	public void GoToHintObject () {
		Camera.main.transform.position = new Vector3 (hintObjectPosition.x, hintObjectPosition.y, Camera.main.transform.position.z);
		Update ();
	}
}
