/*
 * Shows one more-games entry of the form "imageUrl&appId": LoadData splits it on '&' and, given at
 * least two parts, loads the image from the first and keeps the second for ShowGame's store link.
 */
using UnityEngine;
using UnityEngine.UI;
using Puzzle.Spawn;

public class ButtonMoreGames : MonoBehaviour
{
    public WWWImage wwwImage; 
    string appID;
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void LoadData(string data) {
        string[] buttonLoadData = data.Split('&');
        if (buttonLoadData.Length > 1) {
            wwwImage.url = buttonLoadData[0];
            wwwImage.LoadUrl();
            appID = buttonLoadData[1];
        }
    }

    public void ShowGame() {
      Application.OpenURL("market://details?id=" + appID);
    }
}
