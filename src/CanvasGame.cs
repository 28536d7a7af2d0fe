///////////////////////////////////////////////////////////////////////////////
// CanvasGame.cs
///////////////////////////////////////////////////////////////////////////////

using UnityEngine;
using UnityEngine.SceneManagement;
using Firebase.Analytics;

/// <summary>
/// Base of the popup canvases. Start pauses the game and slides panelMain in from above the screen.
/// HidePanelMain slides the panel out and fades panelBgr. When the fade ends, DidHidePanelMain
/// resumes the game and destroys the canvas. Subclasses override DidShowPanelMain to act once the
/// slide-in finishes.
/// </summary>
public class CanvasGame : MonoBehaviour {
	public GameObject panelBgr;
	public GameObject panelMain;

	# region Public methods

	public virtual void Start()
	{
		ShowPanelMain ();
	}

	/// <summary>
	/// Only the two game scenes are paused; in any other scene this does nothing. The hex
	/// controller also uses GameController's GameState enum.
	/// </summary>
	protected void PauseGame()
	{
		Scene scene = SceneManager.GetActiveScene();
		if(scene.name == VersionConfig.SCENE_GAME_1010_NAME)
			GameController.gameState = GameController.GameState.Pause;
		else if(scene.name == VersionConfig.SCENE_GAME_HEX_NAME)
			GameControllerHex.gameState = GameController.GameState.Pause;
	}

	protected void ResumeGame()
	{
		Scene scene = SceneManager.GetActiveScene();
		if(scene.name == VersionConfig.SCENE_GAME_1010_NAME)
			GameController.gameState = GameController.GameState.Playing;
		else if(scene.name == VersionConfig.SCENE_GAME_HEX_NAME)
			GameControllerHex.gameState = GameController.GameState.Playing;
	}

	// Update is called once per frame
	void Update()
	{
	}

	public virtual void ShowPanelMain()
	{
		PauseGame ();

		Vector3 posOld = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f);
		Vector3 posNew = posOld;
		// space is half the screen plus half the panel, so the panel starts with its bottom edge
		// at the top of the screen. Example: a 1920 screen and an 800 panel give space
		// 960+400=1360, a start centre at 2320, and a bottom edge at 1920.
		float space = Screen.height / 2f + panelMain.GetComponent<RectTransform> ().rect.height / 2f;
		posOld += new Vector3 (0, space, 0);

		panelMain.transform.position = posOld;
		iTween.MoveTo (panelMain, iTween.Hash ("position", posNew, "time", 0.5f, "onComplete", "DidShowPanelMain", "onCompleteTarget", gameObject));
	}

	public virtual void DidShowPanelMain()
	{

	}

	public virtual void HidePanelMain()
	{
		Vector3 posOld = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f);
		float space = Screen.height / 2f + panelMain.GetComponent<RectTransform> ().rect.height / 2f;
		posOld += new Vector3 (0, space, 0);

		iTween.MoveTo (panelMain, iTween.Hash ("position", posOld, "time", 0.5f));
		// Resume and destroy are chained to the 0.2 s fade, not the 0.5 s move, so the canvas is
		// destroyed before the slide-out finishes.
		iTween.FadeTo (panelBgr, iTween.Hash ("alpha", 0, "time", 0.2f, "onComplete", "DidHidePanelMain", "onCompleteTarget", gameObject));
	}

	public virtual void DidHidePanelMain()
	{
		ResumeGame ();
		Destroy (this.gameObject);
    }

    #endregion
}
