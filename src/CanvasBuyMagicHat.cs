/*
 * Store menu for magic hats that slides in through CanvasGame. Each button handler starts an
 * in-app purchase or opens another canvas. It then logs a Firebase Analytics event named
 * VersionConfig.PREFIX plus a tag for the action. The remove-ads button starts a purchase only
 * while ads are enabled; otherwise it shows a canvas loaded from Resources.
 */
using UnityEngine;
using UnityEngine.UI;

using Firebase.RemoteConfig;
using Firebase.Analytics;
public class CanvasBuyMagicHat : CanvasGame {
	public override void Start()
	{
		base.Start ();
		// Passing true includes inactive buttons, so hidden buttons also get their image set to
		// the sprite's native size.
		Button[] buttons = GetComponentsInChildren<Button> (true);
		foreach (Button btn in buttons) {
			btn.GetComponent<Image> ().SetNativeSize ();
		}
	}

	public void ButtonBuyMagicHat()
	{
		GlobalServices.shareInstance.inAppPurchaser.Buy3MagicHats ();
		FirebaseAnalytics.LogEvent (VersionConfig.PREFIX + "magic_hat_menu_click_buy");
	}

	public void ButtonNoAds()
	{
		GameData gamedata = GameData.GetSharedGamedata ();
		if (gamedata.isAdmobEnable) {
		GlobalServices.shareInstance.inAppPurchaser.BuyRemoveAds ();
			FirebaseAnalytics.LogEvent (VersionConfig.PREFIX + "magic_hat_menu_click_remove_ads");
		} else {
			GameObject prefab = Resources.Load ("Prefab/CanvasDidRemoveAds") as GameObject;
			Instantiate (prefab);
		}
	}

	public void ButtonBack()
	{
		HidePanelMain ();
		FirebaseAnalytics.LogEvent (VersionConfig.PREFIX + "magic_hat_menu_click_back");
	}

	public void ButtonQuestion()
	{
		// The tutorial prefab comes from the controller that matches the board type: the hex
		// controller when isHex is set, otherwise the square one.
		if (GameData.GetSharedGamedata ().isHex) {
			Instantiate (GameControllerHex.sharedGameController.canvasMagicHatTutorialPrefab);
		} else {
			Instantiate (GameController.sharedGameController.canvasMagicHatTutorialPrefab);
		}

		FirebaseAnalytics.LogEvent (VersionConfig.PREFIX + "magic_hat_menu_click_tutorial");
	}
}
