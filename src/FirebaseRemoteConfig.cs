/*
 * Fetches remote tuning values from Firebase Remote Config and copies them into public static
 * fields that other scripts read directly: rewards, interstitial percentages, free-gift timing,
 * share rate and a more-games list. Start registers in-code defaults and starts a fetch. Its
 * continuation activates the fetched values on success and then reads every key whether or not the
 * fetch succeeded. Until that continuation runs, the fields keep their initial zeros and a null
 * list, so readers that run earlier, such as MoreGamesContainer.Start, see those values.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Firebase.RemoteConfig;

public class FirebaseRemoteConfig : MonoBehaviour
{
    /// <summary>
    /// Every key is prefixed with VersionConfig.FBASE_PREFIX, so parameter names on the server must
    /// include that prefix to override the defaults.
    /// </summary>
    static string PREFIX = VersionConfig.FBASE_PREFIX;
    static string FBASE_MAGIC_HAT_MIN_REWARD = PREFIX + "MagicHatMinReward";
    static string FBASE_MAGIC_HAT_MAX_REWARD = PREFIX + "MagicHatMaxReward";
    static string FBASE_SHARE_SOCIAL_REWARD = PREFIX + "ShareOnSocialReward";
    static string FBASE_INTERS_END_PERCENT = PREFIX + "InterstitialEndPercent";
    static string FBASE_INTERS_HOME_PERCENT = PREFIX + "InterstitialHomePercent";
    static string FBASE_INTERS_REPLAY_PERCENT = PREFIX + "InterstitialReplayPercent";
    static string FBASE_INTERS_SPLASH_ADS_PERCENT = PREFIX + "InterstitialSplashAdsPercent";
    static string FBASE_FREE_GIFT_TIME = PREFIX + "FreeGiftTime";
    static string FBASE_FREE_GIFT_VALUE = PREFIX + "FreeGiftValue";
    static string FBASE_SHARE_FB_END_PERCENT = PREFIX + "ShareFBEndPercent";
    static string FBASE_MORE_GAMES_DATA = PREFIX + "MoreGamesData";
    
    /// <summary>
    /// These zeros and the null list are only pre-fetch values; the fetch continuation overwrites
    /// them, not Start itself.
    /// </summary>
    public static int magicHatMinReward = 0;
    public static int magicHatMaxReward = 0;
    public static int shareSocialReward = 0;
    public static int intersEndPercent = 0;
    public static int intersHomePercent = 0;
    public static int intersReplayPercent = 0;
    public static int intersSplashAdsPercent = 0;
    public static int freeGiftTime = 0;
    public static int freeGiftValue = 0;
    public static int shareFBEndPercent = 0;
    public static string[] moreGamesData = null;

	// Use this for initialization
	void Start ()
    {
        // Defaults are registered before the fetch so GetValue has a value for every key even when
        // the fetch fails; for example, the magic-hat reward then falls back to a minimum of 1 and
        // a maximum of 3.
        Dictionary<string, object> defaults = new Dictionary<string, object>();
        defaults.Add(FBASE_MAGIC_HAT_MIN_REWARD, 1);
        defaults.Add(FBASE_MAGIC_HAT_MAX_REWARD, 3);
        defaults.Add(FBASE_SHARE_SOCIAL_REWARD, 3);
        defaults.Add(FBASE_INTERS_END_PERCENT, 100);
        defaults.Add(FBASE_INTERS_HOME_PERCENT, 100);
        defaults.Add(FBASE_INTERS_REPLAY_PERCENT, 100);
        defaults.Add(FBASE_INTERS_SPLASH_ADS_PERCENT, 100);
        defaults.Add(FBASE_FREE_GIFT_TIME, 4);
        defaults.Add(FBASE_FREE_GIFT_VALUE, 1);
        defaults.Add(FBASE_SHARE_FB_END_PERCENT, 50);
        // The fallback for this list is an empty comma-separated string, as it is read back below.
        defaults.Add(FBASE_MORE_GAMES_DATA, "");
        
        Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults(defaults);
        // A zero cache expiration asks for fresh values on each launch rather than reusing an
        // earlier fetch.
        Task fetchTask = Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync(System.TimeSpan.Zero);
        fetchTask.ContinueWith(task => {
            if (task.IsCanceled || task.IsFaulted)
            {
                Debug.Log("Load Config Failed.");
            } else
            {
                Debug.Log("Load Config Completed.");
                // Fetched values reach GetValue only after activation, and activation happens only
                // on this success path.
                Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
            }
            // These reads come after the if/else, so they also run on a cancelled or faulted fetch
            // and pick up the default or previously active values; each LongValue is narrowed to
            // int.
            magicHatMinReward = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_MAGIC_HAT_MIN_REWARD).LongValue;
            magicHatMaxReward = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_MAGIC_HAT_MAX_REWARD).LongValue;
            shareSocialReward = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_SHARE_SOCIAL_REWARD).LongValue;
            intersEndPercent = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_INTERS_END_PERCENT).LongValue;
            intersHomePercent = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_INTERS_HOME_PERCENT).LongValue;
            intersReplayPercent = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_INTERS_REPLAY_PERCENT).LongValue;
            intersSplashAdsPercent = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_INTERS_SPLASH_ADS_PERCENT).LongValue;
            freeGiftTime = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_FREE_GIFT_TIME).LongValue;
            freeGiftValue = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_FREE_GIFT_VALUE).LongValue;
            shareFBEndPercent = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_SHARE_FB_END_PERCENT).LongValue;
            string moreGamesText = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(FBASE_MORE_GAMES_DATA).StringValue;
            // Empty pieces are dropped, so the default "" gives an empty array and "a,,b" gives
            // two entries; ButtonMoreGames later splits each entry on '&'.
            moreGamesData = moreGamesText.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            Debug.Log("magicHatMinReward " + magicHatMinReward);
            Debug.Log("magicHatMaxReward " + magicHatMaxReward);
            Debug.Log("shareSocialReward " + shareSocialReward);
            Debug.Log("intersEndPercent " + intersEndPercent);
            Debug.Log("intersHomePercent " + intersHomePercent);
            Debug.Log("intersReplayPercent " + intersReplayPercent);
            Debug.Log("intersSplashAdsPercent " + intersSplashAdsPercent);
            Debug.Log("freeGiftTime " + freeGiftTime);
            Debug.Log("freeGiftValue " + freeGiftValue);
            Debug.Log("shareFBEndPercent " + shareFBEndPercent);
            foreach (string item in moreGamesData)
            {
                Debug.Log("data: " + item);
            }
        });
	}

    // Update is called once per frame
    void Update()
    {
		
	}
}
