/*
 * Runs banner, interstitial and rewarded video ads through the GoogleMobileAds API from one
 * persistent object, which other code reaches through the static instance field. Start preloads a
 * rewarded video and registers for the game-data update notification. UpdateWithNewGameData
 * applies GameData.isAdmobEnable: when it is false, RemoveAd tears the ads down, and when it is
 * true, StartAdmob rebuilds them. Banner and interstitial objects are recreated on each request.
 * The rewarded video uses the shared RewardBasedVideoAd.Instance, whose handlers are attached
 * once. Its callbacks record the viewing and reward outcome in two public flags that callers read
 * after the video closes.
 */
using UnityEngine;
using GoogleMobileAds.Api;
public class GoogleMobileAdsDemoScript : MonoBehaviour
{
	/// <summary>
	/// The first ShowInterstitial call only sets this to true and shows nothing, so interstitials
	/// can appear from the second call onward.
	/// </summary>
	bool showInters;

	private BannerView bannerView;
	private InterstitialAd interstitial;
	private RewardBasedVideoAd rewardAds;
	/// <summary>
	/// Handlers go onto the shared RewardBasedVideoAd singleton, so attaching them again on every
	/// load would make each callback run once per attachment.
	/// </summary>
	bool rewardBasedEventHandlersSet;
	/// <summary>
	/// The opened callback sets this and resets didReceiveReward to false, and only the rewarded
	/// callback sets that flag back to true. If this is true and didReceiveReward is false after
	/// the video closes, the video closed without the reward callback.
	/// </summary>
	public bool didViewRewardAd;
	public bool didReceiveReward;
	/// <summary>
	/// This is set when a rewarded load starts and cleared only by the loaded or failed callback,
	/// so RequestRewardAds calls made in between are dropped.
	/// </summary>
	bool isRewardAdsLoading;

	static public GoogleMobileAdsDemoScript instance = null;

	void Awake(){
		// Keeps this object across scene loads, so the ad objects and the notification
		// registration outlive the scene that created them.
		DontDestroyOnLoad (this);
	}

	// Use this for initialization
	void Start () {
		// The field is assigned in Start, not Awake, so scripts that read it in their own Awake,
		// before this Start runs, still see null.
		instance = this;
		RequestRewardAds ();
		// Registers with NotificationCenter under GlobalServices.UpdateNotificationID. OnDestroy
		// removes the same registration.
		NotificationCenter.DefaultCenter.AddObserver (this, GlobalServices.UpdateNotificationID);
	}


	public void StartAdmob () {
		GameData gameData = GameData.GetSharedGamedata ();
		// When ads are disabled nothing is requested. After RemoveAd, this does nothing until the
		// flag is set true again.
		if (gameData.isAdmobEnable) {
			CanvasDebug.LogMessage ("StartAdmob");

			RequestBanner ();
			RequestInterstitial ();
			// bannerView is non-null here because RequestBanner has just assigned it.
			bannerView.Show ();
		}
	}

	public void RemoveAd(bool saveCloud){
		CanvasDebug.LogMessage ("RemoveAd");
		GameData gameData = GameData.GetSharedGamedata ();
		// Clearing the flag first makes later StartAdmob calls do nothing, including those made
		// through UpdateWithNewGameData.
		gameData.isAdmobEnable = false;
		if (bannerView != null) {
			bannerView.Destroy ();
		}

		if (interstitial != null) {
			interstitial.Destroy ();
		}

		// UpdateWithNewGameData passes false, so applying incoming game data does not write it
		// back to the cloud.
		if (saveCloud)
			GPG_CloudSaveSystem.Instance.SaveToCloud ();
	}

	/// <summary>
	/// A disabled flag destroys the banner and interstitial. An enabled flag creates fresh ones and
	/// shows the banner, even if ads were already running.
	/// </summary>
	void UpdateWithNewGameData(){
		if(!GameData.GetSharedGamedata().isAdmobEnable)
			RemoveAd(false);
		else
			StartAdmob ();
		return;
	}

	void OnGUI(){
	}

	private void RequestBanner()
	{
		// Create a banner at the bottom of the screen, in place of the one before.
		if (this.bannerView != null)
			this.bannerView.Destroy ();
		// A smart-size banner anchored at the bottom. Only the loaded, failed and closed banner
		// handlers are attached below, and each one only logs.
		this.bannerView = new BannerView (VersionConfig.KEY_ADS_BANNER,
            AdSize.SmartBanner, AdPosition.Bottom);
		this.bannerView.OnAdLoaded += this.HandleAdLoaded;
		this.bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
		this.bannerView.OnAdClosed += this.HandleAdClosed;
		this.bannerView.LoadAd(this.createAdRequest());
		CanvasDebug.LogMessage ("RequestBanner");
	}

	private void RequestInterstitial()
	{
		// Create an interstitial, in place of the one before.
		if (this.interstitial != null)
			this.interstitial.Destroy ();
		this.interstitial = new InterstitialAd(VersionConfig.KEY_ADS_INTERSTITIAL);

		// Register for ad events.
		this.interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
		this.interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
		this.interstitial.OnAdClosed += this.HandleInterstitialClosed;

		// Load an interstitial ad.
		this.interstitial.LoadAd(this.createAdRequest());
	}

	public void RequestRewardAds(){
		if (isRewardAdsLoading)
			return;
		isRewardAdsLoading = true;
		RewardBasedVideoAd ads = RewardBasedVideoAd.Instance;
		AdRequest request = new AdRequest.Builder ().Build ();
		// On the first call, the load starts before the handlers below are attached.
		ads.LoadAd (request, VersionConfig.KEY_ADS_REWARD_NO_MOVES);

		if (!rewardBasedEventHandlersSet) {
			ads.OnAdLoaded += HandleRewardBasedVideoLoaded;
			ads.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
			ads.OnAdOpening += HandleRewardBasedVideoOpened;
			ads.OnAdStarted += HandleRewardBasedVideoStarted;
			ads.OnAdRewarded += HandleRewardBasedVideoRewarded;
			ads.OnAdClosed += HandleRewardBasedVideoClosed;
			ads.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
			rewardBasedEventHandlersSet = true;
		}
		CanvasDebug.LogMessage ("RequestBanner");
	}

	/// <summary>
	/// When no video is ready, this call shows nothing and starts a load instead, so the caller
	/// must try again later.
	/// </summary>
	public void ShowRewardAds(){
		RewardBasedVideoAd ads = RewardBasedVideoAd.Instance;
		if(ads.IsLoaded())
			ads.Show ();
		else
			RequestRewardAds ();
	}

	public bool IsRewardAdsLoaded(){
		RewardBasedVideoAd ads = RewardBasedVideoAd.Instance;
		return ads.IsLoaded ();
	}

	private AdRequest createAdRequest()
	{
		return new AdRequest.Builder()
			.Build();
	}

	/// <summary>
	/// Example: call 1 only sets showInters. Call 2 shows the interstitial if it has loaded, and
	/// otherwise starts a new load. Later calls behave like call 2.
	/// </summary>
	public void ShowInterstitial() {
		if (!showInters) {
			showInters = true;  
			return;
		}
		if (this.interstitial != null && this.interstitial.IsLoaded())
        {
            this.interstitial.Show();
        }
        else
        {
            // RequestInterstitial destroys the pending interstitial and starts a new one, so each
            // call made while a load is in progress restarts that load.
            RequestInterstitial();
            print("Interstitial is not ready yet.");
        }
	}

	void OnDestroy(){
		// Removal is skipped when DefaultCenter evaluates false.
		if (NotificationCenter.DefaultCenter)
			NotificationCenter.DefaultCenter.RemoveObserver (this, GlobalServices.UpdateNotificationID);
	}

	#region Banner callback handlers

    public void HandleAdLoaded(object sender, System.EventArgs args)
    {
        CanvasDebug.LogMessage("HandleAdLoaded event received.");
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
		CanvasDebug.LogMessage ("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleAdOpened(object sender, System.EventArgs args)
    {
        CanvasDebug.LogMessage("HandleAdOpened event received");
    }

    void HandleAdClosing(object sender, System.EventArgs args)
    {
        CanvasDebug.LogMessage("HandleAdClosing event received");
    }

    public void HandleAdClosed(object sender, System.EventArgs args)
    {
        CanvasDebug.LogMessage("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, System.EventArgs args)
    {
        CanvasDebug.LogMessage("HandleAdLeftApplication event received");
    }
	#endregion

	#region Interstitial callback handlers

    /// <summary>
    /// The interstitial handlers write to the Unity console through print, not through CanvasDebug.
    /// </summary>
    public void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
		print("HandleInterstitialLoaded event received.");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    public void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
        print("HandleInterstitialOpened event received");
    }

    void HandleInterstitialClosing(object sender, System.EventArgs args)
    {
        print("HandleInterstitialClosing event received");
    }

    public void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        print("HandleInterstitialClosed event received");
    }

    public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
    {
        print("HandleInterstitialLeftApplication event received");
    }
	#endregion

	#region RewardBasedVideo callback handlers

	/// <summary>
	/// Clearing the loading flag on both success and failure lets RequestRewardAds start another
	/// load.
	/// </summary>
	public void HandleRewardBasedVideoLoaded (object sender, System.EventArgs eventArgs) {
		isRewardAdsLoading = false;
		CanvasDebug.LogMessage("HandleRewardBasedVideoLoaded");
	}

	public void HandleRewardBasedVideoFailedToLoad (object sender, AdFailedToLoadEventArgs eventArgs) {
		isRewardAdsLoading = false;
		CanvasDebug.LogMessage("HandleRewardBasedVideoFailedToLoad");
		CanvasDebug.LogMessage(eventArgs.Message);
	}

	/// <summary>
	/// Resetting the reward flag at each open stops a reward from an earlier video from counting
	/// for this one.
	/// </summary>
	public void HandleRewardBasedVideoOpened (object sender, System.EventArgs eventArgs) {
		didViewRewardAd = true;
		didReceiveReward = false;
		CanvasDebug.LogMessage("HandleRewardBasedVideoOpened");
	}

	public void HandleRewardBasedVideoStarted (object sender, System.EventArgs eventArgs) {

	}

	/// <summary>
	/// Preloads the next video on close. If a load is already in progress, the isRewardAdsLoading
	/// guard drops this request.
	/// </summary>
	public void HandleRewardBasedVideoClosed (object sender, System.EventArgs eventArgs) {
		RequestRewardAds ();
	}

	public void HandleRewardBasedVideoLeftApplication (object sender, System.EventArgs eventArgs) {
		CanvasDebug.LogMessage("HandleRewardBasedVideoLeftApplication");
	}

	/// <summary>
	/// This is the only place didReceiveReward becomes true. The reward contents in args are not
	/// read.
	/// </summary>
	public void HandleRewardBasedVideoRewarded (object sender, Reward args) {
		didReceiveReward = true;
	}
	#endregion
}
