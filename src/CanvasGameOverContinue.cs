///////////////////////////////////////////////////////////////////////////////
// CanvasGameOverContinue.cs
///////////////////////////////////////////////////////////////////////////////

using UnityEngine;
using UnityEngine.UI;

using Firebase.RemoteConfig;
using Firebase.Analytics;
/// <summary>
/// Offer to continue after a game over. It reuses CanvasGameOver's panel and score display, with
/// the interstitial turned off.
/// </summary>
public class CanvasGameOverContinue : CanvasGameOver {

	#region Public methods

	public override void Start()
	{
        // Cleared before base.Start so the later DidShowPanelMain sees it as false.
        showAds = false;
		base.Start ();
	}

    #endregion

    // Update is called once per frame
    void Update ()
	{
	}

	public void ButtonNo()
	{
		HidePanelMain ();
		if (GameData.GetSharedGamedata ().isHex) {
			// Declining ends the game through the controller that matches the board type.
			GameControllerHex.sharedGameController.GameOver (false);
	} else {
			GameController.sharedGameController.GameOver (false);
	}
	}

	public void ButtonUseMagicHat()
	{
		HidePanelMain ();
		
		if (GameData.GetSharedGamedata ().isHex) {
			// Invoke looks up the method by its name at run time, so both controllers must keep a
			// method with that name; the 0.5 s delay matches the panel's slide-out.
			GameControllerHex.sharedGameController.Invoke ("AutoUseOneMagicHat",0.5f);
		} else {
			GameController.sharedGameController.Invoke ("AutoUseOneMagicHat", 0.5f); 
		}
	}

	public void ButtonWatchVideo()
	{
		HidePanelMain ();
		GoogleMobileAdsDemoScript admob =  GlobalServices.shareInstance.admob;
		admob.ShowRewardAds ();
	}
}
