/*
 * Declares GameplayManager's fields. Other scripts reach them through the static gameplayManager:
 * the memory and mosaic scripts read gamePaused to drop clicks and raise coinsCollected as they
 * score, and FlashLightControler scans hiddenObjectsHolder.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// GameplayManager's fields: the public ones are set in the level scene, the rest are the level's state.
public partial class GameplayManager : MonoBehaviour {
	/// <summary>
	/// FlashLightControler tests this for null before use, while MemoryGameManager and
	/// MosaicGameManager use it without a check.
	/// </summary>
	public static GameplayManager gameplayManager;
	/// <summary>
	/// MemoryGameManager ignores card clicks until this is true; MosaicGameManager keeps a
	/// gameStarted flag of its own instead.
	/// </summary>
	public static bool gameStarted;

	// Menus and popups
	public MenuManager menuManager;
	public GameObject pausePanel;
	public GameObject pauseButtonsHolder;
	public GameObject continueButtonHolder;
	public Text pauseCounterText;
	public GameObject gameOverPanel;
	public GameObject watchVideoPanel;
	public GameObject videoNotAvailablePanel;
	public GameObject loadingHolder;

	// Gameplay interface
	public Transform hiddenObjectsHolderInterface;
	public Animator hintButtonAnimator;
	public Image hintProgressImage;
	/// <summary>
	/// MosaicGameManager's hint plays "HintIdle" on the Animator of this holder's first child, so
	/// that child must carry one.
	/// </summary>
	public GameObject hintHolder;
	public GameObject findTheDifferenceHintHolder;
	public Text findTheDifferenceText;
	public Image bonusPointsTimeBar;
	public Timer timeAttackTimerHolder;
	public Text readyText;
	public Text goText;
	public GameObject plusCoinsHolder;
	public GameObject minusCoinsHolder;
	public GameObject soundOffIcon;
	public GameObject musicOffIcon;

	// Level finished popup
	public Text gameOverScoreText;
	public Text gameOverStarsCollectedText;
	public Text collectedCoinsText;
	public Text pointsLeftForNextStar;
	public Image[] levelFinishedStars;
	public GameObject[] levelStarFinishParticles;
	public GameObject fillStarInterfaceHolder;
	public GameObject finishContinueButton;

	// Pools
	public GameObject[] hitGraphicsPool;
	public GameObject[] missGraphicsPool;
	public GameObject[] findTheDifferencePool;

	// Prefabs and art
	public GameObject tutorialPrefab;
	public GameObject hiddenObjectInterfacePrefab;
	public GameObject scenePartPrefab;
	public Sprite transparentSprite;
	public Sprite mosaicGameHintIcon;

	// Modes' holders and cameras
	public GameObject flashLightHolder;
	public GameObject findTheDifferenceCamera;
	/// <summary>
	/// MosaicGameManager shows the targetTexture of this object's Camera in every slot, so it needs
	/// a Camera with a render texture set.
	/// </summary>
	public GameObject textureRenderCamera;
	public GameObject mosaicGamePanelHolder;
	public GameObject cardGamePanelHolder;
	public GameObject memoryGameInterfaceHolder;

	// Tuning
	public float halfScreenWidth;
	public float clicksTimeoutTime = 1f;
	public int clicksTimeoutMaxClicks = 5;
	public float pauseCounterTime = 5f;
	public float stepSpeed = 1f;
	public string[] listOfGameplays = {"Regular", "TimeAttack", "Pictures", "Silhouettes", "Anagram", "Flashlight", "SceneParts", "FindTheDifference", "MosaicGame", "MemoryGame"};

	// Level state
	public int gameMode;
	/// <summary>
	/// Starts true, so the memory and mosaic scripts drop clicks until something clears it.
	/// </summary>
	public bool gamePaused = true;
	public bool isZooming;
	public bool isZoomedIn;
	public bool isMovingZoomedImage;
	public int coinsCollected;
	/// <summary>
	/// Memory pairs score three times this and mosaic pieces once: with 10, a pair adds 30 points
	/// and a piece 10.
	/// </summary>
	public int basicPointsValue;
	/// <summary>
	/// FlashLightControler reads an ObjectProperties from each direct child; while this is null the
	/// flashlight finds nothing.
	/// </summary>
	public GameObject hiddenObjectsHolder;
	public float hintFillStartTime;

	int score;
	int hiddenObjectsNumber;
	int numberOfOfferedObjectsForSearching;
	float hintCountDownTime;
	float timeAttackModeTime;
	int maxBonusPointsMultiplier;
	int currentBonusPointsMultiplier;
	float bonusTime;
	float bonusTimerStartTime;
	float bonusTimeLeftWhenPaused;
	float hintTimeLeftWhenPaused;
	int hintValue;
	bool hintReady;
	int hintedObjectIndex = -1;
	ObjectProperties hintedGameObject;
	bool isTap;
	float clicksTimeoutStartTime;
	int clicksTimeoutCounter;
	int starFillPrice;
	string[] difficultiesByLevels;
	Transform tutorialObject;
	List<ObjectProperties> remainingHiddenObjectsList;
	List<ObjectProperties> currentHiddenObjects;
	List<AudioSource> ambientAndIdleSounds;
}
