// Stand-in for the Google Play Games plug-in: a local sign-in service and game server keeping
// leaderboard bests and saved games in files under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi {
	public class PlayGamesClientConfiguration {
		public bool SavedGamesEnabled { get; private set; }

		public class Builder {
			bool savedGames;
			public Builder EnableSavedGames() { savedGames = true; return this; }
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration { SavedGamesEnabled = savedGames }; }
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame {
	public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }
	public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged, UseManual, UseLastKnownGood, UseMostRecentlySaved }
	public enum SavedGameRequestStatus { Success, TimeoutError, AuthenticationError, BadInputError, InternalError }

	public interface ISavedGameMetadata {
		string Filename { get; }
		bool IsOpen { get; }
	}

	public struct SavedGameMetadataUpdate {
		public string UpdatedDescription { get; private set; }

		public class Builder {
			string description;
			public Builder WithUpdatedDescription(string description) { this.description = description; return this; }
			public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate { UpdatedDescription = description }; }
		}
	}

	public interface ISavedGameClient {
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}
}

namespace GooglePlayGames {
	/// <summary>The signed-in player of this device.</summary>
	public class PlayGamesLocalUser : ILocalUser {
		public bool authenticated { get; private set; }
		/// <summary>
		/// Fixed name and id here; the real plug-in reports the signed-in account's player name and
		/// id.
		/// </summary>
		public string userName => authenticated ? "Local Player" : "";
		public string id => authenticated ? "local" : "";

		/// <summary>Sign-in always succeeds here; the callback runs at once.</summary>
		public void Authenticate(Action<bool> callback) {
			authenticated = true;
			Debug.Log("[playgames] signed in");
			callback?.Invoke(true);
		}
	}

	/// <summary>The Play Games social platform, with saved games as files.</summary>
	public class PlayGamesPlatform : ISocialPlatform {
		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; private set; }
		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
		readonly PlayGamesClientConfiguration config;

		PlayGamesPlatform(PlayGamesClientConfiguration config) { this.config = config; }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Instance = new PlayGamesPlatform(configuration); }

		/// <summary>Makes the instance the active social platform (Social.Active).</summary>
		public static PlayGamesPlatform Activate() {
			if (Instance == null)
				InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser => user;
		public void Authenticate(ILocalUser u, Action<bool> callback) => u.Authenticate(callback);

		public ISavedGameClient SavedGame => new SavedGameClient(this);

		static string ScoresFile => Path.Combine(Application.persistentDataPath, "leaderboards.txt");

		/// <summary>Leaderboard id to best score, as stored.</summary>
		static Dictionary<string, long> LoadScores() {
			Dictionary<string, long> scores = new Dictionary<string, long>();
			if (File.Exists(ScoresFile))
				foreach (string line in File.ReadAllLines(ScoresFile)) {
					int sp = line.LastIndexOf(' ');
					if (sp > 0 && long.TryParse(line.Substring(sp + 1), out long s))
						scores[line.Substring(0, sp)] = s;
				}
			return scores;
		}

		/// <summary>Keeps the best score per leaderboard; fails when not signed in or with an empty id.</summary>
		public void ReportScore(long score, string board, Action<bool> callback) {
			if (!user.authenticated || string.IsNullOrEmpty(board)) {
				Debug.Log("[leaderboard] report of " + score + " failed: " + (user.authenticated ? "empty leaderboard id" : "not signed in"));
				callback?.Invoke(false);
				return;
			}
			Debug.Log("[leaderboard] " + board + " " + score);
			Dictionary<string, long> scores = LoadScores();
			// Only a higher score replaces the stored best, so a leaderboard where lower scores
			// rank better behaves differently than on Play Games.
			if (!scores.TryGetValue(board, out long best) || score > best) {
				scores[board] = score;
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllLines(ScoresFile, scores.Select(kv => kv.Key + " " + kv.Value));
			}
			callback?.Invoke(true);
		}

		/// <summary>Prints the stored bests, one `[leaderboard] id: score` line each.</summary>
		public void ShowLeaderboardUI() {
			Dictionary<string, long> scores = LoadScores();
			if (!user.authenticated)
				Debug.Log("[leaderboard] not signed in");
			else if (scores.Count == 0)
				Debug.Log("[leaderboard] no scores");
			else
				foreach (KeyValuePair<string, long> kv in scores.OrderBy(kv => kv.Key, StringComparer.Ordinal))
					Debug.Log("[leaderboard] " + kv.Key + ": " + kv.Value);
		}

		class Metadata : ISavedGameMetadata {
			public string Filename { get; set; }
			public bool IsOpen { get; set; }
		}

		/// <summary>Saved games as persistentDataPath/savedgames/&lt;filename&gt;.bin; callbacks run at once.</summary>
		class SavedGameClient : ISavedGameClient {
			readonly PlayGamesPlatform platform;
			public SavedGameClient(PlayGamesPlatform platform) { this.platform = platform; }

			static string FileOf(ISavedGameMetadata m) => Path.Combine(Application.persistentDataPath, "savedgames", m.Filename + ".bin");

			SavedGameRequestStatus Check(ISavedGameMetadata m) {
				if (!platform.user.authenticated)
					return SavedGameRequestStatus.AuthenticationError;
				if (!platform.config.SavedGamesEnabled)
					return SavedGameRequestStatus.InternalError;
				return m == null || !m.IsOpen ? SavedGameRequestStatus.BadInputError : SavedGameRequestStatus.Success;
			}

			/// <summary>
			/// The source and resolutionStrategy arguments are ignored, since one local file per
			/// saved game never has a conflict to resolve.
			/// </summary>
			public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback) {
				Metadata m = new Metadata { Filename = filename, IsOpen = filename != null && Regex.IsMatch(filename, "^[A-Za-z0-9._~-]{1,100}$") };
				SavedGameRequestStatus status = Check(m);
				callback(status, status == SavedGameRequestStatus.Success ? m : null);
			}

			/// <summary>The stored bytes; empty for a saved game never written.</summary>
			public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback) {
				SavedGameRequestStatus status = Check(metadata);
				byte[] data = status != SavedGameRequestStatus.Success ? null : File.Exists(FileOf(metadata)) ? File.ReadAllBytes(FileOf(metadata)) : new byte[0];
				if (data != null)
					Debug.Log("[playgames] read " + metadata.Filename + " (" + data.Length + " bytes)");
				completedCallback(status, data);
			}

			/// <summary>Writes the bytes; the returned metadata is closed, as after a commit.</summary>
			public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback) {
				SavedGameRequestStatus status = Check(metadata);
				if (status == SavedGameRequestStatus.Success && updatedBinaryData == null)
					status = SavedGameRequestStatus.BadInputError;
				if (status == SavedGameRequestStatus.Success) {
					Directory.CreateDirectory(Path.GetDirectoryName(FileOf(metadata)));
					File.WriteAllBytes(FileOf(metadata), updatedBinaryData);
					// The description in updateForMetadata is dropped, whereas the real plug-in
					// stores it with the saved game.
					metadata = new Metadata { Filename = metadata.Filename };
					Debug.Log("[playgames] committed " + metadata.Filename + " (" + updatedBinaryData.Length + " bytes)");
				}
				callback(status, status == SavedGameRequestStatus.Success ? metadata : null);
			}
		}
	}
}
