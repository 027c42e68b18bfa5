/*
 * Splash-scene controller: it logs the Google Play connection result, connects when online and not
 * already connected, starts Firebase analytics, and loads "gameplay" after 3 seconds. OnDestroy
 * removes the handler from the static event, so it is not kept after the scene unloads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStart : MonoBehaviour {
	// Use this for initialization

	void Awake()
	{
		GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
	}

	void Start () {
		if (Application.internetReachability != NetworkReachability.NotReachable && !SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.IsConnected) {
			SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Connect ();
		}

		SA.AndroidNative.Firebase.Analytics.Init();
		SA.AndroidNative.Firebase.Analytics.SetEnabled (true);
		Invoke ("SceneLoad", 3f);
	}

	void OnDestroy(){
		GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
	}

	void SceneLoad(){
		SceneManager.LoadScene ("gameplay");
	}
	void ActionConnectionResultReceived (GooglePlayConnectionResult result) {
		if(result.IsSuccess) {
			Debug.Log("Connected!");
		} else {
			Debug.Log("Cnnection failed with code: " + result.code);
		}
	}
}
