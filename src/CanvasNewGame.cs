/*
 * Runs the mode-chooser canvas opened by CanvasMainMenu.ButtonPlay, which sets isHex beforehand.
 * Each mode button stores the chosen GameController.GameMode, hides the main panel and logs an
 * event. The scene load is left to DidHidePanelMain, which passes isHex and the stored mode to
 * LoadGameScene. LoadGameScene is static so other screens can start a game directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Firebase.Analytics;

public class CanvasNewGame : CanvasGame
{
    public bool isHex = false;
    public Button buttonHard = null;



    /// <summary>
    /// Stays None until a mode button is pressed. LoadGameScene ignores None, so hiding the panel
    /// any other way loads no scene.
    /// </summary>
    private GameController.GameMode gameMode = GameController.GameMode.None;

    // Use this for initialization
    void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {

    }

    string GetGameName()
    {
        // Used in event names. For example, a hex board in Bomb mode logs
        // "home_click_play_hex_bomb".
        return isHex ? "hex" : "square";
    }

    #region =======Callback ui chooose button game mode=========

    public void ButtonClassic()
    {
        gameMode = GameController.GameMode.Classic;
        base.HidePanelMain();
        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX+"home_click_play_" + GetGameName() + "_classic");
    }

    public void ButtonBombMode()
    {
        gameMode = GameController.GameMode.Bomb;
        base.HidePanelMain();
        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX+ "home_click_play_" + GetGameName() + "_bomb");
    }

    public void ButtonHardMode()
    {
        gameMode = GameController.GameMode.Hard;
        base.HidePanelMain();
        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX+ "home_click_play_" + GetGameName() + "_hard");
    }

    public void ButtonRotateMode()
    {
        gameMode = GameController.GameMode.CanRotate;
        base.HidePanelMain();
        FirebaseAnalytics.LogEvent(VersionConfig.PREFIX+ "home_click_play_" + GetGameName() + "_rotate");
    }

    /// <summary>
    /// Called once the panel has finished hiding, so the chosen scene loads only after the hide
    /// step.
    /// </summary>
    public override void DidHidePanelMain()
    {
        base.DidHidePanelMain();
        LoadGameScene(isHex, gameMode);
    }

    public static void LoadGameScene(bool isHexVal, GameController.GameMode gameModeVal)
    {
        // With no mode chosen, this does nothing: no flag is written and no scene loads.
        if (gameModeVal != GameController.GameMode.None) 
        {
            GameData gamedata = GameData.GetSharedGamedata();
            gamedata.isHex = isHexVal;

            // The hex and square games keep separate static modes and scenes. The mode goes on the
            // controller that matches isHex, and the skin is initialised before LoadScene.
            if (gamedata.isHex) 
            {
                GameControllerHex.gameMode = gameModeVal;
                ThemeModeController.InitCurrentSkin();
                SceneManager.LoadScene(VersionConfig.SCENE_GAME_HEX_NAME);
            } else {
                GameController.gameMode = gameModeVal;
                ThemeModeController.InitCurrentSkin();
                SceneManager.LoadScene(VersionConfig.SCENE_GAME_1010_NAME);
            }
        }
    }
    #endregion


}
