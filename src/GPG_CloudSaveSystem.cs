using System;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// Keeps GameData's byte form in a Play Games saved game while the player is signed in.
/// </summary>
public class GPG_CloudSaveSystem
{
	const string SaveName = "gamedata";

	private static GPG_CloudSaveSystem instance;

	public static GPG_CloudSaveSystem Instance {
		get {
			if (instance == null) {
				instance = new GPG_CloudSaveSystem ();
			}
			return instance;
		}
	}

	/// <summary>
	/// Opens the saved game and passes it on when that succeeded.
	/// </summary>
	void Open(Action<ISavedGameMetadata> then) {
		PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution (SaveName,
			DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime,
			(SavedGameRequestStatus status, ISavedGameMetadata game) => {
				if (status == SavedGameRequestStatus.Success) {
					then (game);
				} else {
					Debug.Log ("[cloud] open failed: " + status);
				}
			});
	}

	/// <summary>
	/// Writes the shared GameData to the cloud; nothing happens when not signed in.
	/// </summary>
	public void SaveToCloud() {
		if (!Social.localUser.authenticated) {
			return;
		}
		byte[] data = GameData.GetSharedGamedata ().ToBytes ();
		Open (game => {
			SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder ()
				.WithUpdatedDescription ("Player data").Build ();
			PlayGamesPlatform.Instance.SavedGame.CommitUpdate (game, update, data,
				(SavedGameRequestStatus status, ISavedGameMetadata saved) => {
					Debug.Log (status == SavedGameRequestStatus.Success ? "[cloud] saved" : "[cloud] save failed: " + status);
				});
		});
	}

	/// <summary>
	/// Reads the cloud copy into the shared GameData and saves it locally; listeners are told to
	/// refresh either way.
	/// </summary>
	public void LoadFromCloud() {
		if (Social.localUser.authenticated) {
			Open (game => PlayGamesPlatform.Instance.SavedGame.ReadBinaryData (game,
				(SavedGameRequestStatus status, byte[] data) => {
					if (status == SavedGameRequestStatus.Success && data != null && data.Length > 0) {
						GameData.UpdateGameData (new GameData (data));
						SaveLoad.SaveGame ();
						Debug.Log ("[cloud] loaded");
					} else {
						Debug.Log ("[cloud] nothing loaded: " + status);
					}
				}));
		}
		NotificationCenter.DefaultCenter.PostNotification (GlobalServices.shareInstance, GlobalServices.UpdateNotificationID);
	}
}
