/*
 * Moves one car between two lanes. pointerDown and pointerDUp track whether its control is being
 * pressed, and during an active run Update toggles the car on the frame the mouse button goes
 * down.
 */
using UnityEngine;

/// <summary>
/// Single-car variant: moves the car between its starting lane and the lane 2.7 units to its right.
/// </summary>
public class nextCarControl : MonoBehaviour {
	private bool IsPointerDown;
	private float middlePoint;
	private float startLaneX;
	public GameObject LeftCar;
	public bool IsTheCarOnleft;



	void Start () {
		IsTheCarOnleft = true;
		middlePoint = Screen.width / 2;
		// The starting lane is saved once, so both targets are relative to it; a start at -4.04
		// makes the other lane -1.34.
		startLaneX = LeftCar.transform.localPosition.x;
	}
	
	// Update is called once per frame
	void Update () {		
		CheckMousepress ();
	}

	void CheckMousepress(){
		if (GameManager.IsPlaying == true && GameManager.IsGameStart == true) {
			// GetMouseButtonDown is true only on the frame of the press, so each held press
			// toggles the car once.
			if (IsPointerDown == true && Input.GetMouseButtonDown (0)) {
				FindObjectOfType<soundManager> ().ButtonPresssmusic ();
				MoveLeftCar ();
			}
		}

	}

	public void pointerDown(){
		IsPointerDown = true;
	}
	public void pointerDUp(){
		IsPointerDown = false;
	}

	public void MoveLeftCar() {
		if (IsTheCarOnleft == true) {
			IsTheCarOnleft = false;
			LeanTween.rotateZ (LeftCar.gameObject, -45f, 0.2f).setOnComplete (rotateLeftCar);
			LeanTween.moveLocalX (LeftCar, startLaneX + 2.7f, 0.2f);
		} else if (IsTheCarOnleft == false) {
			LeanTween.rotateZ (LeftCar.gameObject, 45f, 0.2f).setOnComplete (rotateLeftCar);
			LeanTween.moveLocalX (LeftCar, startLaneX, 0.2f);
			IsTheCarOnleft = true;
		}
	}

	void rotateLeftCar(){
		LeanTween.rotateZ (LeftCar.gameObject, 0f, 0.01f);	
	}
}
