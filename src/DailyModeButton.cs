/*
 * Controls the daily-mode menu button. It shows the locked sprite until a PlayerPrefs flag is set,
 * and after that runs a per-second countdown toward a next-play time kept in PlayerPrefs.
 * UnlockDailyMode sets that flag once and slides a notice in from the top and back out, after
 * which GlobalServices destroys it. Pressing the button shows either a locked message or the
 * daily-mode intro canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyModeButton : MonoBehaviour {

	public static string keyTime="dailly_mode_time_next";
	public static string keyUnlocked= "daily_mode_unlocked";

	public Button button;
	public Text textDailyCountDown;
	public GameObject halo;

	private System.DateTime timeToPlayDailyAgain;

	public Sprite spriteLocked;

	// Use this for initialization
	void Start () {
		if(PlayerPrefs.HasKey(keyUnlocked)) {
			if(PlayerPrefs.HasKey(keyTime)) {
				timeToPlayDailyAgain=System.DateTime.FromBinary(System.Convert.ToInt64(PlayerPrefs.GetString(keyTime)));
			} else {
				System.DateTime now=System.DateTime.Now;
				// The first time after unlocking, the next-play time is midnight today, which has
				// already passed, so the button starts out playable.
				timeToPlayDailyAgain=new System.DateTime(now.Year,now.Month,now.Day);
				PlayerPrefs.SetString(keyTime,timeToPlayDailyAgain.ToBinary().ToString());
			}
			InvokeRepeating("UpdateDailyModeCountDown", 0f, 1f);
		} else {
			GetComponent<Image>().sprite=spriteLocked;
			halo.gameObject.SetActive(false);
		}
	}

	void OnApplicationPause (bool pauseStatus) {
		if(!pauseStatus && !IsInvoking("UpdateDailyModeCountDown")) {
			InvokeRepeating("UpdateDailyModeCountDown", 0f, 1f);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	public static void UnlockDailyMode () {
		if(!PlayerPrefs.HasKey(keyUnlocked)) {
			PlayerPrefs.SetInt(keyUnlocked,1);
			GameObject prefab = Resources.Load("Prefab/MessageDailyModeUnlocked") as GameObject;
			GameObject messageDailyModeUnlocked=GameObject.Instantiate(prefab);
			Bounds cameraBounds=Utilities.OrthographicBounds();
			RectTransform rect=messageDailyModeUnlocked.GetComponent<RectTransform>();
			// The start y places the notice's centre half its height above the top of the camera
			// bounds, so it begins out of view. The end y brings it down by its full height.
			Vector3 beginPosition=new Vector3(0f,(cameraBounds.size.y+rect.rect.size.y)/2f);
			messageDailyModeUnlocked.transform.position=beginPosition;
			Vector3 endPosition=new Vector3(0f,(cameraBounds.size.y-rect.rect.size.y)/2f);
			iTween.MoveTo(messageDailyModeUnlocked, iTween.Hash("position",endPosition,"time",0.5f));
			// The 3-second delay lets the first 0.5 s tween finish and keeps the notice visible
			// before it slides back up. On completion, GlobalServices.DestroyGameObject receives
			// the notice object.
			iTween.MoveTo(messageDailyModeUnlocked, iTween.Hash("position",beginPosition,"delay",3f,"time",0.5f,"oncompletetarget",GlobalServices.shareInstance, "oncomplete", "DestroyGameObject", "oncompleteparams", messageDailyModeUnlocked));

		}
	}
	void DestroyObject (GameObject gameObject) {
		Destroy(gameObject);
	}

	public void ButtonDailyMode () {
		if(!PlayerPrefs.HasKey(keyUnlocked)) {
			CanvasMainMenu.instance.ShowMessageDailyModeLocked();
			return;
		}
		GameObject prefabDailyModeIntro=Resources.Load<GameObject>("Prefab/CanvasGameOverDailyModeIntro");
		Instantiate(prefabDailyModeIntro);
	}

	void UpdateDailyModeCountDown () {
		if(!PlayerPrefs.HasKey(keyUnlocked)) {
			return;
		}
		System.DateTime now=System.DateTime.Now;
		System.TimeSpan timeSpan=timeToPlayDailyAgain-now;
		// The button is playable when the stored time is past or more than 24 hours away;
		// otherwise the remaining time is shown.
		if(timeSpan.TotalHours>24 || timeSpan.TotalHours<0) {
			button.interactable=true;
			halo.SetActive(true);
			textDailyCountDown.gameObject.SetActive(false);
			if(IsInvoking("UpdateDailyModeCountDown")) {
				CancelInvoke("UpdateDailyModeCountDown");
			}
		} else {
			button.interactable=false;
			halo.SetActive(false);
			textDailyCountDown.gameObject.SetActive(true);
			textDailyCountDown.text=string.Format("{0:D2}:{1:D2}:{2:D2}",timeSpan.Hours,timeSpan.Minutes,timeSpan.Seconds);
		}
	}
}
