using UnityEngine;

/// <summary>
/// The health bar over a unit: ShowProgress draws the bar at progress (0..1), and the bar hides
/// itself once Time.time passes time.
/// </summary>
public class ProgressBarHealth : MonoBehaviour {

	public float progress;
	public float time;

	public void ShowProgress()
	{
		tk2dSprite bar = GetComponentInChildren<tk2dSprite>();
		bar.scale = new Vector3(progress, 1f, 1f);
		bar.color = new Color(1f - progress, progress, 0f);
	}

	void Update()
	{
		if (Time.time > time)
		{
			gameObject.SetActiveRecursively(false);
		}
	}
}
