// Stand-in for the Google Mobile Ads (AdMob) plug-in: a plain ad service whose loads complete on a
// later frame and whose full-screen ads pause the app while shown, as on a phone.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api {
	public class AdRequest {
		public class Builder {
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdSize {
		public static readonly AdSize Banner = new AdSize(320, 50), SmartBanner = new AdSize(-1, -2);
		public int Width { get; }
		public int Height { get; }
		public AdSize(int width, int height) { Width = width; Height = height; }
	}

	public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

	public class AdFailedToLoadEventArgs : EventArgs {
		public string Message { get; set; }
	}

	public class Reward : EventArgs {
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	/// <summary>
	/// Hidden object that runs the ad service's answers on a later frame. A new one (after the
	/// engine was reset) starts with no pending answers and a fresh rewarded-video singleton.
	/// </summary>
	class AdService : MonoBehaviour {
		static AdService host;
		static List<Action> waiting = new List<Action>(), ready = new List<Action>();

		public static AdService Current {
			get {
				if (!host) {
					waiting.Clear();
					ready.Clear();
					GameObject go = new GameObject("Ad Service");
					host = go.AddComponent<AdService>();
					DontDestroyOnLoad(go);
				}
				return host;
			}
		}

		public static void Later(Action action) {
			if (Current)
				waiting.Add(action);
		}

		/// <summary>Runs what waited a whole frame, so an answer never comes in the asking frame.</summary>
		void Update() {
			List<Action> now = ready;
			ready = waiting;
			waiting = new List<Action>();
			foreach (Action a in now)
				a();
		}
	}

	/// <summary>Load and show steps shared by the ad kinds.</summary>
	public abstract class Ad {
		readonly string adUnitId;
		protected readonly string kind;
		protected bool loaded, destroyed;
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		protected Ad(string adUnitId, string kind) { this.adUnitId = adUnitId; this.kind = kind; }

		protected void Raise(EventHandler<EventArgs> e) { e?.Invoke(this, EventArgs.Empty); }

		/// <summary>Answers on a later frame: loaded, or failed when the ad unit id is empty.</summary>
		protected void Load(string unitId) {
			AdService.Later(() => {
				if (destroyed)
					return;
				if (string.IsNullOrEmpty(unitId))
					OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Invalid ad unit id" });
				else {
					loaded = true;
					Raise(OnAdLoaded);
				}
			});
		}

		public void LoadAd(AdRequest request) { Load(adUnitId); }

		public bool IsLoaded() { return loaded && !destroyed; }

		/// <summary>
		/// A loaded full-screen ad: logs, opens, pauses the app and on a later frame resumes it and
		/// closes. It is then no longer loaded.
		/// </summary>
		public void Show() {
			if (!IsLoaded())
				return;
			loaded = false;
			Debug.Log("[ads] " + kind + " shown");
			Raise(OnAdOpening);
			Watched();
			EngineHost.ApplicationPause(true);
			AdService.Later(() => {
				EngineHost.ApplicationPause(false);
				Raise(OnAdClosed);
			});
		}

		protected virtual void Watched() { }

		public void Destroy() { destroyed = true; }
	}

	public class InterstitialAd : Ad {
		public InterstitialAd(string adUnitId) : base(adUnitId, "interstitial") { }
	}

	/// <summary>The app's one rewarded-video loader; its video grants one reward when watched.</summary>
	public class RewardBasedVideoAd : Ad {
		static RewardBasedVideoAd instance;
		AdService service;
		public event EventHandler<EventArgs> OnAdStarted;
		/// <summary>Never raised: no ad here sends the player to another app.</summary>
		public event EventHandler<EventArgs> OnAdLeavingApplication { add { } remove { } }
		public event EventHandler<Reward> OnAdRewarded;

		RewardBasedVideoAd() : base(null, "rewarded video") { }

		public static RewardBasedVideoAd Instance {
			get {
				if (instance == null || instance.service != AdService.Current)
					instance = new RewardBasedVideoAd { service = AdService.Current };
				return instance;
			}
		}

		public void LoadAd(AdRequest request, string adUnitId) { Load(adUnitId); }

		protected override void Watched() {
			Raise(OnAdStarted);
			OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
		}
	}

	/// <summary>A banner: logs when it becomes shown or hidden.</summary>
	public class BannerView : Ad {
		bool visible;
		public BannerView(string adUnitId, AdSize size, AdPosition position) : base(adUnitId, "banner") { }

		public new void Show() { SetVisible(true); }
		public void Hide() { SetVisible(false); }
		public new void Destroy() {
			SetVisible(false);
			destroyed = true;
		}

		void SetVisible(bool v) {
			if (destroyed || v == visible)
				return;
			visible = v;
			Debug.Log("[ads] banner " + (v ? "shown" : "hidden"));
		}
	}
}
