/*
 * Keeps one ad controller alive across scene loads and passes interstitial, banner and
 * rewarded-video requests to the shared AndroidAdMobController. Awake keeps a single instance and
 * hooks the editor video-load callback. Start then makes the ad controller use this component's
 * interstitial, banner and rewarded-video unit ids, calling Init when it is not yet inited and the
 * setters when it is. Each show call does nothing unless the "ShowAdd" preference is 0. Banners
 * are cached in a static dictionary under a scene-and-object key, so a later call reuses a banner
 * instead of creating another.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
 
 public class AdManager : MonoBehaviour {
	public static AdManager instance = null;
	public string InterstitialUnityId;
	public string RewardedVideoId;



	void Awake()
	{
		if (instance == null)
		{
			//if not, set instance to this
			instance = this;
		}
		//If instance already exists and it's not this:
		else if (instance != this)
		{
			//Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of an AdManager.
			Destroy(gameObject);    
			// Returning here skips DontDestroyOnLoad and the event subscription below, so only the
			// surviving instance gets editor video callbacks.
			return;
		}

		//Sets this to not be destroyed when reloading scene
		DontDestroyOnLoad(gameObject);

		// The handler removes itself on its first call, so this subscription delivers one load
		// result.
		SA_EditorAd.OnVideoLoadComplete += HandleOnVideoLoadComplete_Editor;
	}




	void Start()
	{
		// IsInited is checked again before each unit id because an Init in an earlier block may
		// already have inited the controller, sending the later ids through the setter branch
		// instead.
		if (SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.IsInited)
		{
			if (!SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.InterstisialUnitId.Equals(InterstitialUnityId))
			{
				SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.SetInterstisialsUnitID(InterstitialUnityId);
			}
		}
		else {
			SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.Init(InterstitialUnityId);
		}

		if (SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.IsInited)
		{
			if (!SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.BannersUunitId.Equals(BannersUnityId))
			{
				SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.SetBannersUnitID(BannersUnityId);
			}
		}
		else
		{
			SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.Init(BannersUnityId);
		}

		if (SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.IsInited)
		{
			if (!SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.RewardedVideoAdUnitId.Equals(RewardedVideoId))
			{
				SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.SetRewardedVideoAdUnitID(RewardedVideoId);
				// A rewarded video is requested from Start only on this path, when an
				// already-inited controller had a different rewarded id.
				LoadRewardedVideo();
			}
		}
		else {
			SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.Init(RewardedVideoId);
		}
	}




	public void ShowBannerInterstitial()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so ads show until a purchase handler in
		// InAppPurchase writes 1.
		if (PlayerPrefs.GetInt("ShowAdd") == 0)
		{
			SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.StartInterstitialAd();
		}
	}

	public void ShowBannerAd()
	{
		if (PlayerPrefs.GetInt("ShowAdd") == 0)
		{
			GoogleMobileAdBanner _banner;
			// The key comes from sceneBannerId; for example, scene "gameplay" and object "Ads"
			// give "gameplay_Ads".
			if (registerdBanners.ContainsKey(sceneBannerId))
			{
				_banner = registerdBanners[sceneBannerId];
			}
			else {
				_banner = SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.CreateAdBanner(anchor, size);
				registerdBanners.Add(sceneBannerId, _banner);
			}

			// A banner that this call has just created and that has not loaded yet is not shown
			// here; only a later call that finds it loaded shows it.
			if (_banner.IsLoaded && !_banner.IsOnScreen)
			{
				_banner.Show();
			}
		}
	}


	public void HideInterstitial()
	{
		if (registerdBanners.ContainsKey(sceneBannerId))
		{
			GoogleMobileAdBanner _banner = registerdBanners[sceneBannerId];
			if (_banner.IsLoaded)
			{
				if (_banner.IsOnScreen)
				{
					_banner.Hide();
				}
			}
			else {
				// The banner has not loaded yet, so clearing ShowOnLoad keeps it from appearing
				// once loading finishes.
				_banner.ShowOnLoad = false;
			}
		}
	}

	public void HideBanner()
	{
		if (registerdBanners.ContainsKey(sceneBannerId))
		{
			GoogleMobileAdBanner _banner = registerdBanners[sceneBannerId];
			if (_banner.IsLoaded)
			{
				if (_banner.IsOnScreen)
				{
					_banner.Hide();
				}
			}
			else {
				_banner.ShowOnLoad = false;
			}
		}
	}

	public void LoadRewardedVideo()
	{
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.LoadRewardedVideo();
	}
	public void ShowRewardedVideo()
	{
		if (PlayerPrefs.GetInt("ShowAdd") == 0)
		{
			Debug.Log("PlayerPrefs.GetInt (\"ShowAdd\")" + PlayerPrefs.GetInt("ShowAdd"));
			// IsVideoReady is set only by the editor load handler below; while it is false,
			// nothing is shown.
			if (IsVideoReady)
			{
				SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.ShowRewardedVideo();
			}
			else {
			}
		}
	}





	/// <summary>
	/// The dictionary is created on first access and shared by all instances through the static
	/// backing field.
	/// </summary>
	public static Dictionary<string, GoogleMobileAdBanner> registerdBanners
	{
		get {
			if (_registerdBanners == null)
			{
				_registerdBanners = new Dictionary<string, GoogleMobileAdBanner>();
			}

			return _registerdBanners;
		}
	}

	public string sceneBannerId
	{
		get {
			// Because the key includes the active scene's name, the same persistent object looks
			// up a different banner after a scene change.
			return SceneManager.GetActiveScene().name + "_" + gameObject.name;
		}
	}

	private static Dictionary<string, GoogleMobileAdBanner> _registerdBanners;

	public string BannersUnityId;

	public GADBannerSize size = GADBannerSize.SMART_BANNER;
	public TextAnchor anchor = TextAnchor.LowerCenter;

	private bool IsVideoReady;
	void HandleOnVideoLoadComplete_Editor(bool success)
	{
		// Removing the handler first makes it run once. After a failure, LoadRewardedVideo
		// requests again, but that later result no longer reaches this method.
		SA_EditorAd.OnVideoLoadComplete -= HandleOnVideoLoadComplete_Editor;
		if (success)
		{
			IsVideoReady = true;
			ShowRewardedVideo();
		}
		else {
			LoadRewardedVideo();
		}
	}
}
