using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

// Memory mode (9), on cardGamePanelHolder. Layout: a child "Cards" with two cards per pair, each a Button that
// calls CardClicked(card), placed on the overlay canvas (its position is a screen point), with a child "Face"
// (an Image, shown while the card is turned). cardFaces holds one sprite per pair. The cards are dealt when the
// level loads; two turned cards of a pair stay turned and score, other two turn back after turnBackDelay.
public class MemoryGameManager : MonoBehaviour {
	public static MemoryGameManager memoryGameManager;
	public static int hits;
	public static List<GameObject> clickedCards;

	public int numberOfPairs;
	public Sprite[] cardFaces;
	public float turnBackDelay = 1f;

	Transform cards;
	int[] pairOfCard;

	void Awake () {
		memoryGameManager = this;
		hits = 0;
		clickedCards = new List<GameObject> ();

		cards = transform.Find ("Cards");
		numberOfPairs = cards.childCount / 2;
		pairOfCard = new int[numberOfPairs * 2];
		for (int i = 0; i < pairOfCard.Length; i++)
			pairOfCard [i] = i / 2;
		for (int i = pairOfCard.Length - 1; i > 0; i--) {
			int j = Random.Range (0, i + 1);
			int pair = pairOfCard [i];
			pairOfCard [i] = pairOfCard [j];
			pairOfCard [j] = pair;
		}
		for (int i = 0; i < pairOfCard.Length; i++) {
			cards.GetChild (i).Find ("Face").GetComponent<Image> ().sprite = cardFaces [pairOfCard [i]];
			cards.GetChild (i).Find ("Face").gameObject.SetActive (false);
		}
	}

	public void CardClicked (GameObject card) {
		if (!GameplayManager.gameStarted || GameplayManager.gameplayManager.gamePaused || clickedCards.Count == 2 || card.transform.Find ("Face").gameObject.activeSelf)
			return;
		card.transform.Find ("Face").gameObject.SetActive (true);
		clickedCards.Add (card);
		if (clickedCards.Count < 2) {
			SoundManager.Instance.Play_ButtonClick ();
			return;
		}

		if (pairOfCard [CardIndex (clickedCards [0])] == pairOfCard [CardIndex (clickedCards [1])]) {
			hits++;
			clickedCards [0].GetComponent<Button> ().interactable = false;
			clickedCards [1].GetComponent<Button> ().interactable = false;
			clickedCards.Clear ();

			GameplayManager gameplayManager = GameplayManager.gameplayManager;
			Vector3 position = Camera.main.ScreenToWorldPoint (card.transform.position);
			position.z = 0;
			gameplayManager.AddPoints (gameplayManager.basicPointsValue * 3);
			gameplayManager.coinsCollected++;
			gameplayManager.ObjectHitAnimationPlay (position, gameplayManager.basicPointsValue * 3);
			SoundManager.Instance.Play_CorrectClick ();

			if (hits == numberOfPairs)
				gameplayManager.GameOver ();
		} else {
			SoundManager.Instance.Play_Wrong ();
			StartCoroutine (TurnBackCards ());
		}
	}

	// Turns the pair of the turned card, or a whole pair when no card is turned
	public void ShowHint () {
		int card = 0;
		if (clickedCards.Count == 1) {
			card = CardIndex (clickedCards [0]);
		} else {
			while (cards.GetChild (card).Find ("Face").gameObject.activeSelf)
				card++;
			CardClicked (cards.GetChild (card).gameObject);
		}
		int pair = 0;
		while (pair == card || pairOfCard [pair] != pairOfCard [card])
			pair++;
		CardClicked (cards.GetChild (pair).gameObject);
	}

	int CardIndex (GameObject card) {
		int index = 0;
		while (cards.GetChild (index).gameObject != card)
			index++;
		return index;
	}

	IEnumerator TurnBackCards () {
		yield return new WaitForSeconds (turnBackDelay);
		foreach (GameObject card in clickedCards)
			card.transform.Find ("Face").gameObject.SetActive (false);
		clickedCards.Clear ();
	}
}
