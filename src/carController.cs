/*
 * Switches the two cars between lanes when the player presses the on-screen buttons. The left car
 * moves between local X -4.04 and -1.35, and the right car between world X 4.04 and 1.35. Each
 * move tilts the car 45 degrees over 0.2 seconds, then snaps it upright. GameManager resets the
 * static lane flags on play.
 */
using UnityEngine;
using UnityEngine.UI;
public class carController : MonoBehaviour {
	public GameObject LeftCar;
	public GameObject RightCar;
	private float middlePoint;
	public static bool IsTheCarOnleft;
	public static bool IsTheCarOnRight;
	public Button firstBtn;
	public Button secondBtn;
	private bool IsPointerDown;




	void Start () {
		// This uses integer division, so a width of 1081 gives 540.
		middlePoint = Screen.width / 2;
		Debug.Log ("mifpoints" + middlePoint);
		// Both flags start true; for either car true means its outer lane, where it starts.
		IsTheCarOnleft = true;
		IsTheCarOnRight = true;
		firstBtn.gameObject.SetActive (false);
		secondBtn.gameObject.SetActive (false);
	}
	void Update () {		
		ShowCarButtons ();
	}
	void ShowCarButtons(){
		// Buttons show only while playing: GameManager uses IsPlaying == true together with
		// IsGameStart == true to mean a run is active.
		if (GameManager.IsPlaying == true && GameManager.IsGameStart == true) {
			firstBtn.gameObject.SetActive (true);
			secondBtn.gameObject.SetActive (true);
		} 
		// When IsPlaying is true but IsGameStart is false, neither branch runs and the buttons
		// keep their current state.
		if (GameManager.IsPlaying == false) {
			firstBtn.gameObject.SetActive (false);
			secondBtn.gameObject.SetActive (false);
		}
	}
	public void firstBtnClick(){
		MoveLeftCar();
	}
	public void secondBtnClick(){
		MoveRightCar ();
	}


	public void MoveLeftCar(){
		if (IsTheCarOnleft == true) {
			IsTheCarOnleft = false;
			// The car tilts toward where it is heading, and the completion callback turns it back
			// to 0 degrees in 0.01 seconds.
			LeanTween.rotateZ (LeftCar.gameObject, -45f, 0.2f).setOnComplete (rotateLeftCar);
			LeanTween.moveLocalX (LeftCar, -1.35f, 0.2f);
		} else if (IsTheCarOnleft == false) {
			LeanTween.rotateZ (LeftCar.gameObject, 45f, 0.2f).setOnComplete (rotateLeftCar);
			LeanTween.moveLocalX (LeftCar, -4.04f, 0.2f);
			IsTheCarOnleft = true;
		}
	}
	void MoveRightCar(){
		if (IsTheCarOnRight == false) {
			IsTheCarOnRight = true;
			LeanTween.rotateZ (RightCar.gameObject, -45f, 0.2f).setOnComplete (rotateRightCar);
			// The right car tweens its world X while the left car tweens its local X, so the two
			// targets are in different spaces.
			LeanTween.moveX (RightCar, 4.04f, 0.2f);
		} else if (IsTheCarOnRight == true) {
			LeanTween.rotateZ (RightCar.gameObject, 45f, 0.2f).setOnComplete (rotateRightCar);
			LeanTween.moveX (RightCar, 1.35f, 0.2f);
			IsTheCarOnRight = false;
		}
	}
	void rotateLeftCar(){
		LeanTween.rotateZ (LeftCar.gameObject, 0f, 0.01f);	
	}
	void rotateRightCar(){
		LeanTween.rotateZ (RightCar.gameObject, 0f, 0.01f);	
	}
	public void pointerDown(){
		IsPointerDown = true;
	}
	public void pointerDUp(){
		IsPointerDown = false;
	}
	
}
