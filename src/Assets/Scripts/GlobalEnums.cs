// The game modes: the numbers GlobalVariables.gameMode and the level types of WorldLevelStarsPoints.xml hold.
public class GlobalEnums {
	public enum GameModes {
		Regular,
		TimeAttackMode,
		Pictures,
		Silhouettes,
		Anagram,
		Flashlight,
		MosaicGame,
		FindTheDifference,
		MosaicGame2,
		MemoryGame
	}
}
