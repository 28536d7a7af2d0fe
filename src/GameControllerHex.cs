using UnityEngine;

/// <summary>
/// The hex scene's controller: GameController over a hex Board (the board turns hex from
/// GameData.isHex), with the hex best scores of GameData and the hex leaderboards.
/// </summary>
public class GameControllerHex : GameController
{
	public override int GetBestScore ()
	{
		GameData gd = GameData.GetSharedGamedata ();
		if (gameMode == GameMode.Hard) {
			return gd.bestScoredHardHex;
		} else if (gameMode == GameMode.CanRotate) {
			return gd.bestScoredRotateHex;
		} else if (gameMode == GameMode.Bomb) {
			return gd.bestScoredBombHex;
		}
		return gd.bestScoredHex;
	}

	/// <summary>
	/// Raises the hex best score of the mode to points and returns the mode's leaderboard id.
	/// </summary>
	public static string SaveBestScore (GameData gd, int points)
	{
		if (gameMode == GameMode.Hard) {
			gd.bestScoredHardHex = Mathf.Max (gd.bestScoredHardHex, points);
			return VersionConfig.KEYS_LEADERBOARD_HEX_HARD;
		} else if (gameMode == GameMode.CanRotate) {
			gd.bestScoredRotateHex = Mathf.Max (gd.bestScoredRotateHex, points);
			return VersionConfig.KEYS_LEADERBOARD_HEX_ROTATE;
		} else if (gameMode == GameMode.Bomb) {
			gd.bestScoredBombHex = Mathf.Max (gd.bestScoredBombHex, points);
			return VersionConfig.KEYS_LEADERBOARD_HEX_BOMB;
		}
		gd.bestScoredHex = Mathf.Max (gd.bestScoredHex, points);
		return VersionConfig.KEYS_LEADERBOARD_HEX_CLASSIC;
	}
}
