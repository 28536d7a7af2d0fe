///////////////////////////////////////////////////////////////////////////////
// CanvasGameOver.cs
///////////////////////////////////////////////////////////////////////////////

using UnityEngine;
using UnityEngine.UI;
using Firebase.RemoteConfig;
using Firebase.Analytics;
using UnityEngine.SceneManagement;

/// <summary>
/// Game-over screen. Start skips base.Start and goes through ShowPanel and DidShowPanelMessage to
/// ShowPanelMain. When the slide-in ends, the final score counts up from zero, the best score is
/// shown, and an interstitial ad may appear. Restart and home buttons hide the panel and act on the
/// controller that matches the board type.
/// </summary>
public class CanvasGameOver : CanvasGame {
	public Image mainImage;
	public GameObject panelMessage;
	public Sprite spriteBombExplodedMsg;
	public Text textMessage;
	public Text textFinalPoints;
	public Text textBest;

	//bombexplode
	public Sprite spriteBombExploded;

	/// <summary>
	/// When set before Start runs, the main image shows the bomb-exploded sprite.
	/// </summary>
	public bool isBombExplode = false;

	public GameObject panelLeftHand;
	public GameObject panelRightHand;
	private ParticleSystem par1;
	private ParticleSystem par2;

    /// <summary>
    /// Subclasses clear this before base.Start to turn off the interstitial chance in
    /// DidShowPanelMain.
    /// </summary>
    protected bool showAds = true;

    # region Public methods

    public override void Start() 
	{
		if (isBombExplode)
		{
			mainImage.sprite = spriteBombExploded;
		}
		ShowPanel ();
	}
		
	protected virtual void ShowPanel()
	{
		FirebaseAnalytics.SetCurrentScreen("Game Over", string.Empty);
		DidShowPanelMessage ();
	}
		
	# endregion

	#region Private methods

	void Awake()
	{

	}

	public void CheckTest()
	{
		// Both test helpers pick the hex or square controller from GameData.isHex.
		if (GameData.GetSharedGamedata ().isHex) {
			GameControllerHex.sharedGameController.UpdateBlockHint ();
		} else {
			GameController.sharedGameController.UpdateBlockHint ();
		}
	}

	public void RestartTest()
	{
		if (GameData.GetSharedGamedata ().isHex) {
			GameControllerHex.sharedGameController.RestartGame ();
		} else {
			GameController.sharedGameController.RestartGame ();
		}
	}

	void DidShowPanelMessage()
	{
		// panelMessage is optional; the main panel is activated before it slides in.
		if (panelMessage != null) {
			panelMessage.gameObject.SetActive (false);
		}
		
		panelMain.gameObject.SetActive (true);
		ShowPanelMain ();
	}

	public override void DidShowPanelMain()
	{
		float duration = 0.5f;

		int bestScore = 0, finalScore = 0;
		if (GameData.GetSharedGamedata ().isHex) {
			finalScore = GameControllerHex.sharedGameController.pointsScored;
			bestScore =  GameControllerHex.sharedGameController.GetBestScore ();
		} else {
			finalScore = GameController.sharedGameController.pointsScored;
			bestScore =  GameController.sharedGameController.GetBestScore ();
		}
		if (textFinalPoints != null) {
			AudioManager.PlaySound (AudioManager.Instance ().gameOver);
			// Animates the text from 0 to finalScore over 0.5 s. The game-over sound plays only
			// when there is a score text to animate.
			StartCoroutine (Utilities.CoroutineIncreasePoint (textFinalPoints, duration, 0, finalScore));
		}

		if (textBest != null) {
			textBest.text = bestScore.ToString (VersionConfig.FORMAT_NUMBER);
		}

		GameData gamedata = GameData.GetSharedGamedata ();

        // Integer Random.Range excludes its upper bound, so it yields 1..100. With
        // intersEndPercent 30, rolls 1..30 show the ad, a 30% chance; 0 never shows it and 100
        // always does.
        if (showAds && gamedata.isAdmobEnable && Random.Range(1, 101) <= FirebaseRemoteConfig.intersEndPercent)
        {
            GoogleMobileAdsDemoScript admob = GlobalServices.shareInstance.admob;
            admob.ShowInterstitial();
        }
			
	}
	
	// Update is called once per frame
	void Update()
	{

	}

	public void RestartGame()
	{
		// The slide-out starts first; the restart happens at once, while resume and destroy wait
		// for the fade to end.
		HidePanelMain ();
		if (GameData.GetSharedGamedata ().isHex) {
			GameControllerHex.sharedGameController.RestartGame ();
		} else {
			GameController.sharedGameController.RestartGame ();
		}

		FirebaseAnalytics.LogEvent (VersionConfig.PREFIX + "game_over_click_restart");
	}

	public void BackToHome()
	{
		HidePanelMain ();

		// LoadScene by name does not stop this method, so the ad roll and the event below still
		// run in this call.
		SceneManager.LoadScene (VersionConfig.SCENE_MAIN_MENU_NAME);
		
		GameData gamedata = GameData.GetSharedGamedata ();
		// Same 1..100 roll as at game over, but against intersHomePercent.
		if (gamedata.isAdmobEnable && Random.Range (1, 101) <= FirebaseRemoteConfig.intersHomePercent) {
			GoogleMobileAdsDemoScript admob = GlobalServices.shareInstance.admob;
			admob.ShowInterstitial ();
		}
		FirebaseAnalytics.LogEvent (VersionConfig.PREFIX + "game_over_click_home");
	}

    /// <summary>
    /// Only forwards to the base slide-out.
    /// </summary>
    public override void HidePanelMain()
    {
        base.HidePanelMain();
    }
    
    #endregion
}
