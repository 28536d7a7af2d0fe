///////////////////////////////////////////////////////////////////////////////
// CanvasMagicHatTutorial.cs
///////////////////////////////////////////////////////////////////////////////

using UnityEngine;
using UnityEngine.UI;

using Firebase.RemoteConfig;
using Firebase.Analytics;
public class CanvasMagicHatTutorial : CanvasGame {
	public Text textPage;
	public Text textContent1;
	public Text textContent2;
	public Text textNumHat;
	/// <summary>
	/// Page number starting at 1; the tutorial has two pages.
	/// </summary>
	int page = 1;

	# region Public methods

	public override void Start()
	{
		base.Start ();
		if (textNumHat != null) {
			textNumHat.text = "x" + GameData.GetSharedGamedata ().numMagicHat.ToString ();
		}
	}

	/// <summary>
	/// The first press switches to the second page's text; any later press slides the panel out and
	/// closes it.
	/// </summary>
	public void ButtonNextPage()
	{
		page++;
		if (page == 2) {
			textContent1.gameObject.SetActive (false);
			textContent2.gameObject.SetActive (true);
			textPage.text = "2/2";
		} else {
			HidePanelMain ();
		}
	}
	# endregion
}
