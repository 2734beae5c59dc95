using UnityEngine;

public class TraceShot : MonoBehaviour {

	public gameEngine gEngine;

	public Vector2 TargetCoordinateFloat;
	public Vector2 centerFloat; //start coordinates

	public float Velosity;

	public float direction;

	private Transform myTransform;
	private float scalePoints;

	public float R; // Distance between Point A and Point B

	// Use this for initialization
	void Start () {
		// The shot must sit two levels below the object holding gameEngine.
		gEngine = transform.parent.transform.parent.GetComponent<gameEngine>();
		scalePoints = gEngine.scalePoints;

		myTransform = transform;

		//TargetCoordinateFloat - Coordinates for shot
		//centerFloat - Start Coordinates

		Velosity = 30f;

		//Create direction

		Vector2 dV = TargetCoordinateFloat - centerFloat;
		direction = gEngine.GetAngel(dV.x, dV.y);
		myTransform.eulerAngles = new Vector3(0f,0f,direction * Mathf.Rad2Deg + 180);

	}
	
	// Update is called once per frame
	void Update () {



		Vector2 dV = TargetCoordinateFloat - centerFloat;


		R = Vector2.Distance(TargetCoordinateFloat, centerFloat);

		float _signDirectionX;
		float _signDirectionY;
		// Zero distance would divide by zero, so the shot stays still.
		if(R != 0)
		{
			// Each step is Velosity units per 60 fps frame along the unit direction, so the speed
			// does not depend on the frame rate. A step never goes past the target.
			_signDirectionX = dV.x * Mathf.Min(Velosity * (Time.deltaTime * 60f), R) / R;
			_signDirectionY = dV.y * Mathf.Min(Velosity * (Time.deltaTime * 60f), R) / R;
		}
		else
		{
			_signDirectionX = _signDirectionY = 0f;
		}


		centerFloat = new Vector2(centerFloat.x + _signDirectionX, centerFloat.y + _signDirectionY);

		// centerFloat is in game points; dividing by scalePoints gives world units, and z is kept.
		myTransform.position = new Vector3(centerFloat.x / scalePoints, centerFloat.y / scalePoints, myTransform.position.z);


		// Removed once less than one nominal step remains, so the shot never overshoots the
		// target.
		if(Velosity > R) Destroy(gameObject);


	}
}
