/*
 * Holds build settings as mutable static fields. These are scene names loaded by
 * MainCameraLoadScene, feature switches read by the theme and startup code, ad unit ids passed to
 * the AdMob constructors and load calls, in-app product keys, and leaderboard ids.
 */
using UnityEngine;

public class VersionConfig
{
    public static string SCENE_MAIN_MENU_NAME = "MainMenuScene";
    public static string SCENE_GAME_1010_NAME = "GameScene";
    public static string SCENE_GAME_HEX_NAME = "GameSceneHex";
    public static string SCENE_TUTORIAL = "TutorialScene";
	public static bool DAILY_MODE = false;
	public static bool SAVE_GAME_DATA = false;
	public static string VERSION_NAME = "";
	public static string PREFIX = "";
	public static string FBASE_PREFIX = "Wood_";
    public static bool USING_COLOR_BACKGROUND = false;
	/// <summary>
	/// When false, ThemeModeController keeps its single white palette, never reports day mode, pins
	/// the square skin index to 0 and loads sprites only once.
	/// </summary>
	public static bool CHANGE_SKIN = false;
    public static bool WOOD_FALL = false;
	public static string FORMAT_NUMBER = "";
	public static string KEY_ADS_BANNER = "YOUR_BANNER_AD_UNIT_ID";
	public static string KEY_ADS_INTERSTITIAL = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	public static string KEY_ADS_REWARD_NO_MOVES = "YOUR_REWARDED_AD_UNIT_ID";

	public static string KEY_IP_REMOVE_ADS = "woodenblitz.removead";
	public static string KEY_IP_3_MAGIC_HATS = "woodenblitz.3_magic_hats";
	public static int DELTA_SIZE = 9;

    /// <summary>
    /// The 1010 modes each have three leaderboard ids, whereas the hex modes and DoubleCross each
    /// have a single string.
    /// </summary>
    public static string[] KEYS_LEADERBOARD_1010_CLASSIC = {"YOUR_LEADERBOARD_ID_CLASSIC_1", "YOUR_LEADERBOARD_ID_CLASSIC_2", "YOUR_LEADERBOARD_ID_CLASSIC_3" };
    public static string[] KEYS_LEADERBOARD_1010_BOMB = {"YOUR_LEADERBOARD_ID_BOMB_1", "YOUR_LEADERBOARD_ID_BOMB_2", "YOUR_LEADERBOARD_ID_BOMB_3" };
    public static string[] KEYS_LEADERBOARD_1010_ROTATE = { "YOUR_LEADERBOARD_ID_ROTATE_1", "YOUR_LEADERBOARD_ID_ROTATE_2", "YOUR_LEADERBOARD_ID_ROTATE_3" };
    public static string[] KEYS_LEADERBOARD_1010_HARD = { "YOUR_LEADERBOARD_ID_HARD_1", "YOUR_LEADERBOARD_ID_HARD_2", "YOUR_LEADERBOARD_ID_HARD_3" };

	public static string KEYS_LEADERBOARD_HEX_CLASSIC = "";
	public static string KEYS_LEADERBOARD_HEX_BOMB = "";
	public static string KEYS_LEADERBOARD_HEX_ROTATE = "";
	public static string KEYS_LEADERBOARD_HEX_HARD = "";
	public static string KEYS_LEADERBOARD_1010_DOUBLE_CROSS = "";
}
