using UnityEngine;

/// <summary>
/// A sprite that shows imageName where it was placed. A duration of 0 keeps it in place; once a
/// duration is set it stays that many seconds more, fades out over durationFade seconds and
/// destroys itself.
/// </summary>
public class SpriteEffect : MonoBehaviour {

	public string imageName;
	public bool isAnimate;
	public bool isRandomAngle;
	public float duration;
	public float durationFade;

	private tk2dAnimatedSprite sprite;
	private float timeShown;

	void Start()
	{
		sprite = GetComponentInChildren<tk2dAnimatedSprite>();
		sprite.spriteId = sprite.GetSpriteIdByName(imageName);
		if (isAnimate)
		{
			sprite.Play(imageName);
		}
		if (isRandomAngle)
		{
			transform.eulerAngles = new Vector3(0f, 0f, Random.Range(0, 360));
		}
	}

	void Update()
	{
		if (duration == 0f)
		{
			return;
		}
		timeShown += Time.deltaTime;
		if (timeShown < duration)
		{
			return;
		}
		if (timeShown >= duration + durationFade)
		{
			Destroy(gameObject);
			return;
		}
		float alpha = 1f - (timeShown - duration) / durationFade;
		sprite.color = new Color(1f, 1f, 1f, alpha);
	}
}
