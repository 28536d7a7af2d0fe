///////////////////////////////////////////////////////////////////////////////
// CanvasGameOverDailyMode.cs
///////////////////////////////////////////////////////////////////////////////

using UnityEngine;
using UnityEngine.SceneManagement;

using Firebase.RemoteConfig;
using Firebase.Analytics;
using UnityEngine.UI;

public class CanvasGameOverDailyMode : CanvasGame {
	/// <summary>
	/// Static flag set elsewhere before this canvas is created. When it is true, Start shows "TIME
	/// UP!". Nothing here resets it.
	/// </summary>
	public static bool isTimeUp = false;
	public Text textMessage;
	# region public methods
	public override void Start()
	{
		base.Start ();
		if (isTimeUp) {
			textMessage.text = "TIME UP!";
		}
	}

	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Replaces the base no-op so the game-over sound plays once the panel has slid in.
	/// </summary>
	public override void DidShowPanelMain()
	{
		AudioManager.PlaySound (AudioManager.Instance ().gameOver);
	}

	public void ButtonOK()
	{
		// Loads the menu directly without HidePanelMain, so ResumeGame is not called and the
		// canvas is not explicitly destroyed.
		SceneManager.LoadScene (VersionConfig.SCENE_MAIN_MENU_NAME);
	}
	# endregion
}
