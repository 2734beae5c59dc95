using UnityEngine;

/// <summary>
/// A cursor that runs along route 0 of path PathNumber, again and again, to show where the coming
/// wave will walk. gameEngine destroys it when its countdown ends.
/// </summary>
public class DrawCursorPath : MonoBehaviour {

	public int PathNumber;

	private const float Z_LAYER_EXPLOSION = -8f;
	private const float VELOSITY = 400f;

	private gameEngine gEngine;
	private Vector2[] pointsPath;
	private int nextPoint;
	private Vector2 centerFloat;

	void Start()
	{
		gEngine = transform.parent.GetComponent<gameEngine>();
		LevelData levelData = transform.parent.GetComponent<LevelData>();
		pointsPath = levelData.PathMap[PathNumber, 0].PointsPath;
		centerFloat = pointsPath[0];
		nextPoint = 1;
		tk2dAnimatedSprite sprite = GetComponentInChildren<tk2dAnimatedSprite>();
		sprite.spriteId = sprite.GetSpriteIdByName(PathNumber == 0 ? "cursor_air" : "cursor_path");
		place();
	}

	void Update()
	{
		if (gEngine.isPause || gEngine.isOptions)
		{
			return;
		}
		float step = VELOSITY * Time.deltaTime;
		while (step > 0f)
		{
			Vector2 target = pointsPath[nextPoint];
			float distance = Vector2.Distance(centerFloat, target);
			if (distance > step)
			{
				Vector2 direct = target - centerFloat;
				direct.Normalize();
				centerFloat += direct * step;
				break;
			}
			step -= distance;
			centerFloat = target;
			nextPoint++;
			if (nextPoint == pointsPath.Length)
			{
				centerFloat = pointsPath[0];
				nextPoint = 1;
				break;
			}
		}
		place();
	}

	private void place()
	{
		Vector2 direct = pointsPath[nextPoint] - centerFloat;
		transform.position = new Vector3(centerFloat.x / gEngine.scalePoints, centerFloat.y / gEngine.scalePoints, Z_LAYER_EXPLOSION);
		transform.eulerAngles = new Vector3(0f, 0f, gEngine.GetAngel(direct.x, direct.y) * Mathf.Rad2Deg + 180f);
	}
}
