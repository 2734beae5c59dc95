using UnityEngine;

/// <summary>
/// Plays the explosion sound of a killed unit (isWeapon false, type is the unit type) or of a
/// landing shell (isWeapon true, type is the tower type) on its own AudioSource.
/// </summary>
public class SoundExplosion : MonoBehaviour {

	private const int TOWER_ROCKET_LAUNCHER = 102;
	private const int TOWER_HOWITZER = 106;

	private const int UNIT_TYPE_2 = 2;
	private const int UNIT_TYPE_10 = 10;
	private const int UNIT_TYPE_AIR_5 = 15;

	public bool isWeapon;
	public AudioSource sndFX;

	public AudioClip SOUND_DEATH_SOLDIER;
	public AudioClip SOUND_EXPLOSION_VEHICLE;
	public AudioClip SOUND_EXPLOSION_AIR;
	public AudioClip SOUND_EXPLOSION_BOSS;
	public AudioClip SOUND_EXPLOSION_ROCKET;
	public AudioClip SOUND_EXPLOSION_HOWITZER;

	void Awake()
	{
		sndFX = GetComponent<AudioSource>();
	}

	public void playSoundExplosion(int type)
	{
		AudioClip clip = null;
		if (isWeapon)
		{
			if (type == TOWER_ROCKET_LAUNCHER) clip = SOUND_EXPLOSION_ROCKET;
			if (type == TOWER_HOWITZER) clip = SOUND_EXPLOSION_HOWITZER;
		}
		else if (type <= UNIT_TYPE_2)
		{
			clip = SOUND_DEATH_SOLDIER;
		}
		else if (type <= UNIT_TYPE_10)
		{
			clip = SOUND_EXPLOSION_VEHICLE;
		}
		else if (type <= UNIT_TYPE_AIR_5)
		{
			clip = SOUND_EXPLOSION_AIR;
		}
		else
		{
			clip = SOUND_EXPLOSION_BOSS;
		}
		if (clip == null)
		{
			return;
		}
		sndFX.clip = clip;
		sndFX.Play();
	}
}
