///////////////////////////////////////////////////////////////////////////////
// CanvasGameOverDailyModeIntro.cs
///////////////////////////////////////////////////////////////////////////////

using UnityEngine;
using UnityEngine.SceneManagement;

using Firebase.RemoteConfig;
using Firebase.Analytics;
using System;

public class CanvasGameOverDailyModeIntro : CanvasGame {
	# region Public methods

	public override void Start()
	{
		base.Start ();
	}

	// Update is called once per frame
	void Update ()
	{

	}

	public void ButtonOK()
	{
		// Board size, non-hex mode and daily mode are all set before the game scene is loaded.
		Board.matrixWidth = Board.matrixHeight = VersionConfig.DELTA_SIZE;
		GameData.GetSharedGamedata ().isHex = false;
		GameController.gameMode = GameController.GameMode.DailyMode;
		SceneManager.LoadScene (VersionConfig.SCENE_GAME_1010_NAME);

		// Stores midnight at the start of tomorrow: AddDays(1) and then dropping the time of day.
		// For example, 15:40 on day D becomes 00:00 on day D+1, saved as the ToBinary value in
		// text form.
		DateTime timeStart = DateTime.Now.AddDays (1);
		DateTime timeEnd = new DateTime (timeStart.Year, timeStart.Month, timeStart.Day);
		PlayerPrefs.SetString (DailyModeButton.keyTime, timeEnd.ToBinary ().ToString ());
	}
	# endregion
}
