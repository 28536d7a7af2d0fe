/*
 * With colour backgrounds enabled, hides the background object and applies the theme colour. Then
 * it loads the tutorial once, on first run, storing a PlayerPrefs key before loading, and
 * otherwise the main menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainCameraLoadScene : MonoBehaviour
{
    void Start ()
    {
        if (VersionConfig.USING_COLOR_BACKGROUND)
        {
            GameObject background = GameObject.Find("background");
            background.SetActive(false);
            ThemeModeController.UpdateThemMode();
        }

        if (!PlayerPrefs.HasKey("ShowTutorial"))
        {
            PlayerPrefs.SetInt("ShowTutorial", 1);
            SceneManager.LoadScene(VersionConfig.SCENE_TUTORIAL);
        }
        else
        {
            SceneManager.LoadScene(VersionConfig.SCENE_MAIN_MENU_NAME);
        }
    }

    void Update () 
    {
        
    }
}
