///////////////////////////////////////////////////////////////////////////////
// CanvasExitGame.cs
///////////////////////////////////////////////////////////////////////////////

using UnityEngine;
using System.Collections;

using Firebase.RemoteConfig;
using Firebase.Analytics;
public class CanvasExitGame : CanvasGame {
	/// <summary>
	/// Set in Start and cleared when either button is pressed, so it is non-null only while this
	/// dialog is up and still unanswered.
	/// </summary>
	public static CanvasExitGame shareInstance = null;

	#region Public methods

	/// <summary>
	/// Does not call base.Start, so the panel does not slide in and the game is not paused.
	/// </summary>
	public override void Start()
	{
		shareInstance = this;
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void ButtonYes()
	{
        StartCoroutine(Quit());
        shareInstance = null;
	}

	public void ButtonNo()
	{
		Destroy (this.gameObject);
		shareInstance = null;
	}
    /// <summary>
    /// Waits for the end of the current frame before calling Application.Quit.
    /// </summary>
    public static IEnumerator Quit()
    {
        yield return new WaitForEndOfFrame();
        Application.Quit();
    }
	#endregion
}
