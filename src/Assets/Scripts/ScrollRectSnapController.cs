using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// On a scroll list's content, whose parent holds the ScrollRect: the world list (vertical, worlds top to bottom)
// and each world's level list, ScrollObjectHolder (horizontal, left to right, its NativeAdHolder first so that
// LevelSelectManager's "index <= nativeAdIndex" never takes a level's index below 0). The elements are its children.
// snapPositions: the content positions that centre each element, from the lowest element along the axis to the
// highest (the leftmost level first; the last world first, which is why the world list is read from its end).
// Let go, the list glides to the closest one.
public class ScrollRectSnapController : MonoBehaviour {
	public bool vertical;
	public float lerpSpeed = 10f;
	public int currentElement;
	public Vector3 newLerpPosition;

	List<GameObject> elements;
	float[] positions;
	int adIndex;
	bool dragging;

	// Ready from Awake on, and for whoever reads them before this script's Awake has run.
	public List<GameObject> listOfElements { get { SetSnapPositions (); return elements; } }
	public float[] snapPositions { get { SetSnapPositions (); return positions; } }
	public int nativeAdIndex { get { SetSnapPositions (); return adIndex; } }

	void Awake(){
		SetSnapPositions ();
	}

	void SetSnapPositions(){
		if (elements != null) {
			return;
		}
		elements = new List<GameObject> ();
		adIndex = -1;
		foreach (Transform child in transform) {
			if (child.name == "NativeAdHolder") {
				adIndex = elements.Count;
			}
			elements.Add (child.gameObject);
		}
		positions = new float[elements.Count];
		for (int i = 0; i < elements.Count; i++) {
			positions [i] = -Axis (elements [i].transform.localPosition);
		}
		System.Array.Sort (positions);
		System.Array.Reverse (positions);
	}

	float Axis(Vector3 position){
		return vertical ? position.y : position.x;
	}

	void Update(){
		if (Input.GetMouseButtonDown (0)) {
			dragging = true;
		}
		if (Input.GetMouseButtonUp (0) && dragging) {
			dragging = false;
			SetLerpPositionToClosestSnapPoint ();
		}
		if (!dragging) {
			transform.localPosition = Vector3.Lerp (transform.localPosition, newLerpPosition, lerpSpeed * Time.deltaTime);
		}
	}

	// The list stops where it was put: no drift left from a drag.
	public void SetScrollRect(){
		transform.parent.GetComponent<ScrollRect> ().velocity = Vector2.zero;
		transform.localPosition = newLerpPosition;
	}

	public void SetLerpPositionToClosestSnapPoint(){
		int closest = 0;
		for (int i = 1; i < snapPositions.Length; i++) {
			if (Mathf.Abs (snapPositions [i] - Axis (transform.localPosition)) < Mathf.Abs (snapPositions [closest] - Axis (transform.localPosition))) {
				closest = i;
			}
		}
		currentElement = vertical ? snapPositions.Length - closest - 1 : closest;
		newLerpPosition = vertical ? new Vector3 (0, snapPositions [closest], 0) : new Vector3 (snapPositions [closest], 0, 0);
	}
}
