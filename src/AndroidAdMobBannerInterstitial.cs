using System;
using UnityEngine;
using UnityEngine.SceneManagement;
 
 /// <summary>
 /// Holds interstitial setup; Instance is overwritten by whichever copy wakes last, with no
 /// duplicate check.
 /// </summary>
 public class AndroidAdMobBannerInterstitial : MonoBehaviour {
	

	

	public string InterstitialUnityId;

	public static AndroidAdMobBannerInterstitial Instance;




	void Awake(){
		Instance =  this;
		// Same init-or-swap rule as in AdManager, done in Awake so the id is set before Start
		// preloads.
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

	}



	void Start(){


		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
	}



	/// <summary>
	/// Despite its name this shows an interstitial, then immediately requests the next one so a
	/// later call has an ad ready; like AdManager's ad calls, only while "ShowAdd" is 0.
	/// </summary>
	public void ShowBanner()
	{
		if (PlayerPrefs.GetInt("ShowAdd") == 0)
		{
			SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.StartInterstitialAd();
			SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.LoadInterstitialAd();
		}
	}



	public string sceneBannerId
	{
		get {
			return SceneManager.GetActiveScene().name + "_" + gameObject.name;
		}
	}


	 	 	
	 
 }
