/*
 * Holds the player's persistent state (best scores per mode, magic hats, ad and audio flags) in a
 * lazily created shared instance. GetSharedGamedata loads it through SaveLoad.LoadGame; if nothing
 * is stored, it creates defaults and flags a cloud load. There are two storage forms: Save/Load
 * use PlayerPrefs keys, and ToBytes/FromBytes use a compact binary layout. UpdateGameData merges
 * an instance obtained elsewhere into the shared one. Neither storage form keeps isHex, isRated,
 * isDayMode or currentSkinIndex.
 */
using System;
using System.IO;
using UnityEngine;

[System.Serializable]
public class GameData
{

	public class UnsupportedMatchFormatException : Exception
	{
		public UnsupportedMatchFormatException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// Written first by ToBytes and checked first by FromBytes, so data with any other leading int
	/// is rejected.
	/// </summary>
	private const int Header = 600673;

	public bool isHex = false;
	public bool isRated = false;
	public int[] bestScoredClassic;
	/// <summary>
	/// The square-board score arrays are created with three entries each. They are saved to
	/// PlayerPrefs only, never in the binary form.
	/// </summary>
	public int[] bestScored;
	public int[] bestScoredBomb;
	public int[] bestScoredHard;
	public int[] bestScoredRotate;
	public int bestScoredDoubleCross;

	public int bestScoredHex = 0;
	public int bestScoredBombHex = 0;
	public int bestScoredRotateHex = 0;
	public int bestScoredHardHex = 0;

	public int numMagicHat = 3;
	public bool isDayMode;
	public int currentSkinIndex;

	public bool isAdmobEnable = true;
	public bool isSoundOff = false;
	public bool isMusicOff = false;

	/// <summary>
	/// Builds from defaults first, then overwrites them from the bytes if any are given. A null
	/// array leaves the defaults unchanged.
	/// </summary>
	public GameData(byte[] b) : this()
	{
		if (b != null)
		{
			FromBytes(b);
		}
	}

	#region =======constructor && Init game data==========
	public GameData()
	{
		isHex = false;
		isRated = false;
        isAdmobEnable = true;
        numMagicHat = 3;


        isSoundOff = false;

        // Square-board score arrays get three slots, matching the three keys GetArrayBestScore
        // reads back.
        bestScored = new int[3];
		bestScoredBomb = new int[3];
		bestScoredHard = new int[3];
		bestScoredRotate = new int[3];

    }

    public static GameData GetSharedGamedata()
	{
		// Loaded once and then cached. Later callers get the same object, so changes made anywhere
		// are visible everywhere until CreateNewGameData or UpdateGameData replaces or changes it.
		if (sharedGameData == null)
		{
            CanvasDebug.LogMessage("GetSharedGamedata");

			sharedGameData = SaveLoad.LoadGame();
			if (sharedGameData == null)
			{
				sharedGameData = new GameData();

				// Nothing was stored locally, so when saving is configured, GlobalServices is told
				// to fetch the data from the cloud.
				if (VersionConfig.SAVE_GAME_DATA)
				{
                    CanvasDebug.LogMessage("needLoadFromCloud true");
					GlobalServices.needLoadFromCloud  = true;
				}
			}
		}

		return sharedGameData;
	}

	public static void CreateNewGameData()
	{
		sharedGameData = new GameData();
	}

	public static void UpdateGameData(GameData newGameData)
	{
		if (sharedGameData == null)
		{
            CanvasDebug.LogMessage("UpdateGameData null");
			sharedGameData = new GameData();
		}

        CanvasDebug.LogMessage(newGameData.numMagicHat+" - "+newGameData.bestScoredHex+" - "+newGameData.isSoundOff+" - "+newGameData.isMusicOff);

        sharedGameData.isSoundOff = newGameData.isSoundOff;
        sharedGameData.isMusicOff = newGameData.isMusicOff;
    
		sharedGameData.numMagicHat = newGameData.numMagicHat;
		// Once Purchaser.didRestore is set, the incoming data cannot change the ad flag, so a
		// restored purchase is not undone by this merge.
		if (!Purchaser.didRestore) {
			sharedGameData.isAdmobEnable = newGameData.isAdmobEnable;
		}

		// These arrays are shared by reference with newGameData, not copied. Later edits to either
		// object affect both.
		sharedGameData.bestScored = newGameData.bestScored;
		sharedGameData.bestScoredBomb = newGameData.bestScoredBomb;
		sharedGameData.bestScoredRotate = newGameData.bestScoredRotate;
		sharedGameData.bestScoredHard = newGameData.bestScoredHard;

		sharedGameData.bestScoredHex = newGameData.bestScoredHex;
		sharedGameData.bestScoredBombHex = newGameData.bestScoredBombHex;
		sharedGameData.bestScoredRotateHex = newGameData.bestScoredRotateHex;
		sharedGameData.bestScoredHardHex = newGameData.bestScoredHardHex;
		sharedGameData.bestScoredDoubleCross = newGameData.bestScoredDoubleCross;
	}
    #endregion

    #region =======Serializable data to byte - deserialize byte to gamedata============
    /// <summary>
    /// The layout is the header int, then isAdmobEnable, DoubleCross, Hex, BombHex and RotateHex
    /// scores, numMagicHat, isSoundOff, isMusicOff and HardHex. FromBytes must read in exactly this
    /// order. BinaryWriter writes ints as 4 bytes and bools as 1.
    /// </summary>
    public byte[] ToBytes()
    {
    	MemoryStream m = new MemoryStream();
    	BinaryWriter w = new BinaryWriter(m);
    	w.Write(Header);
        w.Write(isAdmobEnable);
        w.Write(bestScoredDoubleCross);
        w.Write(bestScoredHex);
        w.Write(bestScoredBombHex);
        w.Write(bestScoredRotateHex);
        w.Write(numMagicHat);

        w.Write(isSoundOff);
        w.Write(isMusicOff);
        w.Write(bestScoredHardHex);

    	w.Close();
    	byte[] buffer = m.GetBuffer();
    	m.Close();
    	return buffer;
    }

    public void FromBytes(byte[] b)
    {
    	try
    	{
			BinaryReader r = new BinaryReader(new MemoryStream(b));
			int header = r.ReadInt32();
			// A mismatched header throws before any field is assigned, and the catch below only
			// logs it, so the object keeps its current values.
			if (header != Header)
			{
				throw new UnsupportedMatchFormatException("Board data header " + header + " not recognized.");
			}
			// If the data ends early, the fields already read keep their new values and the rest
			// stay as they were; the error is only logged.
			isAdmobEnable = r.ReadBoolean();
            bestScoredDoubleCross = r.ReadInt32();
            bestScoredHex = r.ReadInt32();
			bestScoredBombHex = r.ReadInt32();
            bestScoredRotateHex = r.ReadInt32();
			numMagicHat = r.ReadInt32();
	
			isSoundOff = r.ReadBoolean();
			isMusicOff = r.ReadBoolean();
			bestScoredHardHex = r.ReadInt32();
	
			r.Close();
		} catch (Exception m) {
			CanvasDebug.LogMessage(m.Message);
		}

    }
    #endregion

    #region =======keys id to save/load playerprefs============
    static string KEY_BEST_SCORE = "bestScored";
	static string KEY_BEST_SCORE_BOMB = "bestScoredBomb";
	static string KEY_BEST_SCORE_HARD = "bestScoredHard";
	static string KEY_BEST_SCORE_ROTATE = "bestScoredRotate";
	static string KEY_BEST_SCORE_DOUBLE_CROSS = "bestScoredDoubleCross";
	static string KEY_BEST_SCORE_HEX = "bestScoredHex";
	static string KEY_BEST_SCORE_HEX_BOMB = "bestScoredBombHex";
	static string KEY_BEST_SCORE_HEX_ROTATE = "bestScoredRotateHex";
	static string KEY_BEST_SCORE_HEX_HARD = "bestScoredHardHex";
	static string KEY_NUM_MAGIC_HATS = "numMagicHat";
	static string KEY_IS_ADMOB_ENABLE = "isAdmobEnable";
	static string KEY_IS_SOUND_OFF = "isSoundOff";
	static string KEY_IS_MUSIC_OFF = "isMusicOff";
	#endregion

	/// <summary>
	/// Writes every field that Load reads back. numMagicHat is always written, which is what Load
	/// checks to see whether anything was saved.
	/// </summary>
	public void Save()
	{
		SaveArrayBestScore(bestScored, KEY_BEST_SCORE);
		SaveArrayBestScore(bestScoredBomb, KEY_BEST_SCORE_BOMB);
		SaveArrayBestScore(bestScoredHard, KEY_BEST_SCORE_HARD);
		SaveArrayBestScore(bestScoredRotate, KEY_BEST_SCORE_ROTATE);
		PlayerPrefs.SetInt(KEY_BEST_SCORE_DOUBLE_CROSS, bestScoredDoubleCross);
		PlayerPrefs.SetInt(KEY_BEST_SCORE_HEX, bestScoredHex);
		PlayerPrefs.SetInt(KEY_BEST_SCORE_HEX_BOMB, bestScoredBombHex);
		PlayerPrefs.SetInt(KEY_BEST_SCORE_HEX_ROTATE, bestScoredRotateHex);
		PlayerPrefs.SetInt(KEY_BEST_SCORE_HEX_HARD, bestScoredHardHex);
		PlayerPrefs.SetInt(KEY_NUM_MAGIC_HATS, numMagicHat);
		PlayerPrefs.SetInt(KEY_IS_ADMOB_ENABLE, isAdmobEnable ? 1 : 0);
		PlayerPrefs.SetInt(KEY_IS_MUSIC_OFF, isMusicOff ? 1 : 0);
		PlayerPrefs.SetInt(KEY_IS_SOUND_OFF, isSoundOff ? 1 : 0);
	}

	public static GameData Load()
	{
		// No magic-hat key means nothing has been saved, so the caller falls back to another
		// source.
		if (!PlayerPrefs.HasKey(KEY_NUM_MAGIC_HATS))
		{
			return null;
		}

		GameData data = new GameData
		{
			bestScored = GetArrayBestScore(KEY_BEST_SCORE),
			bestScoredBomb = GetArrayBestScore(KEY_BEST_SCORE_BOMB),
			bestScoredHard = GetArrayBestScore(KEY_BEST_SCORE_HARD),
			bestScoredRotate = GetArrayBestScore(KEY_BEST_SCORE_ROTATE),
			bestScoredDoubleCross = PlayerPrefs.GetInt(KEY_BEST_SCORE_DOUBLE_CROSS),
			bestScoredHex = PlayerPrefs.GetInt(KEY_BEST_SCORE_HEX),
			bestScoredBombHex = PlayerPrefs.GetInt(KEY_BEST_SCORE_HEX_BOMB),
			bestScoredRotateHex = PlayerPrefs.GetInt(KEY_BEST_SCORE_HEX_ROTATE),
			bestScoredHardHex = PlayerPrefs.GetInt(KEY_BEST_SCORE_HEX_HARD),
			numMagicHat = PlayerPrefs.GetInt(KEY_NUM_MAGIC_HATS),
			isAdmobEnable = PlayerPrefs.GetInt(KEY_IS_ADMOB_ENABLE) == 1 ? true : false,
			isMusicOff = PlayerPrefs.GetInt(KEY_IS_MUSIC_OFF) == 1 ? true : false,
			isSoundOff = PlayerPrefs.GetInt(KEY_IS_SOUND_OFF) == 1 ? true : false,
		};
    
		return data;
	}

   
	private void SaveArrayBestScore(int[] bestScores, string key)
	{
		if (bestScores == null) return;
		// Each element is stored under the key plus its index, for example "bestScored0",
		// "bestScored1" and "bestScored2". A null array writes nothing.
		for (int i = 0; i < bestScores.Length; i++)
		{
			PlayerPrefs.SetInt(key + i, bestScores[i]);
		}
	}

	private static int[] GetArrayBestScore(string key)
	{
		// Always returns three entries. Missing keys read as 0.
		int[] bestScores = new int[3];
		for (int i = 0; i < bestScores.Length; i++)
		{
			bestScores[i] = PlayerPrefs.GetInt(key + i);
		}
		return bestScores;
	}

	#region =========leaderboard=========
	public static void PostAllScoresToLeaderboard() {
	} 

	static void PostScoreToLeaderboard (string leaderboard, int score) {
		if (score < 1000)
			return;
		
		if (Social.localUser.authenticated)
			Social.ReportScore(score, leaderboard, (bool success) =>
			{
				if (success)
				{
                    Debug.Log("Success");
                }
			});

	}
	#endregion

	private static GameData sharedGameData;
}
