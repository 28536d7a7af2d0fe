///////////////////////////////////////////////////////////////////////////////
// CanvasGameOverWonDailyMode.cs
///////////////////////////////////////////////////////////////////////////////

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Firebase.RemoteConfig;
using Firebase.Analytics;
/// <summary>
/// Daily-mode win screen. The player taps one of giftButtons; it bounces, then reveals a random 1
/// to 5 hats that are added to the saved count. A hat icon then flies from the gift to its set
/// place and shrinks, the current-hat counter updates and pops, and the data is saved to the cloud.
/// </summary>
public class CanvasGameOverWonDailyMode : CanvasGame {
	public Text textMessage;

	public GameObject hatGift;
	public Text textNumHat;
	public Text textNumHatCurrent;
	public Button[] giftButtons;
	public Button buttonOK;

	/// <summary>
	/// Stays null until the first pick and blocks any later picks.
	/// </summary>
	Button selectedButton;
	int nHat;
	/// <summary>
	/// Hat count captured at Start, before any reward is added.
	/// </summary>
	int oldNumHat;
	# region public methods
	public override void Start()
	{
		base.Start ();
		oldNumHat = GameData.GetSharedGamedata ().numMagicHat;	
		textNumHatCurrent.text = " x " + oldNumHat.ToString ();
	}

	// Update is called once per frame
	void Update ()
	{
	}

	public override void DidShowPanelMain()
	{
		base.DidShowPanelMain ();

		GameData gamedata = GameData.GetSharedGamedata ();
      // Same 1..100 interstitial roll as the regular game-over screen, against intersEndPercent.
      if (gamedata.isAdmobEnable && Random.Range(1, 101) <= FirebaseRemoteConfig.intersEndPercent)
      {
			GoogleMobileAdsDemoScript admob = GlobalServices.shareInstance.admob;
			admob.ShowInterstitial ();
		}
	}

	/// <summary>
	/// i indexes giftButtons; only the first click has any effect.
	/// </summary>
	public void ButtonClickReward(int i)
	{
		if (selectedButton != null)
			return;
		
		for (int j = 0; j < giftButtons.Length; j++) {
			if (j != i) {
				Button btn = giftButtons [j];
				Color c = btn.image.color;
				// Alpha 100/255, about 0.39, dims every gift that was not picked.
				c.a = 100f / 255;
				btn.image.color =c;
			}
		}
		selectedButton = giftButtons [i];
		Vector3 posUp = selectedButton.transform.position;
		// The gift rises 25 over 0.2 s. After a 0.2 s delay it drops to 50 below its start, 75
		// from the peak, over 0.3 s; completion calls ShowReward by name.
		posUp.y += 25;
		Vector3 posDown = selectedButton.transform.position;
		posDown.y -= 50;
		iTween.MoveTo (selectedButton.gameObject, iTween.Hash ("position", posUp, "time", 0.2f, "easeType", iTween.EaseType.easeOutBack));
		iTween.MoveTo (selectedButton.gameObject, iTween.Hash ("position", posDown, "delay", 0.2f,"time", 0.3f, "easeType", iTween.EaseType.easeOutBack, "oncompletetarget",gameObject, "oncomplete", "ShowReward"));
	}

	void ShowReward()
	{
		AudioManager.PlaySound (AudioManager.Instance ().newMagicHat);
		buttonOK.gameObject.SetActive (true);
		// Integer Random.Range excludes its upper bound, so this gives 1 to 5 hats.
		nHat = Random.Range (1, 6);
		// Added to the shared count at once. The counter text changes only when the shrink
		// animation ends.
		GameData.GetSharedGamedata ().numMagicHat += nHat;
		textNumHat.text = " x " + nHat;
		textMessage.text = "Congratulations! You earned " + nHat + " hat(s)";

		selectedButton.interactable = false;
		// The set position is captured before the hat is moved onto the gift, so the hat can fly
		// back to it.
		Vector3 posEnd = hatGift.transform.position;
		hatGift.SetActive (true);
		hatGift.transform.position = selectedButton.transform.position;
		iTween.ScaleFrom (hatGift, Vector3.zero, 0.8f);
		iTween.MoveTo (hatGift.gameObject, iTween.Hash ("position", posEnd, "delay", 1.2f,"time", 0.4f, "easeType", iTween.EaseType.easeOutBack));
		// The move and the shrink both start after 1.2 s and last 0.4 s; the end of the shrink
		// calls UpdateNumHatCurrent.
		iTween.ScaleTo (hatGift.gameObject, iTween.Hash ("scale", Vector3.zero, "delay", 1.2f,"time", 0.4f, "easeType", iTween.EaseType.linear, "oncompletetarget",gameObject, "oncomplete", "UpdateNumHatCurrent"));

		GPG_CloudSaveSystem.Instance.SaveToCloud();
	}

	void UpdateNumHatCurrent()
	{
		textNumHatCurrent.text = " x " + GameData.GetSharedGamedata ().numMagicHat;
		// ScaleFrom 1.2 makes the counter pop from enlarged back to normal size over 1.5 s.
		iTween.ScaleFrom (textNumHatCurrent.gameObject, iTween.Hash( "scale", new Vector3(1.2f, 1.2f, 1.2f), "delay", 0.0f, "time" , 1.5f, "easeType", iTween.EaseType.easeOutElastic));

	}

	public void ButtonOK()
	{
		SceneManager.LoadScene (VersionConfig.SCENE_MAIN_MENU_NAME);
	}
	# endregion
}
