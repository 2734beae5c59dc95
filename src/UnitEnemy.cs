/*
 * Runs one enemy unit of a tower-defence level, from setup through movement and damage to removal.
 * Init copies the unit's stats from LevelData by UnitType, scales health by difficulty, sets up
 * its effect emitters, and puts the unit on the first point of its chosen path. Each frame, Update
 * calls updateUnitCoordinate, which applies flame damage, walks the unit along controlPoints and
 * switches smoke or blood effects by remaining health. Damage comes in through SubHealthUnitEnemy.
 * A kill or reaching the path end runs removeUnitEnemy once, guarded by isRemove, then the
 * GameObject is destroyed after its particles, sound and wreck fade. UnitType, selectedPath,
 * selectedPathRandom, counterAir and randDamage must be set before Init.
 */
using UnityEngine;
using Random = UnityEngine.Random;

// Enemy Units prefab
public class UnitEnemy : MonoBehaviour
{
	/// <summary>
	/// Every move step returns early while this is nonzero; Init resets it to 0.
	/// </summary>
	private int waitCounter;
	
	/// <summary>
	/// Multiplier on MaxVelosity; 1 means full speed. It is reset to 1 when delayCounter counts
	/// down to zero.
	/// </summary>
	public float delayFactorCurrent;
	/// <summary>
	/// Counted down once per move step that gets past the early returns. On reaching zero the
	/// normal sprite is restored and the speed factor goes back to 1.
	/// </summary>
	public int delayCounter;
	
	/// <summary>
	/// Waypoint currently walked toward, in path units; world units are these divided by
	/// scalePoints.
	/// </summary>
	public Vector2 TargetCoordinateFloat;
	
	/// <summary>
	/// After each move step this holds that frame's step length in path units, not a speed.
	/// </summary>
	public float Velosity;
	public float MaxVelosity;
	
	public bool isAir;

	private int countMoneyOnDestroy;
	
	/// <summary>
	/// Index of the next control point to become the target. Init also uses it as the start index,
	/// so it must be below controlPoints.Length - 1 there.
	/// </summary>
	public int counterAir;
	
	public int counter;
	
	public float weightCoefficientOfDamage;
	public float ImagesMoveDuration;
	
	/// <summary>
	/// Tower type of the latest damage source; on a kill it selects the wreck sprite and whether
	/// the explosion sound and spawned units happen.
	/// </summary>
	public int typeSourceUnit;
	
	public bool isEnable;
	
	public bool isIce;
	
	/// <summary>
	/// Divisor from path coordinates to world units, copied from the engine in Init.
	/// </summary>
	private float scalePoints;
	
	public Vector2[] controlPoints;
	
	public Transform myTransform;

	/// <summary>
	/// Init multiplies the data velocity by 2 * 25 = 50; e.g. VELOSITY 0.5 gives 25 path units per
	/// second at game speed 1.
	/// </summary>
	private const float GLOBAL_VELOSITY = 25f;

	/// <summary>
	/// These are compared with == against levelDifficultyValue, so a match needs the exact same
	/// float value.
	/// </summary>
	private const float DifficultyEasy 		= 0.6f;
	private const float DifficultyMedium 	= 0.8f;
	private const float DifficultyHard 		= 1.0f;

	private const float M_PI		= 3.14159265f;
	private const float M_PI_2		= 1.57079632f;

	private const int TOWER_TYPE_BASE		= 100;

	private const int TOWER_MACHINE_GUN		= TOWER_TYPE_BASE + 1;
	private const int TOWER_ROCKET_LAUNCHER	= TOWER_TYPE_BASE + 2;
	private const int TOWER_NITROGEN		= TOWER_TYPE_BASE + 3;
	private const int TOWER_LIGHTNING		= TOWER_TYPE_BASE + 4;
	private const int TOWER_FLAMETHROWER	= TOWER_TYPE_BASE + 5;
	private const int TOWER_HOWITZER		= TOWER_TYPE_BASE + 6;
	
	/// <summary>
	/// Unit type ids are 1-based; Init indexes the LevelData tables with UnitType - 1.
	/// </summary>
	private const int UNIT_TYPE_1			=  1;
	private const int UNIT_TYPE_2			=  2;
	private const int UNIT_TYPE_3			=  3;
	private const int UNIT_TYPE_4			=  4;
	private const int UNIT_TYPE_5			=  5;
	private const int UNIT_TYPE_6			=  6;
	private const int UNIT_TYPE_7			=  7;
	private const int UNIT_TYPE_8			=  8;
	private const int UNIT_TYPE_9			=  9;
	private const int UNIT_TYPE_10			= 10;
	
	private const int UNIT_TYPE_AIR_1		= 11;
	private const int UNIT_TYPE_AIR_2		= 12;
	private const int UNIT_TYPE_AIR_3		= 13;
	private const int UNIT_TYPE_AIR_4		= 14;
	private const int UNIT_TYPE_AIR_5		= 15;
	
	private const int UNIT_TYPE_BOSS_1		= 16;
	private const int UNIT_TYPE_BOSS_2		= 17;
	private const int UNIT_TYPE_BOSS_3		= 18;
	
	private const float Z_LAYER_MAP							=  0f;
	private const float Z_LAYER_BLOOD						=  0f;
	private const float Z_LAYER_UNIT						= -1f;
	private const float Z_LAYER_SPARKS						= -2f;
	private const float Z_LAYER_TOWER_MOUNT					= -2f;
	private const float Z_LAYER_TOWER_FLAMETHROWER			= -3f;
	private const float Z_LAYER_TOWER						= -4f;
	private const float Z_LAYER_UNIT_SMOKE					= -4f;
	private const float Z_LAYER_MAP_TREES					= -5f;
	private const float Z_LAYER_UNIT_AIR_SHADOW				= -6f;
	private const float Z_LAYER_UNIT_AIR					= -7f;
	private const float Z_LAYER_UNIT_AIR_SMOKE				= -7f;
	private const float Z_LAYER_WEAPON						= -7f;
	private const float Z_LAYER_EXPLOSION					= -8f;

	/// <summary>
	/// Indices into particleEffect, which comes from GetComponentsInChildren, so they depend on the
	/// prefab's child order.
	/// </summary>
	private const int PARTICLE_FLAME						=  0;
	private const int PARTICLE_SMOKE_BLACK					=  1;

	public gameEngine gEngine;

	public float width;
	public float height;
	
	/// <summary>
	/// Z depth of the live unit: Z_LAYER_UNIT for ground, Z_LAYER_UNIT_AIR for air.
	/// </summary>
	private float zLayer;

	/// <summary>
	/// isRemove is set once when removal starts and stops further movement and damage.
	/// </summary>
	public bool isRemove;
	public bool isDelete;

	public float direction;
	public Vector2 centerFloat;
	public string UnitName;
	public int UnitType;
	public int unitNumber;
	public float HealthFull;
	public float HealthCurrent;
	public int selectedPath;
	public int selectedPathRandom;
	public int score;
	/// <summary>
	/// Amount sent to the engine's SubHealth when the unit reaches the end of its path.
	/// </summary>
	private int HealthDamage;

	/// <summary>
	/// flameTimeCounter is counted down per move step, and flameTimeDamage is applied on each step
	/// that flameTowerDamage reports as burning.
	/// </summary>
	public int flameTime;
	public int flameTimeCounter;
	public float flameTimeDamage;

	public bool isAnimated;
	public string imageName;

	public GameObject StreakTrackPrefab;
	public GameObject StreakTrackTankPrefab;
	public GameObject StreakTrackAirPrefab;

	public ParticleEmitter trackLeft;
	public ParticleEmitter trackRight;

	private LevelData levelData;

	public tk2dAnimatedSprite sprite;
	private tk2dSprite spriteShadow;

	private ParticleEmitter[] particleEffect;

	/// <summary>
	/// If nonzero, Init applies this as damage right after health is set up.
	/// </summary>
	public float randDamage;

	public GameObject BloodTrackPrefab;
	private GameObject BloodTrackObject;

	private ProgressBarHealth progressBarHealth;
	
	/// <summary>
	/// After a kill the wreck sprite holds for durationSprite seconds, then fades.
	/// </summary>
	public float durationSprite;
	public float durationFadeSprite;
	private float timeStampSprite;
	private float deltaSprite;
	public  float alphaSprite = 1.0f;
	/// <summary>
	/// Seconds the GameObject lives after removal. It is raised to cover particle lifetimes, the
	/// explosion sound and the wreck fade.
	/// </summary>
	private float MaxEnergyParticle;
	
	/// <summary>
	/// Health at or below this counts as dead.
	/// </summary>
	private float EPSILON = 0.0001f;

	void Awake ()
	{
		// Cached because the transform is written every frame.
		myTransform = transform;
	}

	/// <summary>
	/// An animated unit restarts the clip named UnitName; a static one shows the frame named
	/// imageName.
	/// </summary>
	public void animationSprite()
	{
		if (isAnimated)
		{
			sprite.Stop();
			sprite.Play(UnitName);
		}
		else
		{
			sprite.spriteId = sprite.GetSpriteIdByName(imageName);
		}
	}

	/// <summary>
	/// Air units never get an _ICE variant; they fall back to the normal sprite.
	/// </summary>
	public void animationICESprite()
	{
		if (isAir)
		{
			animationSprite();
			return;
		}
		if (isAnimated)
		{
			sprite.Stop();
			sprite.Play(UnitName + "_ICE");
		}
		else
		{
			sprite.spriteId = sprite.GetSpriteIdByName(imageName + "_ICE");
		}
	}
	
	/// <summary>
	/// Needs a parent that holds both gameEngine and LevelData; every stat comes from LevelData row
	/// UnitType - 1.
	/// </summary>
	public void Init()
	{
		gEngine	= transform.parent.GetComponent<gameEngine>();
		scalePoints = gEngine.scalePoints;
		
		levelData = transform.parent.GetComponent<LevelData>();

		progressBarHealth = GetComponentInChildren<ProgressBarHealth>();
		// The health bar stays hidden until the first damage shows it.
		progressBarHealth.gameObject.SetActiveRecursively(false);

		isRemove = false;
		isDelete = false;
		
		direction = 0;
		
		score = 0;
		
		waitCounter = 0;
		
		flameTime        = 0;
		flameTimeCounter = 0;
		flameTimeDamage  = 0;
		
		delayFactorCurrent = 1.0f;
		delayCounter = 0;

		TargetCoordinateFloat = new Vector2(0, 0);

		weightCoefficientOfDamage = 0;
		ImagesMoveDuration = 0;
		typeSourceUnit = 0;
		
		zLayer = Z_LAYER_UNIT;
		
		UnitName		= levelData.unitEnemyData[UnitType - 1].UnitName;
		imageName		= levelData.unitEnemyData[UnitType - 1].imageName;
		HealthFull		= levelData.unitEnemyData[UnitType - 1].HEALTH;
		HealthDamage	= levelData.unitEnemyData[UnitType - 1].HEALTH_DAMAGE;
		countMoneyOnDestroy = levelData.unitEnemyData[UnitType - 1].MONEY;
		MaxVelosity		= levelData.unitEnemyData[UnitType - 1].VELOSITY;
		isAir			= levelData.unitEnemyData[UnitType - 1].isAir;
		isAnimated		= levelData.unitEnemyData[UnitType - 1].isAnimated;
		width			= levelData.unitEnemyData[UnitType - 1].width;
		height			= levelData.unitEnemyData[UnitType - 1].height;
		
		// Example: data velocity 0.8 becomes 40.
		MaxVelosity *= 2 * GLOBAL_VELOSITY;
		
		// delayFactorCurrent is 1 here, so this equals MaxVelosity. The first move step replaces
		// it with a per-frame step.
		Velosity = MaxVelosity * delayFactorCurrent;
		
		// Easy (0.6) uses coefficient 0.8, medium (0.8) uses 0.9, any other value uses 1. Score is
		// computed from the unscaled data health; e.g. HEALTH 250 on easy gives (int)(250 * 0.8 /
		// 100) = 2, and results below 1 become 1.
		float unitWeapon_ScoreCoefficient = 1.0f;
		if (gEngine.dataManager.levelDifficultyValue == DifficultyEasy  ) unitWeapon_ScoreCoefficient = DifficultyMedium;
		if (gEngine.dataManager.levelDifficultyValue == DifficultyMedium) unitWeapon_ScoreCoefficient = 0.9f;
		score = (int)(HealthFull * unitWeapon_ScoreCoefficient / 100);
		if (score == 0) score = 1;
		
		// Example: HEALTH 250 at difficulty 0.8 gives 200 full and current health.
		HealthFull *= gEngine.dataManager.levelDifficultyValue;
		HealthCurrent = HealthFull;
		
		// A table entry of zero, or anything not above EPSILON, leaves health unchanged.
		float unitTypeDifficultyCoefficient = levelData.DIFFICULTY_UNIT_HEALTH_COEFFICIENT[UnitType - 1];
		if (unitTypeDifficultyCoefficient > EPSILON)
		{
			HealthFull *= unitTypeDifficultyCoefficient;
			HealthCurrent *= unitTypeDifficultyCoefficient;
		}
		
		name = "_" + UnitName + " " + unitNumber.ToString();
		
		sprite = GetComponentInChildren<tk2dAnimatedSprite>();

		sprite.spriteId = sprite.GetSpriteIdByName(imageName);
		animationSprite();
		
		// Array order must match PARTICLE_FLAME and PARTICLE_SMOKE_BLACK.
		particleEffect = GetComponentsInChildren<ParticleEmitter>();
		
		// Air units keep the shadow sprite and lose the flame emitter. Ground units lose the
		// shadow, and types 1 and 2 also lose the black smoke emitter.
		if (isAir)
		{
			zLayer = Z_LAYER_UNIT_AIR;

			spriteShadow = GetComponentInChildren<tk2dSprite>();
			spriteShadow.spriteId = spriteShadow.GetSpriteIdByName(imageName + "_shadow");

			Destroy(particleEffect[PARTICLE_FLAME].gameObject);
			particleEffect[PARTICLE_FLAME] = null;
		}
		else
		{
			spriteShadow = GetComponentInChildren<tk2dSprite>();
			Destroy(spriteShadow.gameObject);
			spriteShadow = null;
			
			if (UnitType == UNIT_TYPE_1 || UnitType == UNIT_TYPE_2)
			{
				Destroy(particleEffect[PARTICLE_SMOKE_BLACK].gameObject);
				particleEffect[PARTICLE_SMOKE_BLACK] = null;
			}
		}

		// Air types are not listed, so their flame slot, already nulled above, is not touched.
		switch(UnitType)
		{
			case UNIT_TYPE_1:
			case UNIT_TYPE_2:
				particleEffect[PARTICLE_FLAME].minSize = 0.4f;
				particleEffect[PARTICLE_FLAME].maxSize = DifficultyMedium;
				break;
			
			case UNIT_TYPE_3:
				particleEffect[PARTICLE_FLAME].minSize = DifficultyMedium;
				particleEffect[PARTICLE_FLAME].maxSize = 1f;
				break;
			
			case UNIT_TYPE_4:
			case UNIT_TYPE_5:
			case UNIT_TYPE_6:
			case UNIT_TYPE_7:
			case UNIT_TYPE_8:
				particleEffect[PARTICLE_FLAME].minSize = 1f;
				particleEffect[PARTICLE_FLAME].maxSize = 1.2f;
				break;
			
			case UNIT_TYPE_9:
			case UNIT_TYPE_10:
			case UNIT_TYPE_BOSS_1:
			case UNIT_TYPE_BOSS_2:
			case UNIT_TYPE_BOSS_3:
				particleEffect[PARTICLE_FLAME].minSize = 1.2f;
				particleEffect[PARTICLE_FLAME].maxSize = 1.4f;
				break;
		}

		controlPoints = levelData.PathMap[selectedPath, selectedPathRandom].PointsPath;

		// Initial heading points from the start point toward the next one.
		Vector2 target = controlPoints[counterAir + 1] - controlPoints[counterAir];
		direction = gEngine.GetAngel(target.x, target.y);
		
		// The same +180 degree offset is applied again every frame in Update.
		myTransform.eulerAngles = new Vector3(0.0f, 0.0f, direction * Mathf.Rad2Deg + 180.0f);
		
		myTransform.position	= new Vector3(controlPoints[counterAir].x / scalePoints, controlPoints[counterAir].y / scalePoints, zLayer);
		
		centerFloat			= controlPoints[counterAir];
		
		// With the target on the current position, the first move step sees zero distance and goes
		// straight into the waypoint loop.
		TargetCoordinateFloat	= centerFloat;
		
		if (randDamage != 0)
		{
			// Health is already set, so this can also show the progress bar.
			SubHealthUnitEnemy(randDamage);
		}
		
		isEnable = true;

		BloodTrackObject = null;

		GameObject streakTrack = null;
		float StreakTrackPosition = 0.3f;
		float StreakTrackEmission = 15.0f;
		float StreakTrackSize     = 0.35f;
		float AirTrackHeightPos   = 0.0f;
		// Types 9, 10 and BOSS_3 match no case below and get no tracks.
		switch(UnitType)
		{
			// Types 1 and 2 get a hidden blood trail child; the move step shows it once health
			// falls below 60%.
			case UNIT_TYPE_1:
			case UNIT_TYPE_2:
			{
				BloodTrackObject = Instantiate(BloodTrackPrefab, transform.position, Quaternion.identity) as GameObject;
				BloodTrackObject.transform.parent = transform;
				BloodTrackObject.SetActiveRecursively(false);
				break;
			}

			case UNIT_TYPE_3:
			{
				streakTrack = StreakTrackPrefab;
				StreakTrackPosition = 0.25f;
				StreakTrackEmission = 50.0f;
				StreakTrackSize     = 0.20f;
				break;
			}
			
			case UNIT_TYPE_4:
			{
				streakTrack = StreakTrackPrefab;
				StreakTrackPosition = 0.30f;
				StreakTrackEmission = 15.0f;
				StreakTrackSize     = 0.30f;
				break;
			}
			
			case UNIT_TYPE_5:
			{
				streakTrack = StreakTrackPrefab;
				StreakTrackPosition = 0.35f;
				StreakTrackEmission = 15.0f;
				StreakTrackSize     = 0.35f;
				break;
			}
			
			case UNIT_TYPE_6:
			{
				streakTrack = StreakTrackTankPrefab;
				StreakTrackPosition = 0.35f;
				StreakTrackEmission = 15.0f;
				StreakTrackSize     = 0.35f;
				break;
			}

			case UNIT_TYPE_7:
			{
				streakTrack = StreakTrackTankPrefab;
				StreakTrackPosition = 0.40f;
				StreakTrackEmission = 15.0f;
				StreakTrackSize     = 0.40f;
				break;
			}

			case UNIT_TYPE_8:
			{
				streakTrack = StreakTrackTankPrefab;
				StreakTrackPosition = 0.45f;
				StreakTrackEmission = 15.0f;
				StreakTrackSize     = 0.40f;
				break;
			}
			
			case UNIT_TYPE_BOSS_1:
			{
				streakTrack = StreakTrackPrefab;
				StreakTrackPosition = DifficultyEasy;
				StreakTrackEmission = 15.0f;
				StreakTrackSize     = 0.50f;
				break;
			}
			
			case UNIT_TYPE_BOSS_2:
			{
				streakTrack = StreakTrackTankPrefab;
				StreakTrackPosition = DifficultyMedium;
				StreakTrackEmission = 15.0f;
				StreakTrackSize     = 0.55f;
				break;
			}

			case UNIT_TYPE_AIR_1:
			{
				streakTrack = StreakTrackAirPrefab;
				StreakTrackPosition = 0.01f;
				StreakTrackEmission = 150.0f;
				StreakTrackSize     = 0.40f;
				// Air tracks are raised by a quarter of the unit height in world units.
				AirTrackHeightPos   = height / scalePoints / 4;
				break;
			}
			
			
			case UNIT_TYPE_AIR_2:
			{
				streakTrack = StreakTrackAirPrefab;
				StreakTrackPosition = 0.25f;
				StreakTrackEmission = 150.0f;
				StreakTrackSize     = 0.45f;
				AirTrackHeightPos   = height / scalePoints / 4;
				break;
			}

			case UNIT_TYPE_AIR_3:
			{
				streakTrack = StreakTrackAirPrefab;
				StreakTrackPosition = 0.20f;
				StreakTrackEmission = 150.0f;
				StreakTrackSize     = 0.45f;
				AirTrackHeightPos   = height / scalePoints / 4;
				break;
			}
			
			case UNIT_TYPE_AIR_4:
			{
				streakTrack = StreakTrackAirPrefab;
				StreakTrackPosition = 0.35f;
				StreakTrackEmission = 150.0f;
				StreakTrackSize     = 0.50f;
				AirTrackHeightPos   = height / scalePoints / 4;
				break;
			}
			
			case UNIT_TYPE_AIR_5:
			{
				streakTrack = StreakTrackAirPrefab;
				StreakTrackPosition = DifficultyEasy;
				StreakTrackEmission = 150.0f;
				StreakTrackSize     = 0.50f;
				AirTrackHeightPos   = height / scalePoints / 4;
				break;
			}
		}

		// Two copies are placed mirrored at -StreakTrackPosition and +StreakTrackPosition on local
		// x, with fixed size and emission.
		if (streakTrack != null)
		{
			GameObject NewTrackLeft  = Instantiate(streakTrack, transform.position, Quaternion.identity) as GameObject;
			GameObject NewTrackRight = Instantiate(streakTrack, transform.position, Quaternion.identity) as GameObject;
			NewTrackLeft.transform.parent  = transform;
			NewTrackRight.transform.parent = transform;
			NewTrackLeft.transform.localPosition  = new Vector3(-StreakTrackPosition, AirTrackHeightPos, 0.0f);
			NewTrackRight.transform.localPosition = new Vector3( StreakTrackPosition, AirTrackHeightPos, 0.0f);
			trackLeft  = NewTrackLeft .GetComponent<ParticleEmitter>();
			trackRight = NewTrackRight.GetComponent<ParticleEmitter>();
			
			trackLeft.minSize = StreakTrackSize;
			trackLeft.maxSize = StreakTrackSize;
			trackLeft.minEmission = StreakTrackEmission;
			trackLeft.maxEmission = StreakTrackEmission;
			
			trackRight.minSize = StreakTrackSize;
			trackRight.maxSize = StreakTrackSize;
			trackRight.minEmission = StreakTrackEmission;
			trackRight.maxEmission = StreakTrackEmission;
		}
	}
	
	/// <summary>
	/// The movement step is skipped after removal, and the death check here removes with reward.
	/// </summary>
	private void UnitEnemyUpdate()
	{
		if (isEnable && !gEngine.isPause && !gEngine.isOptions)
		{
			if (isEnable && !isRemove)
			{
				updateUnitCoordinate();
			}

			if (HealthCurrent <= EPSILON && !isRemove)
			{
				removeUnitEnemy(true);
			}
		}
	}
	
	/// <summary>
	/// A frame with deltaTime 0 or over one second moves nothing, but the transform is still synced
	/// from centerFloat below.
	/// </summary>
	private void Update()
	{
		if (gEngine.isPause)   return;
		if (gEngine.isOptions) return;

		if (Time.deltaTime != 0f && Time.deltaTime <= 1f)
		{
			UnitEnemyUpdate();
		}

		if(!isRemove)
		{
			myTransform.eulerAngles = new Vector3(0f, 0f, direction * Mathf.Rad2Deg + 180.0f);
			myTransform.position	= new Vector3(centerFloat.x / scalePoints, centerFloat.y / scalePoints, zLayer);

			if (isAir)
			{
				// Example: width 60 and height 80 give a diagonal of 100, so the shadow sits about
				// 14.3 path units right and down.
				float unitAirShadowOffset = Mathf.Sqrt(width * width + height * height) / 7f;
			
				spriteShadow.transform.eulerAngles = new Vector3(0.0f, 0.0f, direction * Mathf.Rad2Deg + 180.0f);
				spriteShadow.transform.position = new Vector3(myTransform.position.x + unitAirShadowOffset / scalePoints,
					myTransform.position.y - unitAirShadowOffset / scalePoints, spriteShadow.transform.position.z);
			}

			// This death check also covers frames whose move step was skipped.
			if (HealthCurrent <= EPSILON)
			{
				removeUnitEnemy(true);
			}
			
			return;
		}
		
		// After removal, the wreck sprite loses 0.01 alpha per frame once the hold time has
		// passed, so the fade speed follows frame rate.
		if (durationSprite != 0)
		{
			deltaSprite = Time.time - timeStampSprite;
			if (deltaSprite >= durationSprite)
			{
				if ((deltaSprite >= durationSprite + durationFadeSprite))
				{
					timeStampSprite = 0;
				}
				alphaSprite -= 0.01f;
				sprite.color = new Color(1f, 1f, 1f, alphaSprite);
			}
		}
	}

	/// <summary>
	/// Returns true while the counter is above zero and below flameTime after the decrement.
	/// Example: flameTime 3 with the counter set to 3 burns on two steps (counter 2, 1), then stops
	/// emission at 0 and returns false.
	/// </summary>
	public bool flameTowerDamage()
	{
		if (particleEffect.Length == 0)
			return false;
		
		if (flameTimeCounter != 0)
		{
			flameTimeCounter--;
			if (flameTimeCounter == 0)
			{
				if (particleEffect[PARTICLE_FLAME] != null)
				{
					particleEffect[PARTICLE_FLAME].emit = false;
				}
				return false;
			}
			else if (flameTimeCounter < flameTime)
			{
				if (particleEffect[PARTICLE_FLAME] != null)
				{
					particleEffect[PARTICLE_FLAME].emit = true;
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Flame damage is applied before the speed checks, so it hits even a stopped unit.
	/// </summary>
	private void updateUnitCoordinate()
	{
		if (flameTowerDamage())
		{
			typeSourceUnit = TOWER_FLAMETHROWER;
			SubHealthUnitEnemy(flameTimeDamage);
		}
		
		// A zero step from the previous call also skips the delay countdown below.
		if (Velosity == 0)
			return;
		
		if (waitCounter != 0)
			return;

		if (delayCounter != 0)
		{
			delayCounter--;
			if (delayCounter == 0)
			{
				animationSprite();
				delayFactorCurrent = 1.0f;
			}
		}
		
		// Per-frame step; e.g. MaxVelosity 25, factor 1, deltaTime 0.02 and game speed 2 give 1.0
		// path unit.
		Velosity = MaxVelosity * delayFactorCurrent * Time.deltaTime * gEngine.gameSpeedFloat;
		
		Vector2 previousTargetCoordinateFloat = centerFloat;
		float overflowVelosity = 0;
		bool isOverMove;

		float oldDistance = Vector2.Distance(TargetCoordinateFloat, centerFloat);
		isOverMove = checkOverMove(TargetCoordinateFloat, centerFloat, direction);
		// Enters when this step reaches the target or the target now lies at 90 degrees or more
		// from the heading, meaning it was passed.
		if (Velosity >= oldDistance || isOverMove)
		{
			// Past the last point: snap there and remove without reward, which costs base health.
			if (counterAir >= controlPoints.Length && !isRemove)
			{
				centerFloat = TargetCoordinateFloat;
				transform.position = new Vector3(centerFloat.x / scalePoints, centerFloat.y / scalePoints, zLayer);
				removeUnitEnemy(false);
				return;
			}
			
			// Advances through waypoints until the next leg would take the distance walked past
			// this frame's step. overflowVelosity keeps the length used up along the passed legs.
			for (int i = counterAir; i < controlPoints.Length; i++)
			{
				overflowVelosity = overflowVelosity + Vector2.Distance(TargetCoordinateFloat, previousTargetCoordinateFloat);
				previousTargetCoordinateFloat = TargetCoordinateFloat;
				TargetCoordinateFloat = controlPoints[counterAir];
				counterAir++;
				
				// If the step outlasts every remaining point, the loop ends with counterAir equal
				// to Length, and the next step's check above removes the unit.
				if (overflowVelosity + Vector2.Distance(TargetCoordinateFloat, previousTargetCoordinateFloat) > Velosity)
				{
					break;
				}
			}

		}
		// At exactly 60% or 30% only the smoke is switched on.
		float healthPercent = HealthCurrent / HealthFull * 100;
		if (healthPercent <= 100f && healthPercent > 60f)
		{
		}
		else
		{
			if (particleEffect[PARTICLE_SMOKE_BLACK] != null)
			{
				particleEffect[PARTICLE_SMOKE_BLACK].emit = true;
			}
			if (healthPercent < 60f && healthPercent > 30f)
			{
				if (UnitType == UNIT_TYPE_1 || UnitType == UNIT_TYPE_2)
				{
					// BloodTrackObject exists only for types 1 and 2, created in Init.
					if (!BloodTrackObject.active)
					{
						BloodTrackObject.SetActiveRecursively(true);
					}
				}
			}
			else if (healthPercent < 30)
			{
				if (particleEffect[PARTICLE_SMOKE_BLACK] != null)
				{
					particleEffect[PARTICLE_SMOKE_BLACK].minEmission = 2;
					particleEffect[PARTICLE_SMOKE_BLACK].maxEmission = 6;
				}
				
				if (UnitType == UNIT_TYPE_1 || UnitType == UNIT_TYPE_2)
				{
					if (!BloodTrackObject.active)
					{
						BloodTrackObject.SetActiveRecursively(true);
					}
				}
			}
		}
		
		Vector2 direct = TargetCoordinateFloat - previousTargetCoordinateFloat;
		// Example: step 5, target B 3 away, next point C 4 past B. The loop adds 3, takes C, and
		// breaks since 3 + 4 > 5, so the unit ends 2 units from B toward C.
		float dist = Velosity - overflowVelosity;
		direct.Normalize();
		Vector2 newProgress = previousTargetCoordinateFloat + direct * dist;
		direction = GetAngel(direct.x, direct.y);
		centerFloat = newProgress;
	}

	/// <summary>
	/// Compares the heading from point2 to point1 with direction. A difference of 90 degrees or
	/// more, e.g. target straight behind at 180, means the target was passed.
	/// </summary>
	public bool checkOverMove(Vector2 point1, Vector2 point2, float direction)
	{
		Vector2 trPos4 		= point1 - point2;
		float  direction1 	= Mathf.Rad2Deg * GetAngel(trPos4.x, trPos4.y);
		float  direction2 	= Mathf.Rad2Deg * direction;
		float  DeltaAngle 	= Mathf.Abs(Mathf.DeltaAngle(direction1, direction2));
		if (DeltaAngle >= 90)
			return true;
		else
			return false;
	}

	public float absf(float a)
	{
		if (a < 0)
			return (-a);
		else
			return a;
	}

	/// <summary>
	/// Angle in radians measured counterclockwise from the negative y axis: (0,-1) gives 0, (1,0)
	/// gives pi/2, (-1,0) gives -pi/2. An |x| at or below EPSILON is treated as vertical.
	/// </summary>
	public float GetAngel(float ax, float ay)
	{
		float angle;
		
		ax = -ax;
		ay = -ay;
		
		if (absf(ax) > EPSILON)
		{
			angle = ay / ax;
			angle = Mathf.Atan(angle);
			
			if (ax < 0)
				angle += M_PI;
		}
		else if (ay > 0)
		{
			angle = M_PI_2;
		}
		else
		{
			angle = -M_PI_2;
		}
		
		angle -= M_PI_2;
		
		return angle;
	}

	/// <summary>
	/// true means killed, which gives score, money, explosion, wreck and possible spawns. false
	/// means the path end was reached, which takes base health. Both clear the unit from the engine
	/// array and destroy it after 0.1 s plus MaxEnergyParticle.
	/// </summary>
	private void removeUnitEnemy(bool isDestroyUnitEnemy)
	{
		if (!isRemove)
		{
			isRemove = true;
			// Zeroing emitter energies stops new particles from living. The returned value is how
			// long those already emitted can last.
			MaxEnergyParticle = setAutoDestructParticle();
			
			Destroy(progressBarHealth.gameObject);
			if (isAir)
			{
				Destroy(spriteShadow.gameObject);
			}
			
			if (isDestroyUnitEnemy)
			{
				gEngine.scores += score;
				gEngine.explosion.SendMessage("setExplosionDestroy", 
				new Explosion.EXPLOSION_DATA {
					position = new Vector2(centerFloat.x, centerFloat.y),
					typeOfUnit = UnitType,
					typeOfTower = typeSourceUnit
				},
				SendMessageOptions.DontRequireReceiver );
				
				gEngine.SendMessage("AddMoneyCount", countMoneyOnDestroy);
				
				// Howitzer kills get no explosion sound and no spawned units.
				if (typeSourceUnit != TOWER_HOWITZER)
				{
					SoundExplosion soundExplosion;
					soundExplosion = gameObject.GetComponentInChildren<SoundExplosion>();
					if (soundExplosion != null)
					{
						soundExplosion.isWeapon = false;
						if (gEngine.dataManager.isSound)
						{
							soundExplosion.playSoundExplosion(UnitType);
						}
						if (soundExplosion.sndFX != null)
						{
							if (soundExplosion.sndFX.clip)
							{
								// The lifetime is stretched so the GameObject outlives the sound
								// clip.
								if (MaxEnergyParticle < soundExplosion.sndFX.clip.length)
								{
									MaxEnergyParticle = soundExplosion.sndFX.clip.length;
								}
							}
						}
					}
				}
				// Random.Range(0, 3) yields 0 to 2, so types 3, 5 and 6 call createUnitOfUnit with
				// 1 or 2 two times in three. Type 4 uses 0 to 3, calling with 1 to 3 three times
				// in four.
				switch(UnitType)
				{
					case UNIT_TYPE_3:
					{
						if (typeSourceUnit != TOWER_HOWITZER)
						{
							int bolboaski = Random.Range(0, 3);
							if (bolboaski != 0)
								gEngine.createUnitOfUnit(this, 1, bolboaski);
						}
						break;
					}
					case UNIT_TYPE_4:
					{
						if (typeSourceUnit != TOWER_HOWITZER)
						{
							int bolboaski = Random.Range(0, 4);
							if (bolboaski != 0)
								gEngine.createUnitOfUnit(this, 1, bolboaski);
						}
						break;
					}
					case UNIT_TYPE_5:
					{
						if (typeSourceUnit != TOWER_HOWITZER)
						{
							int bolboaski = Random.Range(0, 3);
							if (bolboaski != 0)
								gEngine.createUnitOfUnit(this, 1, bolboaski);
						}
						break;
					}
					case UNIT_TYPE_6:
					{
						if (typeSourceUnit != TOWER_HOWITZER)
						{
							int bolboaski = Random.Range(0, 3);
							if (bolboaski != 0)
								gEngine.createUnitOfUnit(this, 1, bolboaski);
						}
						break;
					}
				}

				sprite.Stop();
				// Types not listed, including air units and BOSS_3, get no wreck sprite.
				switch(UnitType)
				{
					case UNIT_TYPE_1:
					{
						switch (typeSourceUnit)
						{
							case TOWER_LIGHTNING:
							case TOWER_FLAMETHROWER:
								setBlackDestroy(40, 50);
							break;
							default:
								setBloodDestroy(80, 90);
							break;
						}
						break;
					}
					case UNIT_TYPE_2:
					{
						switch (typeSourceUnit)
						{
							case TOWER_LIGHTNING:
							case TOWER_FLAMETHROWER:
								setBlackDestroy(50, 60);
							break;
							default:
								setBloodDestroy(90, 100);
							break;
						}
						break;
					}
					case UNIT_TYPE_3:
					case UNIT_TYPE_4:
					case UNIT_TYPE_5:
						setBlackDestroy(90, 110);
						break;
					case UNIT_TYPE_6:
					case UNIT_TYPE_7:
					case UNIT_TYPE_8:
					case UNIT_TYPE_9:
						setBlackDestroy(120, 140);
						break;
					case UNIT_TYPE_10:
					case UNIT_TYPE_BOSS_1:
					case UNIT_TYPE_BOSS_2:
						setBlackDestroy(150, 180);
						break;
				}
				
				if (isAir)
				{
					Destroy(sprite.gameObject);
					Destroy(gameObject, 0.1f + MaxEnergyParticle);
				}
			}
			else
			{
				// On this path the sprite is destroyed at once, so no wreck shows.
				gEngine.SendMessage("SubHealth", HealthDamage);
				Destroy(sprite.gameObject);
			}
			
			gEngine.SendMessage("clearUnitEnemyArray", this);
			Destroy(gameObject, 0.1f + MaxEnergyParticle);
		}
	}

	/// <summary>
	/// Returns the largest maxEnergy among child emitters, then zeroes each emitter's energy range.
	/// </summary>
	private float setAutoDestructParticle()
	{
		float MaxEnergy = 0.0f;
		ParticleEmitter[] particleEmitter = GetComponentsInChildren<ParticleEmitter>();
		if (particleEmitter != null)
		{
			for (int i = 0; i < particleEmitter.Length; i++)
			{
				if (MaxEnergy < particleEmitter[i].maxEnergy)
				{
					MaxEnergy = particleEmitter[i].maxEnergy;
				}
				particleEmitter[i].minEnergy = 0;
				particleEmitter[i].maxEnergy = 0;
			}
		}
		return MaxEnergy;
	}
	
	/// <summary>
	/// Moves to the map layer and shows black1 to black3. It holds for 8 * FPS / 60 seconds (FPS 30
	/// gives 4 s) and fades for 2. Scale runs from iScaleMin to iScaleMax - 1 percent with a random
	/// 0 to 359 degree rotation, and lifetime grows to cover hold plus fade.
	/// </summary>
	public void setBlackDestroy(int iScaleMin, int iScaleMax)
	{
		myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, Z_LAYER_MAP);
		
		int typeNumber = Random.Range(1, 4);
		sprite.spriteId = sprite.GetSpriteIdByName("black" + typeNumber.ToString());
		
		durationSprite = 8f * (gEngine.FPS / 60f);
		durationFadeSprite = 2f;
		
		int scale = Random.Range(iScaleMin, iScaleMax);
		float scaleFloat = scale / 100f;
		sprite.transform.localScale = new Vector3(scaleFloat, scaleFloat, 1.0f);
		
		myTransform.eulerAngles = new Vector3(0.0f, 0.0f, Random.Range(0, 360));
		
		timeStampSprite = Time.time;
		if (MaxEnergyParticle < durationSprite + durationFadeSprite )
		{
			MaxEnergyParticle = durationSprite + durationFadeSprite;
		}
	}
	
	/// <summary>
	/// Same as setBlackDestroy, but on the blood layer with one of four blood sprites.
	/// </summary>
	public void setBloodDestroy(int iScaleMin, int iScaleMax)
	{
		myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, Z_LAYER_BLOOD);
		
		int typeNumber = Random.Range(1, 5);
		sprite.spriteId = sprite.GetSpriteIdByName("Soldier_destroy_blood0" + typeNumber.ToString());
		
		durationSprite = 8f * (gEngine.FPS / 60f);
		durationFadeSprite = 2f;
		
		int scale = Random.Range(iScaleMin, iScaleMax);
		float scaleFloat = scale / 100f;
		sprite.transform.localScale = new Vector3(scaleFloat, scaleFloat, 1.0f);
		
		myTransform.eulerAngles = new Vector3(0.0f, 0.0f, Random.Range(0, 360));
		
		timeStampSprite = Time.time;
		if (MaxEnergyParticle < durationSprite + durationFadeSprite )
		{
			MaxEnergyParticle = durationSprite + durationFadeSprite;
		}
	}
	
	/// <summary>
	/// Ignored once dead or removed. Negative damage heals, capped at HealthFull. A killing blow
	/// leaves the bar untouched, and removal happens on the next Update.
	/// </summary>
	public void SubHealthUnitEnemy(float damage)
	{
		if (HealthCurrent <= EPSILON)
		{
			return;
		}
		
		if (isRemove)
		{
			return;
		}

		HealthCurrent  -= damage;

		if (HealthCurrent > HealthFull)
		{
			HealthCurrent = HealthFull;
		}

		if ((HealthCurrent > EPSILON) && (progressBarHealth)) // PROGRESS BAR HEALTH
		{
			progressBarHealth.progress = HealthCurrent / HealthFull;
			// The bar gets a time two seconds ahead on every hit.
			progressBarHealth.time = Time.time + 2f;
			if (!progressBarHealth.gameObject.active)
			{
				progressBarHealth.gameObject.SetActiveRecursively(true);
			}
			progressBarHealth.SendMessage("ShowProgress");
		}
	}

	/// <summary>
	/// With the counter at 0, flameTowerDamage returns false until the counter is set again.
	/// </summary>
	public void flameTowerStop()
	{
		flameTimeCounter = 0;
		if (particleEffect[PARTICLE_FLAME] != null)
		{
			particleEffect[PARTICLE_FLAME].emit = false;
		}
	}
}
