/*
 * Runs one play session of the twin-car game: the start, pause and retry screens, the score and a
 * best score saved in PlayerPrefs, the sound toggle, and hooks for ads, leaderboards, purchases
 * and sharing. The static IsPlaying and IsGameStart flags are shared with carController and
 * nextCarControl, which read them to decide on input and button visibility. Start saves the cars'
 * starting transforms so reterBut_click can restore them. Deth submits the score, shows an ad and
 * hides the play panels, and two seconds later Dethoo fills in and shows the retry screen. Update
 * handles the Escape key and runs the four lane timers down every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Owns the run state; IsPlaying is true during play and false on the pause and retry
/// screens.
/// </summary>
public class GameManager : MonoBehaviour {
	public int score;
	public Text Score;
	public Text score_retry;
	public Text BestScore_star;
	public Text bestScore_retry;
	public static bool IsPlaying;
	public static bool IsGameStart;
	public GameObject restartUI;
	public GameObject startUI;
	public GameObject GamePlay_panel;
	public GameObject GamePlay_panel2;
	public GameObject Pose_GameObjectUI;
	public GameObject HowToplayUI;
	public GameObject LeftCar;
	public GameObject RightCar;
	public ParticleSystem greenParticle;
	public ParticleSystem yellowParticle;
	public Button SoundBtn;
	/// <summary>
	/// These four static timers are only ever lowered here, by decreaseTimers, and are clamped to
	/// the range 0 to 1.
	/// </summary>
	public static float GreenleftTimer = 1f;
	public static float GreenrightTimer =1f;
	public static float YellowleftTimer = 1f;
	public static float YellowrightTimer =1f;
	public Vector3 RightCarPos;
	public Vector3 LeftCarPos;
	public Quaternion RightCarRot;
	public Quaternion LeftCarRot;

	void Start(){
		AdManager.instance.ShowBannerAd ();
		InAppPurchase.init ();
		// The cars' starting positions and rotations are saved before any move, so reterBut_click
		// can put them back.
		RightCarPos = RightCar.transform.position;
		LeftCarPos = LeftCar.transform.position;
		RightCarRot = RightCar.transform.rotation;
		LeftCarRot = LeftCar.transform.rotation;
		// This sets the rewarded-video unit id on the shared controller directly, apart from
		// AdManager's RewardedVideoId field.
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.SetRewardedVideoAdUnitID("YOUR_REWARDED_VIDEO_AD_UNIT_ID");


		// A value of 0 shows the sound-on sprite, so a missing key, which reads as 0, means sound
		// is on.
		if (PlayerPrefs.GetInt ("IsSoundOn") == 0) {
			SoundBtn.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("sound-on");
		} else {
			SoundBtn.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("sound-off");
		}
		// A missing key reads as 0, so the how-to-play panel appears until playBut_click stores a
		// nonzero value.
		if (PlayerPrefs.GetInt ("IsFirstPlayAfterInstall") == 0) {
			HowToplayUI.SetActive (true);
		} else {
			HowToplayUI.SetActive (false);
		}
		GamePlay_panel.SetActive (false);
		GamePlay_panel2.SetActive (false);
		// On the start screen IsPlaying is true but IsGameStart is false, so carController leaves
		// the car buttons hidden until play begins.
		IsGameStart = false;
		IsPlaying = true;
		startUI.SetActive (true);
		restartUI.SetActive (false);
		Pose_GameObjectUI.SetActive (false);
		// Called when the user should be rewarded for watching a video.
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewarded += HandleOnRewarded;
		LoadRewardedVideoAd ();
	}


	public void LoadRewardedVideoAd ()
	{
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.LoadRewardedVideo ();
	}

	public void ShowRewardedVideoAd ()
	{
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.ShowRewardedVideo ();
	}

	/// <summary>
	/// Removing the handler before adding it keeps one subscription even if the one from Start is
	/// still attached, because the handler detaches itself only when a reward arrives.
	/// </summary>
	public void StartVideoRewardAd(){
		if (PlayerPrefs.GetInt ("ShowAdd") == 0) {
			ShowRewardedVideoAd ();
			// Called when the user should be rewarded for watching a video.
			SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewarded -= HandleOnRewarded;
			SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewarded += HandleOnRewarded;
			// The next rewarded video is requested right after this one is shown.
			LoadRewardedVideoAd ();
		}
	}
	private void HandleOnRewarded(string rewardType,int amount){
		// Called when the user should be rewarded for watching a video.
		SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance.OnRewarded -= HandleOnRewarded;

	}


	void Update () {		
		backBtnClick ();
		decreaseTimers ();
	}
	
	void decreaseTimers() {
		// At 60 frames per second deltaTime is about 0.0167, so a timer at 1 reaches 0 after about
		// 60 frames and Clamp keeps it from going below 0.
		GreenleftTimer = Mathf.Clamp (GreenleftTimer-Time.deltaTime, 0, 1);
		GreenrightTimer = Mathf.Clamp (GreenrightTimer-Time.deltaTime, 0, 1);
		YellowleftTimer = Mathf.Clamp (YellowleftTimer-Time.deltaTime, 0, 1);
		YellowrightTimer = Mathf.Clamp (YellowrightTimer-Time.deltaTime, 0, 1);
	}

	public void ScoreUpdate(){
		score = score + 1;
		DeplayScore ();
	}
	public void DeplayScore(){
		Score.text = score.ToString ();

	}
	public void Deth(){

		// Subscribed once per manager, however many deaths; the handler resubscribes itself and
		// OnDestroy lets go of it.
		GooglePlayManager.ActionScoreSubmited -= OnScoreSubmited;
		GooglePlayManager.ActionScoreSubmited += OnScoreSubmited;
		SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.SubmitScoreById("YOUR_LEADERBOARD_ID", score,string.Empty);
		// This uses integer division. With a best score of 25, 25*60/100 = 15, so a score of 16 or
		// more gets the rewarded video and 15 or less the interstitial. With no best score saved,
		// the threshold is 0.
		if (score > ((PlayerPrefs.GetInt ("BestScore") * 60) / 100) ) {
			StartVideoRewardAd ();
		} else {
			AdManager.instance.ShowBannerInterstitial ();
		}
		GamePlay_panel.SetActive (false);
		GamePlay_panel2.SetActive (false);
		// Invoke finds the method by its name, so this string must match the method's name;
		// renaming the method stops the retry screen from appearing.
		Invoke ("Dethoo", 2f);
	}
	public void Dethoo(){
		// The saved best is compared before it is overwritten, so "BEST*" marks a new record, and
		// the text below shows the value after the update.
		if (PlayerPrefs.GetInt ("BestScore") < score ) {
			BestScore_star.text = "BEST*";
			PlayerPrefs.SetInt ("BestScore", score);
		} else {
			BestScore_star.text = "BEST";

		}
		score_retry.text = score.ToString ();
		bestScore_retry.text = PlayerPrefs.GetInt ("BestScore").ToString ();
		// Setting IsPlaying false stops input and hides the car buttons while the retry screen is
		// up.
		IsPlaying = false;
		restartUI.SetActive (true);
	}
	/// <summary>
	/// The cars and spawned objects are reset and the score is zeroed first; playBut_click then
	/// sets the flags and panels for a new session.
	/// </summary>
	public void reterBut_click(){
		RightCar.transform.position = RightCarPos;
		LeftCar.transform.position = LeftCarPos;
		RightCar.transform.rotation = RightCarRot;
		LeftCar.transform.rotation = LeftCarRot;
		FindObjectOfType<soundManager> ().ButtonPresssmusic ();
		FindObjectOfType<Spawner> ().destroySpanner ();
		score = 0;
		Score.text = score.ToString ();
		restartUI.SetActive (false);
		playBut_click ();
	}
	public void playBut_click(){
		FindObjectOfType<soundManager> ().ButtonPresssmusic ();
		PlayerPrefs.SetInt ("IsFirstPlayAfterInstall", 1);
		HowToplayUI.SetActive (false);
		GamePlay_panel.SetActive (true);
		GamePlay_panel2.SetActive (true);			
		IsGameStart = true;
		startUI.SetActive (false);
		Pose_GameObjectUI.SetActive (false);
		IsPlaying = true;
		// Both flags go back to true, matching the outer-lane starting positions that retry
		// restores.
		carController.IsTheCarOnleft = true;
		carController.IsTheCarOnRight = true;
		greenParticle.Play ();
		yellowParticle.Play ();
	}
	/// <summary>
	/// Clearing both flags hides the car buttons. Pressing Escape on the pause screen resumes
	/// through playBut_click.
	/// </summary>
	public void poseBtn_click(){
		AndroidAdMobBannerInterstitial.Instance.ShowBanner ();
		FindObjectOfType<soundManager> ().ButtonPresssmusic ();
		GamePlay_panel.SetActive (false);
		GamePlay_panel2.SetActive (false);
		IsGameStart = false;
		IsPlaying = false;
		Pose_GameObjectUI.SetActive (true);
	}
	public void homeBtn_click(){
		FindObjectOfType<soundManager> ().ButtonPresssmusic ();
		// Start treats any nonzero value as meaning the tutorial has been seen, so 11 works the
		// same as 1.
		PlayerPrefs.SetInt ("IsFirstPlayAfterInstall", 11);
		HowToplayUI.SetActive (false);
		SceneManager.LoadScene ("gameplay");
	}
	void backBtnClick(){
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// The checks run in order: quit from the bare start screen, resume from pause, pause
			// during play, and reload from the retry screen. The pause check has to come before
			// the play check.
			if (startUI.activeInHierarchy == true && GamePlay_panel.activeInHierarchy==false && Pose_GameObjectUI.activeInHierarchy==false && restartUI.activeInHierarchy==false) {
				Application.Quit ();
			} else if (startUI.activeInHierarchy == false && Pose_GameObjectUI.activeInHierarchy == true) {
				playBut_click ();
				Pose_GameObjectUI.SetActive (false);
			} else if (startUI.activeInHierarchy == false && GamePlay_panel.activeInHierarchy == true ) {
				poseBtn_click ();
				GamePlay_panel.SetActive (false);
				GamePlay_panel2.SetActive (false);
			} else if (restartUI.activeInHierarchy ==true) {
				// Reloading the scene runs Start again, which resets every panel and flag.
				SceneManager.LoadScene ("gameplay");
			}

		}

	}
	public void SoundButton_click(){
		FindObjectOfType<soundManager> ().ButtonPresssmusic ();
		if (PlayerPrefs.GetInt ("IsSoundOn") == 0) {
			
			SoundBtn.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("sound-off");
			PlayerPrefs.SetInt ("IsSoundOn", 1);
		} else {
			SoundBtn.GetComponent<Image> ().sprite = Resources.Load<Sprite> ("sound-on");
			PlayerPrefs.SetInt ("IsSoundOn", 0);
		}
	}
	void OnScoreSubmited(GP_LeaderboardResult result) {
		GooglePlayManager.ActionScoreSubmited -= OnScoreSubmited;
		string message = result.Message;
		Debug.Log("Score Submit Result for leaderboard  :" +  message);


		// The handler removes itself and then adds itself back, so exactly one subscription
		// remains after each result.
		GooglePlayManager.ActionScoreSubmited += OnScoreSubmited;
	}
	void OnDestroy(){
		GooglePlayManager.ActionScoreSubmited -= OnScoreSubmited;
	}


	public void rateGame(){
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.jaltalix.Crazytwinscar");
	}
	public void ShowLeaderBoard(){
		// Offline, nothing happens. When not connected, this only starts the connection, and a
		// second tap is needed to open the leaderboards.
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			if (SA.Common.Pattern.Singleton<GooglePlayConnection> .Instance.IsConnected == true) {
				// OnLeaderBoardsLoaded removes itself when called, so each tap adds a single
				// pending handler.
				GooglePlayManager.ActionLeaderboardsLoaded += OnLeaderBoardsLoaded;
				
				SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.LoadLeaderBoards();
				
				SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();
				Debug.Log ("in if condition ");



			}else {
				SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Connect();
				Debug.Log ("in else condition ");

			}

		}


	}
	public void Action_RemoveAds (string id) {
		Debug.Log ("clicking........");
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			// A successful purchase reaches InAppPurchase's callbacks, which write "ShowAdd" = 1
			// and hide the banner.
			InAppPurchase.purchase (id);
		}
	}
	void OnLeaderBoardsLoaded(GooglePlayResult result) {
		GooglePlayManager.ActionLeaderboardsLoaded -= OnLeaderBoardsLoaded;
		if(result.IsSucceeded)  {
			GPLeaderBoard board = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.GetLeaderBoard("YOUR_LEADERBOARD_ID");
			if(board == null)  {

				string lb_list = "Leader boards loadedYOUR_LEADERBOARD_ID not found in leader boards list";
				Debug.Log (lb_list);
				return;
			}
			
			
			long playerScore = board.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).LongScore;
			
		} else {
			AndroidMessage.Create("Leader-Boards Loaded error: ", result.Message);
		}
	}
	/// <summary>
	/// Builds an Android ACTION_SEND intent with a plain-text subject and store link, then starts
	/// it from Unity's current activity through JNI, so it only works on an Android device.
	/// </summary>
	public void Share_Action(){
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction",intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType","text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_SUBJECT"),"Crazy Twin Cars");
		intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_TEXT"),"https://play.google.com/store/apps/details?id=com.jaltalix.Crazytwinscar");

		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("startActivity",intentObject);
	}
	



}
