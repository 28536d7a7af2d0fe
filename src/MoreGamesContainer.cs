/*
 * Hands the i-th remote more-games entry to the i-th button and stops at the shorter of the two
 * arrays; while the config list is still null, no button is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using Puzzle.Spawn;

public class MoreGamesContainer : MonoBehaviour
{
    public ButtonMoreGames[] buttons;

    // Use this for initialization
    void Start()
    {
        string[] moreGamesData = FirebaseRemoteConfig.moreGamesData;
        if (moreGamesData == null || buttons == null)
            return;
        for(int i = 0; i < moreGamesData.Length && i < buttons.Length; i++) {
            buttons[i].LoadData(moreGamesData[i]);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
