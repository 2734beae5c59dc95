using UnityEngine;

public class TowerButtonsAutoResize : MonoBehaviour {
	private Transform myTransform;

	// Use this for initialization
	void Start () {
		myTransform = transform;
		//Find out camera resize
		float screenHeight = 2 * Camera.main.orthographicSize;
		float screenWidth = screenHeight * Camera.main.aspect;
		// Half the visible width is 15 thirtieths, so -13.5/30 sits the panel 1.5/30 of the width
		// in from the left edge at any aspect ratio.
		float moveX = screenWidth / 30 * -13.5f;

		myTransform.localPosition = new Vector3(moveX,myTransform.localPosition.y,0f);

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
