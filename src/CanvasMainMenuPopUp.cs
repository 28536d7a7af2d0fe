/*
 * Animates a small popup of extra menu buttons and handles remove-ads. Start moves the panel to
 * the height that CanvasMainMenu stored in the static yPanel, keeping its x and z, and then scales
 * it to full size over 0.2 s. ButtonClose scales it back to zero and destroys the popup when the
 * tween completes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Firebase.Analytics;

public class CanvasMainMenuPopUp : MonoBehaviour
{

    public GameObject panelButtonsObj = null;

    // Use this for initialization
    void Start()
    {    
        Vector3 v = panelButtonsObj.transform.position;
        v.y = CanvasMainMenuPopUp.yPanel;
        panelButtonsObj.transform.position = v;

        iTween.ScaleTo(panelButtonsObj, iTween.Hash("scale", Vector3.one, "time", 0.2f, "easetype", iTween.EaseType.linear));
    }

    // Update is called once per frame
    void Update()
    {

    }


    #region ======Action after click buttons==========

    /// <summary>
    /// Shared between screens: CanvasMainMenu.Start writes it and Start above reads it. It stays 0
    /// until a main menu with a ButtonSettings object has started.
    /// </summary>
    public static float yPanel = 0;

    /// <summary>
    /// Same rule as the main menu's no-ads button. Buy only while ads are enabled; otherwise show
    /// the already-removed message.
    /// </summary>
    public void ButtonRemoveAds()
    {
        GameData gamedata = GameData.GetSharedGamedata();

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

    public void ButtonFacebook()
    {
     
    }

    public void ButtonTwitter()
    {
  
    }

    public void ButtonFreeTips()
    {
 
    }

    public void ButtonClose() {
        // Destruction is left to the tween's oncomplete callback, so the closing animation
        // finishes before the object disappears. DestroyMe is looked up by name.
        iTween.ScaleTo(panelButtonsObj, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.linear,
                                                    "oncompletetarget", this.gameObject,
                                                    "oncomplete", "DestroyMe"));
    }

    void DestroyMe() {
        GameObject.Destroy(this.gameObject);
    }

    #endregion

}
