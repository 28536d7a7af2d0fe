/*
 * Drives a free-gift button whose cooldown is stored in PlayerPrefs as a DateTime binary string.
 * Claiming grants magic hats and pushes the next allowed time freeGiftTime hours ahead. A
 * repeating tick, run once per second, then shows an HH:MM:SS countdown until that time passes,
 * makes the button usable and stops itself. The tick is started again when the app resumes.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

public class ButtonGift : MonoBehaviour {

	public static string keyTime="gift_time_next";

	public Button button;
	public Image imageGift;
	public Text textCountdown;
	public Particle particle;

	private System.DateTime timeToPlayDailyAgain;

	void Start () {
		if(PlayerPrefs.HasKey(keyTime)) {
			timeToPlayDailyAgain=System.DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString(keyTime)));
			InvokeRepeating("UpdateDailyModeCountDown", 0f, 1f);
		} else {
			// On first run the stored time is now, so the gift counts as ready.
			timeToPlayDailyAgain=System.DateTime.Now;
			PlayerPrefs.SetString(keyTime,timeToPlayDailyAgain.ToBinary().ToString());
		}
	}

	public void ReceiveGift () {
		timeToPlayDailyAgain=System.DateTime.Now.AddHours(FirebaseRemoteConfig.freeGiftTime);
		PlayerPrefs.SetString(keyTime,timeToPlayDailyAgain.ToBinary().ToString());
		InvokeRepeating("UpdateDailyModeCountDown", 0f, 1f);
		//Add mana here
		GlobalServices.shareInstance.AddRewardedMagicHats (FirebaseRemoteConfig.freeGiftValue);
		FirebaseAnalytics.LogEvent(VersionConfig.PREFIX + "home_click_free_gift");
	}

	void UpdateDailyModeCountDown () {
		System.DateTime now=System.DateTime.Now;
		System.TimeSpan timeSpan=timeToPlayDailyAgain-now;
		// The button is ready when the wait is over or when the remaining wait is at least a full
		// cooldown. For example, with freeGiftTime 4, just after claiming TotalHours is a little
		// under 4, so the countdown shows 03:59:59.
		if(timeSpan.TotalHours>=FirebaseRemoteConfig.freeGiftTime || timeSpan.TotalHours<0) {
			button.interactable=true;
			imageGift.gameObject.SetActive(true);
			textCountdown.gameObject.SetActive(false);
			if(IsInvoking("UpdateDailyModeCountDown")) {
				CancelInvoke("UpdateDailyModeCountDown");
			}
		} else {
			button.interactable=false;
			imageGift.gameObject.SetActive(false);
			textCountdown.gameObject.SetActive(true);
			textCountdown.text=string.Format("{0:D2}:{1:D2}:{2:D2}",timeSpan.Hours,timeSpan.Minutes,timeSpan.Seconds);
		}
	}

	void OnApplicationPause (bool pauseStatus) {
		if(!pauseStatus && !IsInvoking("UpdateDailyModeCountDown")) {
			InvokeRepeating("UpdateDailyModeCountDown", 0f, 1f);
		}
	}

	void Update () {
	
	}
}
