using System;
using Puzzle.Spawn;

/// <summary>
/// One unfinished square or hex game: board cells, bomb counter, the three block slots and score.
/// </summary>
[Serializable]
public class GameProgress1010
{
	public TileData[,] matrix;
	public int bombGenerateCount;
	/// <summary>
	/// Shape index per block slot, -1 for a used slot (BlockList.GetBlockData).
	/// </summary>
	public int[] blockList;
	public int pointsScored;

	/// <summary>
	/// Snapshot of the controller's board, block list and score.
	/// </summary>
	public static GameProgress1010 GetGameProgress(GameController controller) {
		Board board = controller.board.GetComponent<Board> ();
		GameProgress1010 progress = new GameProgress1010 ();
		progress.matrix = board.GetMatrixData ();
		progress.bombGenerateCount = board.bombGenerateCount;
		progress.blockList = controller.blockList.GetComponent<BlockList> ().GetBlockData ();
		progress.pointsScored = controller.pointsScored;
		return progress;
	}

	/// <summary>
	/// The saved progress with only the block list taken from the game (a block was rotated, the
	/// board may be mid-clear); a full snapshot when nothing is saved yet.
	/// </summary>
	public static GameProgress1010 GetGameProgressBlockListOnly(GameController controller) {
		GameProgress1010 saved = ProgressData.GetGameProgress1010 ();
		if (saved == null) {
			return GetGameProgress (controller);
		}
		GameProgress1010 progress = (GameProgress1010)saved.MemberwiseClone ();
		progress.blockList = controller.blockList.GetComponent<BlockList> ().GetBlockData ();
		return progress;
	}
}
