/*
 * Runs the home screen: Start wires up per-scene state, and each button handler opens a prefab
 * canvas, sets static board or mode values and loads a scene, or starts a purchase, ad or
 * leaderboard call. Start registers this object in the static instance, reapplies the theme on
 * color-background builds, shows or hides the watch-ad button depending on whether a reward ad is
 * loaded, and records the settings button height for CanvasMainMenuPopUp. Mode and board size are
 * passed to the game scenes only through static fields (Board, GameController, GameData), which
 * must be set before SceneManager.LoadScene. Almost every handler logs a Firebase event whose name
 * starts with VersionConfig.PREFIX.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Firebase.Analytics;

public class CanvasMainMenu : CanvasGame
{

    /// <summary>
    /// The banner currently on screen, or null. ShowMessageDailyModeLocked uses it to avoid
    /// stacking a second banner, and DestroyMessageDailyModeLocked clears it.
    /// </summary>
    GameObject messageDailyModeLocked = null;
    public Button buttonDailyMode = null;
    public Button buttonWatchAd = null;
    /// <summary>
    /// Cleared by ShowCanvasReceivedMagicHats once the reward canvas has been created.
    /// </summary>
    public bool didViewRewardAd = false;

    /// <summary>
    /// Refers to the live main menu from Start until OnDestroy, so other objects can reach it; it
    /// is null whenever no menu exists.
    /// </summary>
    public static CanvasMainMenu instance = null;

    public override void Start()
    {
        instance = this;

        FirebaseAnalytics.SetCurrentScreen("Home", string.Empty);

        // On color-background builds the scene object named "background" is switched off and the
        // theme mode is applied again.
        if (VersionConfig.USING_COLOR_BACKGROUND)
        {
            GameObject imgBackGround = GameObject.Find("background");
            imgBackGround.SetActive(false);

            ThemeModeController.UpdateThemMode();
        }

        // The watch-ad button is optional. It is shown only if a reward ad is already loaded;
        // otherwise it is hidden and a load is requested. Only Start decides visibility, so an ad
        // that finishes loading later shows no button until the menu starts again.
        if (buttonWatchAd != null)
        {
            if (GoogleMobileAdsDemoScript.instance.IsRewardAdsLoaded())
            {
                buttonWatchAd.gameObject.SetActive(true);
            }
            else
            {
                buttonWatchAd.gameObject.SetActive(false);
                GoogleMobileAdsDemoScript.instance.RequestRewardAds();
            }
        }

        // Saves the settings button's world y so CanvasMainMenuPopUp.Start can place its panel at
        // the same height. If the object is missing, yPanel keeps its previous value.
        GameObject obj = GameObject.Find("ButtonSettings");
        if (obj)
        {
            CanvasMainMenuPopUp.yPanel = obj.transform.position.y;
        }
    }


    // Update is called once per frame
    void Update()
    {

    }

    void OnDestroy()
    {
        instance = null;
    }


    /// <summary>
    /// Creates the magic-hat reward canvas from Resources and clears didViewRewardAd so the same
    /// reward is not shown twice.
    /// </summary>
    public void ShowCanvasReceivedMagicHats()
    {
        string canvasAddMagicHatResource = "Prefab/CanvasAddMagicHat";

        GameObject canvasAddMagicHatPrefab = Resources.Load(canvasAddMagicHatResource) as GameObject;
        GameObject.Instantiate(canvasAddMagicHatPrefab);

        didViewRewardAd = false;
    }


    public void ShowMessageDailyModeLocked()
    {
        // A banner is already on screen, so repeated taps do nothing until it is destroyed.
        if (messageDailyModeLocked)
            return;

        GameObject messageDailyPrefab = Resources.Load("Prefab/MessageDailyModeLocked") as GameObject;
        messageDailyModeLocked = GameObject.Instantiate(messageDailyPrefab);

        messageDailyModeLocked.transform.SetParent(this.gameObject.transform);
        messageDailyModeLocked.transform.localScale = Vector3.one;


        RectTransform rect = messageDailyModeLocked.GetComponent<RectTransform>();

        // The banner starts just above the top of the screen. With Screen.height 1920 and a
        // 200-pixel rect, the start y is 960 + (960 + 200) = 2120.
        Vector3 originPosition = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f);
        float height = Screen.height / 2f + rect.rect.height;
        originPosition = originPosition + new Vector3(0, height, 0);

        messageDailyModeLocked.transform.position = originPosition;

        // The target is one rect height lower, so in the example above it slides from 2120 to
        // 1920.
        Vector3 newPosition = originPosition;
        newPosition.y = newPosition.y - rect.rect.height;

        iTween.MoveTo(messageDailyModeLocked, iTween.Hash("position", newPosition, "time", 0.5f));

        // The second tween waits 3 s and then slides back out over 0.5 s. Its onComplete calls
        // DestroyMessageDailyModeLocked on this object by name, so that method must keep its name.
        iTween.MoveTo(messageDailyModeLocked, iTween.Hash("position", originPosition, "delay", 3.0f, "time", 0.5f,
            "onComplete", "DestroyMessageDailyModeLocked",
            "onCompleteTarget", this.gameObject));
    }

    void DestroyMessageDailyModeLocked()
    {
        // Nulling the field lets ShowMessageDailyModeLocked create a new banner next time.
        GameObject.Destroy(messageDailyModeLocked);
        messageDailyModeLocked = null;
    }

    #region ======Action after click buttons==========
    /// <summary>
    /// Opens the mode chooser in hex mode. The event name includes whatever Board.matrixWidth was
    /// last set to.
    /// </summary>
    public void ButtonPlayHex()
    {
        ButtonPlay(true);
        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX+"home_click_play_hex");
    }

    public void ButtonPlayDoubleCross()
    {
        GameData gamedata = GameData.GetSharedGamedata();
        gamedata.isHex = false;

        // Double Cross always uses a fixed 7×7 square board. It bypasses the mode chooser and sets
        // the statics directly before loading the scene.
        Board.matrixWidth = Board.matrixHeight = 7;

        GameController.gameMode = GameController.GameMode.DoubleCross;
        ThemeModeController.InitCurrentSkin();
        SceneManager.LoadScene(VersionConfig.SCENE_GAME_1010_NAME);

        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX+"home_click_play_double_cross");
    }

    /// <summary>
    /// Starts a Classic square game at VersionConfig.DELTA_SIZE straight away, without opening the
    /// mode chooser.
    /// </summary>
    public void ButtonPlayNow()
    {
        Board.matrixWidth = Board.matrixHeight = VersionConfig.DELTA_SIZE;
        CanvasNewGame.LoadGameScene(false, GameController.GameMode.Classic);
    }

    /// <summary>
    /// Creates the mode chooser canvas and tells it which board family to launch. The actual scene
    /// load happens later through CanvasNewGame.
    /// </summary>
    public void ButtonPlay(bool isHex)
    {
        string chooseModeResource = "Prefab/CanvasNewGame";

        GameObject chooseModePrefab = Resources.Load(chooseModeResource) as GameObject;
        GameObject chooseModeObj = GameObject.Instantiate(chooseModePrefab);
        CanvasNewGame chooseModeBoard = chooseModeObj.GetComponent<CanvasNewGame>();

        chooseModeBoard.isHex = isHex;
        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX+"home_click_play_1010_" + Board.matrixWidth);
    }

    public void ButtonLeader()
    {
        Social.ShowLeaderboardUI();
        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX+"home_click_leaderboard");
    }

    public void ButtonSettings()
    {
        string canvasSettingsResource = "Prefab/CanvasSelectSkin";

        GameObject canvasSettingsPrefab = Resources.Load(canvasSettingsResource) as GameObject;
        GameObject.Instantiate(canvasSettingsPrefab);

        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX+"home_click_settings");

    }

    public void ButtonMoreSettings()
    {
        string canvasMoreSettingsResource = "Prefab/CanvasMoreSettingsPopup";

        GameObject messagePopupPrefab = Resources.Load(canvasMoreSettingsResource) as GameObject;
        GameObject.Instantiate(messagePopupPrefab);

        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX+"home_click_more_settings");
    }


    public void ButtonRate()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX+"home_click_rate");
    }

    public void ButtonNoAds()
    {

        GameData gamedata = GameData.GetSharedGamedata();

        // Ads still enabled: start the remove-ads purchase. Ads already off: show a message saying
        // they are already removed.
        if (gamedata.isAdmobEnable)
        {
            Purchaser purchase = GlobalServices.shareInstance.inAppPurchaser;
            purchase.BuyRemoveAds();
            FirebaseAnalytics.LogEvent(VersionConfig.PREFIX+"home_click_remove_ads");
        } else {
            string canvasMessageResource = "Prefab/CanvasDidRemoveAds";

            GameObject canvasMessagePrefab = Resources.Load(canvasMessageResource) as GameObject;
            GameObject.Instantiate(canvasMessagePrefab);
                
        }
    }

    public void ButtonPlay1010WithSize(int size)
    {
        // Board size must be set before ButtonPlay because its event name reads it. For example,
        // size 8 logs "home_click_play_1010_8".
        Board.matrixWidth = Board.matrixHeight = size;
        ButtonPlay(false);
    }

    public void ButtonToogleDayNight()
    {
        bool isDayMode = ThemeModeController.ToogleThemeMode();
        // The toggle's result is appended as a bool, so the event ends in "True" or "False".
        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX+"home_select_day_mode_" + isDayMode);
    }

    public void ButtonShowTutorial()
    {
        SceneManager.LoadScene(VersionConfig.SCENE_TUTORIAL);
        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX+"home_click_tutorial");
    }

    public void ButtonWatchAds()
    {
        GoogleMobileAdsDemoScript.instance.ShowRewardAds();
        // The button is hidden after showing the ad so it cannot be pressed again during this
        // menu's lifetime.
        buttonWatchAd.gameObject.SetActive(false);
    }

    #endregion

}
