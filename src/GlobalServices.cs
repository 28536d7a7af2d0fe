/*
 * Persistent service object set up at start. It stores itself in shareInstance, configures and
 * activates Google Play Games with saved games, and signs the user in behind a sign-in canvas.
 * After sign-in it either loads saved data from the cloud or posts the UpdateWithNewGameData
 * notification. While running it opens the exit dialog on Escape, grants rewards when the app
 * resumes after a social share or rewarded ad, and saves on pause and quit. It also maps scores to
 * layers and sends play-count milestones to Firebase Analytics.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

using System;
using TorravoUtilities;
using Firebase.Analytics;


public class GlobalServices : MonoBehaviour {

	public static string UpdateNotificationID = "UpdateWithNewGameData";
	private static string KEY_DAILY_MODE_UNLOCKED="dailyModeUnlocked";
	public GameObject canvasLeaves;
	public GameObject canvasExitGamePrefab;
	public GameObject canvasTutorialPrefab;
	public static bool needLoadFromCloud=false;
	public Purchaser inAppPurchaser;
	public GoogleMobileAdsDemoScript admob;
	public static GlobalServices shareInstance;

	void Start () {
		// Other code reaches this object through shareInstance, which is set only once Start runs.
		shareInstance=this;
		Init ();
	}

	public void Init () {
		GameData gameData=GameData.GetSharedGamedata();
		//Init Google Play Games
        PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
			.Build();
        // Activate the Google Play Games platform
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
		// Listeners get a first update from local data here, before the sign-in result is known.
		NotificationCenter.DefaultCenter.PostNotification (shareInstance, UpdateNotificationID);
		
		GameObject signInPrefab = Resources.Load<GameObject>("Prefab/CanvasSignIn");
		GameObject canvasSignIn=GameObject.Instantiate(signInPrefab);

		// Sign In
		Social.localUser.Authenticate ((bool success) => {
			CanvasDebug.LogMessage("Signin callback");
			CanvasDebug.LogMessage("Signin callback");
			if (success) {
				CanvasDebug.LogMessage("Login Sucess");
				if(needLoadFromCloud) {
					CanvasDebug.LogMessage("LoadFromCloud");
					GPG_CloudSaveSystem.Instance.LoadFromCloud();
					needLoadFromCloud=false;
				} else {
					NotificationCenter.DefaultCenter.PostNotification (shareInstance, UpdateNotificationID);
				}
			} else {
				CanvasDebug.LogMessage("Login failed");
				NotificationCenter.DefaultCenter.PostNotification(shareInstance, UpdateNotificationID);
			}
			GameObject.Destroy(canvasSignIn);
		});
		
		// These steps run right after the Authenticate call returns and do not wait on its
		// callback.
		ProgressData.GetSharedProgressData();
		SaveLoadProgress.SaveGame();
		ThemeModeController.UpdateThemMode();
	}

	void Awake () {
		DontDestroyOnLoad(this);
		// Keeps canvasLeaves and the scene objects named StoreEvents and GAv3 alive across scene
		// loads.
		DontDestroyOnLoad(canvasLeaves);
		DontDestroyOnLoad(GameObject.Find("StoreEvents"));
		DontDestroyOnLoad(GameObject.Find("GAv3"));

	}

	public void onSoomlaStoreInitialized() {
	}

	void Update () {
		if(Input.GetKeyUp(KeyCode.Escape)) {
			// Only one exit dialog is created; further Escape presses do nothing while it exists.
			if(CanvasExitGame.shareInstance==null) {
				Instantiate(canvasExitGamePrefab);
			}
		}
	}
	void OnApplicationPause (bool pauseStatus) {
		// Gifts of hats are handled here.
		if(!pauseStatus) {
			//Share social
			if(SoundMusicToogle.didShareSocial) {
				AddRewardedMagicHats(FirebaseRemoteConfig.shareSocialReward);
				SoundMusicToogle.didShareSocial=false;
			} else if(CanvasMainMenu.instance!=null && GoogleMobileAdsDemoScript.instance.didViewRewardAd) {
				if(GoogleMobileAdsDemoScript.instance.didReceiveReward) {
					// The int Random.Range upper bound is exclusive, so the +1 makes
					// magicHatMaxReward reachable; for example, min 1 and max 3 gives 1, 2 or 3
					// hats.
					AddRewardedMagicHats(UnityEngine.Random.Range(FirebaseRemoteConfig.magicHatMinReward, FirebaseRemoteConfig.magicHatMaxReward+1));
				}
				// Both flags are reset so the same ad view is not handled again on the next
				// resume.
				GoogleMobileAdsDemoScript.instance.didViewRewardAd=false;
				GoogleMobileAdsDemoScript.instance.didReceiveReward=false;
			} else if(GameController.sharedGameController!=null && GoogleMobileAdsDemoScript.instance.didViewRewardAd) {
				if(GoogleMobileAdsDemoScript.instance.didReceiveReward) {
					// In a game, a rewarded view uses a hat after 0.5 s, while a view without
					// reward ends the game with GameOver(false).
					GameController.sharedGameController.Invoke("AutoUseOneMagicHat", 0.5f);
				} else {
					GameController.sharedGameController.GameOver(false);
				}
				GoogleMobileAdsDemoScript.instance.didViewRewardAd=false;
				GoogleMobileAdsDemoScript.instance.didReceiveReward=false;
			} else if(GameControllerHex.sharedGameController!=null && GoogleMobileAdsDemoScript.instance.didViewRewardAd) {
				if(GoogleMobileAdsDemoScript.instance.didReceiveReward) {
					GameControllerHex.sharedGameController.Invoke("AutoUseOneMagicHat", 0.5f);
				} else {
					GameControllerHex.sharedGameController.GameOver(false);
				}
				GoogleMobileAdsDemoScript.instance.didViewRewardAd=false;
				GoogleMobileAdsDemoScript.instance.didReceiveReward=false;
			} else {
				GameData gameData=GameData.GetSharedGamedata();
				// Range(1,101) yields 1 to 100, so a percent of 30 shows the ad on 30 of 100
				// draws.
				if(gameData.isAdmobEnable && UnityEngine.Random.Range(1,101)<=FirebaseRemoteConfig.intersSplashAdsPercent) {
					GlobalServices.shareInstance.admob.ShowInterstitial();
				}
			}
		} else {
			// Saving when the app goes to the background covers it being closed from there.
			SaveLoad.SaveGame ();
		}
	}

	/// <summary>
	/// Adds the hats to GameData, pushes the save to the cloud, and records the count before
	/// showing the received-hats canvas through the main menu instance.
	/// </summary>
	public void AddRewardedMagicHats (int numHat) {
		GameData gameData=GameData.GetSharedGamedata();
		gameData.numMagicHat+=numHat;
		GPG_CloudSaveSystem.Instance.SaveToCloud();
		CanvasAddMagicHat.numHatsRewarded=numHat;
		CanvasMainMenu.instance.ShowCanvasReceivedMagicHats();
	}

	void OnApplicationQuit () {
		SaveLoad.SaveGame ();
	}





	//Get scores


	public int GetScoresLayer (bool isHex, GameController.GameMode gameMode, int scores) {
		int maxScores=GetMaxScore(isHex,gameMode);
		// Integer division maps scores onto 0 to 10 steps of the mode's maximum, and higher values
		// are clamped to 10. For example, a classic square game with max 80000 and 40000 scores
		// gives 400000 / 80000 = 5.
		int layer=scores*10/maxScores;
		if(layer>10) {
			layer=10;
		}
		return layer;
	}

	public int GetMaxScore (bool isHex,GameController.GameMode gameMode) {
		// Hex play has its own table, and modes without a case fall through to the default value.
		if(!isHex) {
			switch (gameMode) {
			case GameController.GameMode.Bomb:
				return 12000;
			case GameController.GameMode.CanRotate:
				return 300000;
			case GameController.GameMode.Hard:
				return 5000;
			case GameController.GameMode.DoubleCross:
				return 300000;
			default:
				return 80000;
			}
		} else {
			switch (gameMode) {
			case GameController.GameMode.Bomb:
				return 6000;
			case GameController.GameMode.CanRotate:
				return 150000;
			default:
				return 20000;
			}
		}

	}

	public static bool DailyModeUnlocked () {
		return true;
	}

	public static void UnlockDailyMode () {
		PlayerPrefs.SetInt(KEY_DAILY_MODE_UNLOCKED,1);
	}

	public void DestroyGameObject (GameObject gameObject) {
		Destroy(gameObject);
	}







	public void LogPlayOneGame (bool isHex, GameController.GameMode gameMode) {
		LogGameEvent("play_game",isHex,gameMode);
	}
	public void LogFinishOneGame (bool isHex, GameController.GameMode gameMode) {
		LogGameEvent("finished_game",isHex,gameMode);
	}
	private string GetGameModeName (GameController.GameMode gameMode) {
		// Maps each listed mode to a lowercase name; any other mode is reported as "classic".
		if(gameMode==GameController.GameMode.Hard) {
			return "hard";
		}
		if(gameMode==GameController.GameMode.CanRotate) {
			return "rotate";
		}
		if(gameMode==GameController.GameMode.Bomb) {
			return "bomb";
		}
		if(gameMode==GameController.GameMode.DoubleCross) {
			return "double_cross";
		}
		if(gameMode==GameController.GameMode.DailyMode) {
			return "daily_mode";
		}
		return "classic";
	}
	public void LogGameEvent (string content, bool isHex, GameController.GameMode gameMode) {
		// Only the content string is counted; isHex and gameMode are not used.
		LogOnePlayEvent(content);
	}

	public void LogOnePlayEvent (string content) {
		// Counts each content in PlayerPrefs under "key_" + content and logs milestones at 20 and
		// 50, then at 100, 200, 300, 400 and 500. Later counts are still stored but never logged.
		// For example, the 200th play_game sends play_game_200_times.
		int playedTimes=0;
		string prefKey="key_"+content;
		if(PlayerPrefs.HasKey(prefKey)) {
			 playedTimes=PlayerPrefs.GetInt(prefKey);
		}
		playedTimes++;
		PlayerPrefs.SetInt(prefKey,playedTimes);
		if(playedTimes<100) {
			if(playedTimes==20 || playedTimes==50) {
				FirebaseAnalytics.LogEvent(content+"_"+playedTimes+"_times");
			}
		} else if(playedTimes<=500) {
			if(playedTimes%100==0) {
				FirebaseAnalytics.LogEvent(content+"_"+playedTimes+"_times");
			}
		}
	}
}
