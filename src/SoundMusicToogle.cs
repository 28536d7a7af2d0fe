/*
 * Drives the settings panel: sound, music and day/night toggles, plus one-time social share
 * rewards. Each toggle flips its flag in the shared GameData or in ThemeModeController, applies
 * it, redraws its button and logs an analytics event; sound and music changes are also saved to
 * the cloud. Start registers the component with NotificationCenter and runs UpdateWithNewGameData,
 * which redraws everything from shared state; OnDestroy removes the registration. The share
 * buttons open the target app or a web share page and record the first share per network in
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;
using Puzzle.Spawn;

public class SoundMusicToogle : MonoBehaviour
{
	public Sprite spriteSoundOn;
	public Sprite spriteSoundOnHover;
	public Sprite spriteSoundOff;
	public Sprite spriteSoundOffHover;

	public Sprite spriteMusicOn;
	public Sprite spriteMusicOnHover;
	public Sprite spriteMusicOff;
	public Sprite spriteMusicOffHover;

	public Sprite spriteDay;
	public Sprite spriteNight;

	public Image imgButtonToogleMusic;
	public Image imgButtonToogleSound;
	public Image imgButtonToogleDayNight;

	public Text textNumHatFb;
	public Text textNumHatTwitter;

	public GameObject hatFb;
	public GameObject hatTwitter;

	/// <summary>
	/// Becomes true on the first share to either network and stays true for the rest of the run,
	/// since nothing here clears it.
	/// </summary>
	public static bool didShareSocial = false;
	// Use this for initialization
	void Start ()
	{
		NotificationCenter.DefaultCenter.AddObserver (this, GlobalServices.UpdateNotificationID);
		UpdateWithNewGameData ();
	}

	void UpdateWithNewGameData ()
	{
		UpdateSoundButton ();
		UpdateMusicButton ();
		UpdateDayNightButton ();
		GameData data = GameData.GetSharedGamedata ();
		// The audio sources are switched directly from the saved flags, so stored settings take
		// effect whenever this refresh runs, not only after a toggle.
		AudioManager.AudioSourceBackground().enabled = !data.isMusicOff;
		AudioManager.AudioSource().enabled = !data.isSoundOff;
		if (hatFb != null) {
			// The PlayerPrefs key marks the reward as used. While the key is absent, the hat shows
			// the remote-config reward, which is 0 if the fetch continuation has not run yet; once
			// the key exists, the hat is hidden.
			if (!PlayerPrefs.HasKey ("share_facebook")) {
				textNumHatFb.text = "x" + FirebaseRemoteConfig.shareSocialReward;
			}
			else {
				hatFb.SetActive (false);
			}
		}

		if (hatTwitter != null) {
			if (!PlayerPrefs.HasKey ("share_twitter")) {
				textNumHatTwitter.text = "x" + FirebaseRemoteConfig.shareSocialReward;
			}
			else {
				hatTwitter.SetActive (false);
			}
		}
	}

	#region user interface event handling

	public void ToogleSound ()
	{
		GameData data = GameData.GetSharedGamedata ();
		// The flag is flipped before AudioManager.UpdateSound and the button refresh run, so both
		// read the new value.
		data.isSoundOff = !data.isSoundOff;
		AudioManager.UpdateSound ();
		UpdateSoundButton ();
		FirebaseAnalytics.LogEvent(VersionConfig.PREFIX + "pause_click_toggle_sound");
		GPG_CloudSaveSystem.Instance.SaveToCloud();
	}

	public void ToogleMusic ()
	{
		GameData data = GameData.GetSharedGamedata ();
		data.isMusicOff = !data.isMusicOff;
		AudioManager.UpdateMusic ();
		UpdateMusicButton ();
		FirebaseAnalytics.LogEvent(VersionConfig.PREFIX + "pause_click_toggle_music");
		GPG_CloudSaveSystem.Instance.SaveToCloud();
	}

	public void ToogleDayNight ()
	{
		ThemeModeController.ToggleIsDayMode ();
		ThemeModeController.UpdateThemMode ();
		UpdateDayNightButton ();
		FirebaseAnalytics.LogEvent(VersionConfig.PREFIX + "pause_click_toggle_day_night");
	}

	public void ShareFacebook(string hashtag) {
		ShareSocial (true, hashtag);
		// The share itself runs on every call, but the key and didShareSocial are set only on the
		// first Facebook share, so the reward hat stays hidden after that.
		if (!PlayerPrefs.HasKey ("share_facebook")) {
			didShareSocial = true;
			PlayerPrefs.SetInt ("share_facebook", 1);
		}
		FirebaseAnalytics.LogEvent(VersionConfig.PREFIX + "share_facebook");
	}

	public void ShareTwitter(string hashtag) {
		ShareSocial (false, hashtag);
		if (!PlayerPrefs.HasKey ("share_twitter")) {
			didShareSocial = true;
			PlayerPrefs.SetInt ("share_twitter", 1);
		}
		FirebaseAnalytics.LogEvent(VersionConfig.PREFIX + "share_twitter");
	}
	#endregion

	#region update ui 
	public void UpdateSoundButton ()
	{
		GameData data = GameData.GetSharedGamedata ();
		if (imgButtonToogleSound == null)
			return;

		Button btn = imgButtonToogleSound.gameObject.GetComponent<Button> ();
		if (data.isSoundOff) {
			imgButtonToogleSound.sprite = spriteSoundOff;
		} else {
			imgButtonToogleSound.sprite = spriteSoundOn;
		}
		// SpriteState is a struct, so it is copied, edited and assigned back; only the pressed
		// sprite is changed, to match the current on or off state.
		if (btn.transition == Selectable.Transition.SpriteSwap) {
			SpriteState spriteState = btn.spriteState;
			if (data.isSoundOff) {
				spriteState.pressedSprite = spriteSoundOffHover;
			} else {
				spriteState.pressedSprite = spriteSoundOnHover;
			}
			btn.spriteState = spriteState;
		}
	}

	public void UpdateMusicButton ()
	{
		GameData data = GameData.GetSharedGamedata ();
		if (imgButtonToogleMusic == null)
			return;
		Button btn = imgButtonToogleMusic.gameObject.GetComponent<Button> ();
		if (data.isMusicOff) {
			imgButtonToogleMusic.sprite = spriteMusicOff;
		} else {
			imgButtonToogleMusic.sprite = spriteMusicOn;
		}
		if (btn.transition == Selectable.Transition.SpriteSwap) {
			SpriteState spriteState = btn.spriteState;
			if (data.isMusicOff) {
				spriteState.pressedSprite = spriteMusicOffHover;
			} else {
				spriteState.pressedSprite = spriteMusicOnHover;
			}
			btn.spriteState = spriteState;
		}
	}

	public void UpdateDayNightButton ()
	{
		if (imgButtonToogleDayNight) {
			if (ThemeModeController.IsDayMode ())
				imgButtonToogleDayNight.sprite = spriteDay;
			else
				imgButtonToogleDayNight.sprite = spriteNight;

			// The skin refresh reaches GameController or GameControllerHex, whichever exists, so a
			// theme change shows on the board as well as on the button.
			if (GameController.sharedGameController != null) {
				GameController.sharedGameController.UpdateSkin ();
			}
			if (GameControllerHex.sharedGameController != null) {
				GameControllerHex.sharedGameController.UpdateSkin ();
			}
		}
	}
	#endregion

	private void ShareSocial(bool isFacebook, string hashtag) {
		string url = "https://www.facebook.com/sharer/sharer.php?u=";
		string packageName = "com.facebook.katana";
		if (!isFacebook) {
			url = "https://twitter.com/intent/tweet?text=";
			packageName = "com.twitter.android";
		}
		// The shared text is this app's store link, built from Application.identifier, with the
		// hashtag appended as a query parameter.
		string textToSend = "https://play.google.com/store/apps/details?id=" + Application.identifier + "&hashtags=" + hashtag;
		bool isExist = Utilities.IsAppInstalled(packageName);
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

		// When the package has a launch intent, a plain-text ACTION_SEND intent is pinned to that
		// package and started from Unity's current activity; otherwise the web share URL is opened
		// with the text appended.
		if (isExist) {
			intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
			intentObject.Call<AndroidJavaObject>("setType", "text/plain");
			intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), textToSend);
			intentObject.Call<AndroidJavaObject>("setPackage", packageName);
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
			currentActivity.Call("startActivity", intentObject);
		} else {
			Application.OpenURL(url + textToSend);
		}
	}
	// Update is called once per frame
	void Update ()
	{
	}

	void OnDestroy () {
		// Removal runs only while the notification center still exists, so the order in which the
		// two objects are torn down does not matter.
		if (NotificationCenter.DefaultCenter) {
			NotificationCenter.DefaultCenter.RemoveObserver (this, GlobalServices.UpdateNotificationID);
		}
	}

}
