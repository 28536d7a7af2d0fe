/*
 * Controls the in-game pause overlay for both the square and hex games, choosing between them
 * through the shared GameData.isHex. Start disables restart in Daily mode. Restart and
 * back-to-home may show an interstitial, with the chance taken from Firebase remote config.
 * Closing the panel puts the matching controller's static gameState back to Playing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Firebase.Analytics;

public class CanvasPause : CanvasGame {

    public override void Start() {
        base.Start();

		// Looks up the restart button by child name under panelMain. If it is missing, nothing
		// changes.
		Transform restartGame = panelMain.gameObject.transform.Find("ButtonRestart");
        if (restartGame) {
            Button buttonRestart = restartGame.gameObject.GetComponent<Button>();
            if (GameController.sharedGameController != null) {
                // Daily games cannot be restarted. This check only runs when a square
                // GameController exists.
                if (GameController.gameMode == GameController.GameMode.DailyMode) {
                    buttonRestart.interactable = false;
                }
            }
        }
    }

    void Update() {

    }
    #region =========button callback============
    public void RestartGame() {
        base.HidePanelMain();

        GameData gamedata = GameData.GetSharedGamedata();

        if (gamedata.isHex) {
            GameControllerHex.sharedGameController.RestartGame();
        } else {
            GameController.sharedGameController.RestartGame();
        }

        if (gamedata.isAdmobEnable) {
            // Random.Range with ints excludes the upper bound, so this gives 1..100. A remote
            // value of 30 shows the ad on draws 1–30, about 30% of restarts. This only happens
            // while ads are enabled.
            if (Random.Range(1, 101) <= FirebaseRemoteConfig.intersReplayPercent) {
                GoogleMobileAdsDemoScript admob = GlobalServices.shareInstance.admob;
                admob.ShowInterstitial();
            }
        }

        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX + "pause_click_restart");
    }

    public void BackToHome()
    {
        // LoadScene takes effect at the end of the frame, so the ad roll and the event below still
        // run here.
        SceneManager.LoadScene(VersionConfig.SCENE_MAIN_MENU_NAME);
        GameData gd = GameData.GetSharedGamedata();
        if (gd.isAdmobEnable) {
            if (Random.Range(1, 101) <= FirebaseRemoteConfig.intersHomePercent) {
                GoogleMobileAdsDemoScript admob = GlobalServices.shareInstance.admob;
                admob.ShowInterstitial();
            }
        }

        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX+"pause_click_back_home");
    }


    public void ButtonBuyMagicHat()
    {
        Purchaser purchase = GlobalServices.shareInstance.inAppPurchaser;
        purchase.Buy3MagicHats();
        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX+"magic_hat_menu_click_buy");

    }

    public override void DidHidePanelMain()
    {
        GameData gd = GameData.GetSharedGamedata();
        if (gd.isHex) {
            // The controller's state is reset to Playing before the base hide logic, which lets
            // gameplay resume when the pause panel closes.
            GameControllerHex.gameState = GameController.GameState.Playing;
        } else {
            GameController.gameState = GameController.GameState.Playing;
        }
        base.DidHidePanelMain();
    }
    #endregion
}
