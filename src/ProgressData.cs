using System;
using UnityEngine;
using TorravoUtilities;

/// <summary>
/// Saved unfinished games, one per board kind (hex or square size, and mode). Daily rounds are
/// not kept.
/// </summary>
[Serializable]
public class ProgressData
{
	/// <summary>
	/// A board kind key, e.g. "square9_Classic" or "hex_Bomb", and its game.
	/// </summary>
	[Serializable]
	public class Entry
	{
		public string key;
		public GameProgress1010 progress;
	}

	public Entry[] entries = new Entry[0];

	private static ProgressData sharedProgressData;
	private static string loadedPath;

	/// <summary>
	/// Loads the progress file on first use (again if persistentDataPath changed).
	/// </summary>
	public static ProgressData GetSharedProgressData() {
		if (sharedProgressData == null || loadedPath != Application.persistentDataPath) {
			loadedPath = Application.persistentDataPath;
			sharedProgressData = SaveLoadProgress.LoadGame () ?? new ProgressData ();
		}
		return sharedProgressData;
	}

	/// <summary>
	/// Key of the current board, null in daily mode.
	/// </summary>
	static string CurrentKey() {
		if (GameController.gameMode == GameController.GameMode.DailyMode) {
			return null;
		}
		string board = GameData.GetSharedGamedata ().isHex ? "hex" : "square" + Board.matrixWidth;
		return board + "_" + GameController.gameMode;
	}

	/// <summary>
	/// The saved game of the current board kind, or null.
	/// </summary>
	public static GameProgress1010 GetGameProgress1010() {
		string key = CurrentKey ();
		foreach (Entry entry in GetSharedProgressData ().entries) {
			if (key != null && entry.key == key) {
				return entry.progress;
			}
		}
		return null;
	}

	/// <summary>
	/// Stores the current board kind's game (null clears it) and writes the file.
	/// </summary>
	public static void SaveGameProgress1010(GameProgress1010 progress) {
		string key = CurrentKey ();
		if (key == null) {
			return;
		}
		ProgressData data = GetSharedProgressData ();
		Entry[] kept = Array.FindAll (data.entries, e => e.key != key);
		if (progress != null) {
			Array.Resize (ref kept, kept.Length + 1);
			kept [kept.Length - 1] = new Entry { key = key, progress = progress };
		}
		data.entries = kept;
		SaveLoadProgress.SaveGame ();
	}
}
