using UnityEngine;

/// <summary>
/// Shows explosions on the map: a SpriteEffect made from SpriteEffectPrefab, picked by the kind of
/// unit or shell, that removes itself when done.
/// </summary>
public class Explosion : MonoBehaviour {

	public struct EXPLOSION_DATA
	{
		public Vector2 position;
		public int typeOfUnit;
		public int typeOfTower;
	}

	private const float Z_LAYER_EXPLOSION = -8f;

	private const int TOWER_ROCKET_LAUNCHER = 102;
	private const int TOWER_HOWITZER = 106;

	private const int UNIT_TYPE_2 = 2;
	private const int UNIT_TYPE_10 = 10;
	private const int UNIT_TYPE_AIR_5 = 15;

	public GameObject SpriteEffectPrefab;

	/// <summary>
	/// position is in map points. A typeOfUnit above 100 is a tower's shell landing; otherwise a unit
	/// of that type was killed, by the tower type in typeOfTower.
	/// </summary>
	void setExplosionDestroy(EXPLOSION_DATA data)
	{
		string imageName;
		float scale = 1f;
		if (data.typeOfUnit > 100)
		{
			switch (data.typeOfUnit)
			{
			case TOWER_ROCKET_LAUNCHER:
				imageName = "explosion_rocket";
				break;
			case TOWER_HOWITZER:
				imageName = "explosion_howitzer";
				scale = 1.5f;
				break;
			default:
				return;
			}
		}
		else if (data.typeOfUnit <= UNIT_TYPE_2)
		{
			if (data.typeOfTower != TOWER_ROCKET_LAUNCHER && data.typeOfTower != TOWER_HOWITZER)
			{
				return;
			}
			imageName = "explosion_small";
		}
		else if (data.typeOfUnit <= UNIT_TYPE_10)
		{
			imageName = "explosion_vehicle";
		}
		else if (data.typeOfUnit <= UNIT_TYPE_AIR_5)
		{
			imageName = "explosion_air";
		}
		else
		{
			imageName = "explosion_vehicle";
			scale = 2f;
		}
		createEffect(data.position, imageName, 0.5f, scale);
	}

	/// <summary>
	/// Smoke where a tower was sold: count puffs within 20 points of position, each shown for
	/// duration seconds at the given scale.
	/// </summary>
	public void createParticleExplosion(Vector2 position, float duration, int count, float scale)
	{
		for (int i = 0; i < count; i++)
		{
			Vector2 offset = new Vector2(Random.Range(-20f, 20f), Random.Range(-20f, 20f));
			createEffect(position + offset, "smoke", duration, scale);
		}
	}

	private void createEffect(Vector2 position, string imageName, float duration, float scale)
	{
		float scalePoints = GetComponent<gameEngine>().scalePoints;
		GameObject effectObject = (GameObject)Instantiate(SpriteEffectPrefab, new Vector3(position.x / scalePoints, position.y / scalePoints, Z_LAYER_EXPLOSION), Quaternion.identity);
		effectObject.transform.parent = transform;
		effectObject.transform.localScale = new Vector3(scale, scale, 1f);
		SpriteEffect effect = effectObject.GetComponent<SpriteEffect>();
		effect.imageName = imageName;
		effect.isAnimate = true;
		effect.isRandomAngle = true;
		effect.duration = duration;
		effect.durationFade = 0.3f;
	}
}
