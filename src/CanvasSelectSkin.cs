/*
 * Runs the skin picker. Each button shows a color swatch, the current skin is highlighted, and
 * tapping a button highlights it and applies that skin through ThemeModeController.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasSelectSkin : MonoBehaviour
{

	public Button[] buttons = null;
	public GameObject mainPanel = null;

	// Use this for initialization
	void Start ()
	{
		mainPanel.GetComponent<Image>().color = Camera.main.backgroundColor;
		int numColor = 0;
		// Every button needs at least two Image components in its hierarchy: the first is the gray
		// frame and the second the swatch. The swatch for button n is shapeColors[n], so
		// shapeColors must have at least as many entries as there are buttons.
		foreach (Button btn in buttons)
		{
			Image[] imgs = btn.GetComponentsInChildren<Image>();

			Image imgColor = imgs[0];
			imgColor.color = Utilities.getColorFromRGB(160, 160, 160);
			imgColor = imgs[1];
			imgColor.color = BlockRandomData.getSharedInstance().shapeColors[numColor];
			numColor++;
		}

		// Highlights the current skin on open. This goes through ButtonSelect, so it reapplies the
		// skin and logs a change event.
		ButtonSelect(ThemeModeController.CurrentSkinIndex());
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	public void ButtonSelect(int index)
	{
		int numColor = 0;
		foreach (Button btn in buttons)
		{
			Image[] imgs = btn.GetComponentsInChildren<Image>();

			Image imgColor = imgs[0];
			// The selected button gets the darker gray (100) and all others the lighter gray
			// (160). An index that matches no button leaves all of them light but is still
			// applied.
			if (numColor != index)
			{
				imgColor.color = Utilities.getColorFromRGB(160, 160, 160);
			}
			else
			{
				imgColor.color = Utilities.getColorFromRGB(100, 100, 100);
			}
			numColor++;
		}

		ThemeModeController.UpdateToSkinIndex(index);
		Firebase.Analytics.FirebaseAnalytics.LogEvent(VersionConfig.PREFIX+"settings_click_change_skin_"+index);
	}

    public void ButtonBack()
	{
		Destroy(this.gameObject);
	}
}
