/*
 * Checks data rules below the scripted game: the GameData byte round trip, loading a save file
 * written with BinaryFormatter, store purchases through the purchasing stub, and remote config
 * read from a file. Tests that drive the game directly reset EngineHost on a fresh data folder
 * first. The purchase test restores the stub's approve flag and a new GameData in a finally block,
 * so later tests start with purchases declined.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using GameHost;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Data rules: GameData's byte form, the old save file, purchases, remote config.</summary>
public class DataRuleTests {
	/// <summary>A type the save file must not bring to life.</summary>
	[Serializable]
	public class Intruder {
		/// <summary>
		/// Made sets this when BinaryFormatter finishes deserializing an Intruder. It stays false
		/// only if the loader never builds one.
		/// </summary>
		public static bool made;

		[OnDeserialized]
		void Made(StreamingContext context) {
			made = true;
		}
	}

	/// <summary>
	/// Joins the nine plain fields into one string, so two GameData values compare in a single
	/// Assert.Equal. The bestScored array is not part of it.
	/// </summary>
	static string Fields(GameData d) {
		return string.Join(",", d.isAdmobEnable, d.bestScoredDoubleCross, d.bestScoredHex, d.bestScoredBombHex,
			d.bestScoredRotateHex, d.numMagicHat, d.isSoundOff, d.isMusicOff, d.bestScoredHardHex);
	}

	[Fact]
	public void GameDataBytesRoundTripAndWrongHeaderChangesNothing() {
		GameData a = new GameData { isAdmobEnable = false, bestScoredDoubleCross = 11, bestScoredHex = 22, bestScoredBombHex = 33,
			bestScoredRotateHex = 44, numMagicHat = 55, isSoundOff = true, isMusicOff = true, bestScoredHardHex = 66 };
		byte[] bytes = a.ToBytes();
		Assert.Equal(Fields(a), Fields(new GameData(bytes)));
		// Flipping the low bit of the first byte spoils the header. FromBytes must then leave kept
		// as it was: numMagicHat 7 and every other field at its default.
		bytes[0] ^= 1;
		GameData kept = new GameData { numMagicHat = 7 };
		kept.FromBytes(bytes);
		Assert.Equal(Fields(new GameData { numMagicHat = 7 }), Fields(kept));
	}

	/// <summary>
	/// Writes saved into savedGames.gd in a new data folder and resets the host on that folder.
	/// When prefs is true, it sets a numMagicHat pref of 5 after the reset, and then reads the game
	/// back through SaveLoad.LoadGame.
	/// </summary>
	static GameData LoadFrom(object saved, bool prefs = false) {
		string data = Play.NewData(false);
		using (FileStream f = File.Create(Path.Combine(data, "savedGames.gd"))) {
			new BinaryFormatter().Serialize(f, saved);
		}
		EngineHost.Reset(data);
		if (prefs) {
			PlayerPrefs.SetInt("numMagicHat", 5);
		}
		return SaveLoad.LoadGame();
	}

	[Fact]
	public void OldSaveFileIsReadWithoutPrefsAndOtherTypesAreRefused() {
		GameData old = new GameData { numMagicHat = 9, bestScoredHex = 1234, isMusicOff = true };
		old.bestScored[1] = 77;
		GameData read = LoadFrom(old);
		Assert.Equal((9, 1234, true, 77), (read.numMagicHat, read.bestScoredHex, read.isMusicOff, read.bestScored[1]));
		// Once a numMagicHat pref exists, LoadGame returns its 5 rather than the file's 9.
		Assert.Equal(5, LoadFrom(old, true).numMagicHat);
		Intruder.made = false;
		// A file holding another type loads as a default GameData.
		Assert.Equal(Fields(new GameData()), Fields(LoadFrom(new Intruder())));
		Assert.False(Intruder.made);
	}

	[Fact]
	public void PurchasesAreDeclinedUnlessApprovedThenGrantHatsAndRemoveAdsForGood() {
		string data = Play.NewData();
		EngineHost.Reset(data);
		GameData.CreateNewGameData();
		try {
			Commands.Start();
			Commands.Run("click ButtonNoAds");
			Commands.Run("click ButtonPlayNow");
			Commands.Run("click ShowCanvasBuyMagicHat");
			Commands.Run("click ButtonBuyMagicHat");
			// Both clicks before approval are declined, so the player still has 3 hats and ads
			// stay on.
			Assert.Contains("Player: hats 3, ads on", Commands.Show());
			UnityPurchasing.ApprovePurchasesForTest(true);
			Commands.Run("click ButtonBuyMagicHat");
			Commands.Run("click ButtonNoAds");
			// The approved purchase adds 3 hats, 3 to 6, and the approved no-ads purchase follows
			// it.
			Assert.Contains("TextNumMagicHat: 6", Commands.Show());
			Commands.Quit();
			Assert.Equal(2, EngineHost.Logged.FindAll(l => l.Contains("declined")).Count);
			// Each banner shown (one for each update notice at start) is hidden once the ads are removed.
			Assert.Equal(EngineHost.Logged.FindAll(l => l.Contains("banner shown")).Count, EngineHost.Logged.FindAll(l => l.Contains("banner hidden")).Count);
		} finally {
			UnityPurchasing.ApprovePurchasesForTest(false);
			Commands.Quit();
			EngineHost.Reset(data);
			GameData.CreateNewGameData();
		}
		// A new run on the same folder shows that the hats and the removed ads were kept.
		string later = Play.Host(data, "show");
		Assert.Contains("Player: hats 6, ads off", later);
		Assert.DoesNotContain("banner shown", later);
	}

	[Fact]
	public void RemoteConfigDefaultsStandUntilFetchedValuesWin() {
		string data = Play.NewData();
		string file = Path.Combine(data, "remote.txt");
		File.WriteAllText(file, "Wood_FreeGiftValue=2\nWood_MagicHatMaxReward=5\n");
		string output = Play.Host(data, "");
		// Without REMOTE_CONFIG_FILE the file is not read, so the defaults 1 and 3 stand.
		Assert.Equal(("freeGiftValue 1", "magicHatMaxReward 3"), (Play.Line(output, "freeGiftValue"), Play.Line(output, "magicHatMaxReward")));
		output = Play.Host(data, "", "REMOTE_CONFIG_FILE=" + file);
		Assert.Equal(("freeGiftValue 2", "magicHatMaxReward 5"), (Play.Line(output, "freeGiftValue"), Play.Line(output, "magicHatMaxReward")));
		// A key that the file does not set keeps its default.
		Assert.Equal("shareFBEndPercent 50", Play.Line(output, "shareFBEndPercent"));
	}
}
