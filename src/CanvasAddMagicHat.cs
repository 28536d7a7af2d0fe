///////////////////////////////////////////////////////////////////////////////
// CanvasAddMagicHat.cs
///////////////////////////////////////////////////////////////////////////////

using UnityEngine;
using UnityEngine.UI;

using Firebase.RemoteConfig;
using Firebase.Analytics;

/// <summary>
/// Reward popup that slides in through CanvasGame. Start reads the static numHatsRewarded once, so
/// it must be set before the canvas is created. ShowTextNumHat replays the hat sound and writes the
/// count, e.g. "x3" for three hats.
/// </summary>
public class CanvasAddMagicHat : CanvasGame {
	public Text textMessage;
	public Text textNumHat;
	public static int numHatsRewarded = 0;

	# region Public methods

	public override void Start()
	{
		base.Start ();
		if (textMessage) {
			textMessage.text = "You received " + numHatsRewarded +" Magic Hats!";
		}
		AudioManager.PlaySound (AudioManager.Instance ().newMagicHat);
	}

	public void ShowTextNumHat()
	{
		AudioManager.PlaySound (AudioManager.Instance ().newMagicHat);
		textNumHat.text = "x" + numHatsRewarded;
	}

	public void DestroyMe()
	{
		Destroy (this.gameObject);
	}
	# endregion

	// Update is called once per frame
	void Update ()
	{
	}
}
