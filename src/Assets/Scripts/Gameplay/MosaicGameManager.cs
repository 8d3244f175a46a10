using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// Mosaic mode (8), on mosaicGamePanelHolder. Layout: a child "Pieces" whose children are the picture's slots,
// columns per row, left to right from the top row; each slot is a RawImage with a Button that calls
// PieceClicked(slot), placed on the overlay canvas (its position is a screen point). StartGame cuts the scene
// (textureRenderCamera's texture) into as many pieces and shuffles them over the slots; clicking two slots
// swaps their pieces; a piece in its own slot is set and scores.
public class MosaicGameManager : MonoBehaviour {
	public static bool gameStarted;
	public int columns = 3;

	Transform pieces;
	int[] pieceInSlot;
	GameObject selectedPiece;

	void Awake () {
		gameStarted = false;
		pieces = transform.Find ("Pieces");
	}

	public void StartGame () {
		pieceInSlot = new int[pieces.childCount];
		for (int i = 0; i < pieceInSlot.Length; i++)
			pieceInSlot [i] = i;
		// a shuffle that leaves no piece in its own slot (Sattolo's)
		for (int i = pieceInSlot.Length - 1; i > 0; i--) {
			int j = Random.Range (0, i);
			int piece = pieceInSlot [i];
			pieceInSlot [i] = pieceInSlot [j];
			pieceInSlot [j] = piece;
		}
		for (int i = 0; i < pieceInSlot.Length; i++) {
			pieces.GetChild (i).GetComponent<RawImage> ().texture = GameplayManager.gameplayManager.textureRenderCamera.GetComponent<Camera> ().targetTexture;
			ShowPiece (i);
		}
		gameStarted = true;
	}

	public void PieceClicked (GameObject piece) {
		int slot = 0;
		while (pieces.GetChild (slot).gameObject != piece)
			slot++;
		if (!gameStarted || GameplayManager.gameplayManager.gamePaused || pieceInSlot [slot] == slot)
			return;

		if (selectedPiece == null) {
			selectedPiece = piece;
			piece.GetComponent<RawImage> ().color = new Color (1, 1, 1, 0.5f);
			SoundManager.Instance.Play_ButtonClick ();
		} else if (selectedPiece == piece) {
			DeselectPiece ();
		} else {
			int selectedSlot = 0;
			while (pieces.GetChild (selectedSlot).gameObject != selectedPiece)
				selectedSlot++;
			DeselectPiece ();
			SwapPieces (selectedSlot, slot);
		}
	}

	public bool CheckIfAllElementsAreSet () {
		for (int i = 0; i < pieceInSlot.Length; i++) {
			if (pieceInSlot [i] != i)
				return false;
		}
		return true;
	}

	// Puts one misplaced piece in its slot
	public void ShowHint () {
		int slot = 0;
		while (pieceInSlot [slot] == slot)
			slot++;
		int pieceSlot = 0;
		while (pieceInSlot [pieceSlot] != slot)
			pieceSlot++;
		DeselectPiece ();
		SwapPieces (slot, pieceSlot);
		StartCoroutine (EndHint ());
	}

	// The hinted piece is set: the hint ends, as when a hinted object is found
	IEnumerator EndHint () {
		yield return new WaitForSeconds (1f);
		GameplayManager.gameplayManager.hintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintIdle", 0, 0);
	}

	void DeselectPiece () {
		if (selectedPiece != null)
			selectedPiece.GetComponent<RawImage> ().color = Color.white;
		selectedPiece = null;
	}

	void SwapPieces (int a, int b) {
		int piece = pieceInSlot [a];
		pieceInSlot [a] = pieceInSlot [b];
		pieceInSlot [b] = piece;
		ShowPiece (a);
		ShowPiece (b);
		SetPieceIfInPlace (a);
		SetPieceIfInPlace (b);

		if (CheckIfAllElementsAreSet ()) {
			gameStarted = false;
			GameplayManager.gameplayManager.GameOver ();
		}
	}

	void ShowPiece (int slot) {
		int rows = pieceInSlot.Length / columns;
		int piece = pieceInSlot [slot];
		pieces.GetChild (slot).GetComponent<RawImage> ().uvRect = new Rect ((piece % columns) / (float)columns, (rows - 1 - piece / columns) / (float)rows, 1f / columns, 1f / rows);
		pieces.GetChild (slot).GetComponent<Button> ().interactable = piece != slot;
	}

	void SetPieceIfInPlace (int slot) {
		if (pieceInSlot [slot] != slot)
			return;
		GameplayManager gameplayManager = GameplayManager.gameplayManager;
		Vector3 position = Camera.main.ScreenToWorldPoint (pieces.GetChild (slot).position);
		position.z = 0;
		gameplayManager.AddPoints (gameplayManager.basicPointsValue);
		gameplayManager.coinsCollected++;
		gameplayManager.ObjectHitAnimationPlay (position, gameplayManager.basicPointsValue);
		SoundManager.Instance.Play_CorrectClick ();
	}
}
