using UnityEngine;

public class DownMenuButtonsAutoResize : MonoBehaviour {

	Transform myTransform; 
		
	
	void Start () {
		myTransform = transform;
		
		float H = 2f * Camera.main.orthographicSize;
		float W = H * Camera.main.aspect;
		
		// This H is the full view height, unlike the half-size used elsewhere, so W/2 is the
		// half-width and the object sits 8.5 units in from the right edge.
		float WW = (W / 2.0f) - 8.5f;
		
		myTransform.localPosition = new Vector3 (WW, myTransform.localPosition.y, 0);
	}
	
	// Update is called once per frame
	void Update () {
	
	}//End Update
	
}//End class DownMenuButtonsAutoResize
