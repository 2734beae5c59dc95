using System;
using UnityEngine;

public class Tower : MonoBehaviour
{
	/// <summary>
	/// Owning gameEngine, taken from the parent transform in Init; it supplies scalePoints, the
	/// enemy and weapon arrays, prefabs, sounds and the pause flags.
	/// </summary>
	public gameEngine gEngine;

	/// <summary>
	/// Mount prefabs; Init instantiates the one at index mountNumberPrefab as a child of this
	/// tower.
	/// </summary>
	public GameObject[] mountPrefab;

	public int mountNumberPrefab;

	/// <summary>
	/// Prefab that the Mortar and Rocket Launcher branches of TowerFire instantiate once per shot;
	/// it must carry a Weapon component.
	/// </summary>
	public GameObject weaponPrefab;

	public GameObject spriteMount;

	/// <summary>
	/// Degrees added to angleVelosity on each fixed step while turning; Init sets it per type, from
	/// 0.1 for the Mortar to 2 for the Minigun.
	/// </summary>
	private float accelerationTowerRotation;

	/// <summary>
	/// Current turning speed in degrees per fixed step; reset to 0 for each new target and capped
	/// at 5 in FixedUpdate.
	/// </summary>
	private float angleVelosity;

	/// <summary>
	/// Footprint radius, doubled in Init; it is drawn as the base ring and forms the inner edge of
	/// the radar sweep.
	/// </summary>
	public float baseRadius;

	/// <summary>
	/// Target position captured during a turn, used to aim the flame once the turret snaps onto the
	/// target.
	/// </summary>
	private Vector2 vectorVelosity;

	private const float GLOBAL_VELOSITY = 25f;

	private const float PHASE_COUNT_SEGMENTS = 359f;

	private const float PHASE_VELOSITY = 100f;

	private const float EPSILON = 0.0001f;

	private const float M_PI = 3.14159274f;

	private const float M_PI_2 = 1.57079637f;

	private const int MAX_LENGTH_LIGHTNING = 64;

	private const int UPGRADE_STATUS_FREE = 0;

	private const int UPGRADE_STATUS_BEGIN = 1;

	private const int UPGRADE_STATUS_PROCESS = 2;

	private const int TYPE_SEARCH_TARGET_DISTANCE = 1;

	private const int TYPE_SEARCH_TARGET_STRONG = 2;

	private const int TYPE_SEARCH_TARGET_WEAK = 3;

	private const float MAX_SPEED_ANGLE_STEP_TOWER_ROTATION = 5f;

	/// <summary>
	/// Set once by eraseTower; while it is true, FixedUpdate skips all combat and upgrade logic.
	/// </summary>
	public bool isRemove;

	/// <summary>
	/// When true, Update and FixedUpdate do nothing beyond the pause-time sound stop at the top of
	/// Update.
	/// </summary>
	public bool isDelete;

	/// <summary>
	/// True while the turret turns towards a newly chosen target; tracking and searching wait until
	/// FixedUpdate clears it.
	/// </summary>
	public bool isRotate;

	/// <summary>
	/// Set when a target is engaged; updateUnitFireCounter clears it once FireCounter reaches 0,
	/// which lets searchTowerTarget run again.
	/// </summary>
	public bool isBusy;

	/// <summary>
	/// Bearing to the target in radians, from getDirectionUnitTarget; callers multiply it by
	/// 57.29578 to get degrees.
	/// </summary>
	public float direction;

	/// <summary>
	/// Tower position in the same game units as UnitEnemy.centerFloat; drawing code divides these
	/// units by scalePoints to get world space.
	/// </summary>
	public Vector2 centerFloat;

	public string UnitName;

	public int UnitType;

	public int unitNumber;

	private const float STREAK_WIDTH_UNIT_DEFAULT = 10f;

	/// <summary>
	/// Stored at twice the configured range. The range checks double the measured distance, so a
	/// configured 240 still reaches targets up to 240 units away.
	/// </summary>
	public float FireRadius;

	/// <summary>
	/// Doubled like FireRadius; targets at or inside this distance are rejected, which gives the
	/// Mortar a dead zone.
	/// </summary>
	public float FireRadiusInside;

	/// <summary>
	/// Fixed steps between shots; TowerFire loads FireCounter with this value and
	/// updateUnitFireCounter counts it down.
	/// </summary>
	public int FireInterval;

	public int FireCounter;

	/// <summary>
	/// -1 after Init and 0 after the first completed upgrade, then rises up to MaxUpgradeValue; it
	/// also forms the suffix of the sprite names.
	/// </summary>
	public int UpgradeStage;

	private const float TIME_WAIT_UPGRADE = 2f;

	/// <summary>
	/// Damage per shot after Init multiplies it by FireInterval and divides it by CountShots; each
	/// upgrade rescales it and copies it into PowerCurrent and PowerRadius.
	/// </summary>
	private float PowerFull;

	/// <summary>
	/// Damage sent with SubHealthUnitEnemy; the Flamethrower also uses it as the burn damage for
	/// splashed neighbours.
	/// </summary>
	public float PowerCurrent;

	public float PowerRadius;

	private const int MAX_DAMAGE_COUNT_TARGETS = 4;

	private const int TIMEOUT_GAME_FRAME = 30;

	/// <summary>
	/// Doubled splash radius around the hit target for the Flamethrower and Nitrogen towers,
	/// compared against twice the distance in the same way as FireRadius.
	/// </summary>
	public float FireRadiusWeapon;

	private const float TOWER_SPY_RADIUS_COEFF = 1.5f;

	private const int TIME_FLAME_NOT_FOUND_TARGET = 40;

	/// <summary>
	/// Decides in Update whether the range ring, the inner ring and the radar sweep are shown.
	/// </summary>
	public bool isShowRadius;

	/// <summary>
	/// Init scales it by 2 and then by 25, so the Rocket's 6 becomes 300 and the Mortar's 25
	/// becomes 1250.
	/// </summary>
	public float WeaponVelosity;

	public int PowerView;

	/// <summary>
	/// Handoff between TowerFire and Update: 0 means new points may be written, and 1 means
	/// lightningPoints holds a shot to draw. Update sets 2 briefly while drawing, then returns it
	/// to 0.
	/// </summary>
	private int isLightningStatus;

	/// <summary>
	/// Scratch values rewritten at the start of every lightningDraw call.
	/// </summary>
	private int COUNT_NODES_POINT;

	private int COUNT_LEVEL_LIGHTNING;

	private int LENGTH_LIGHTNING;

	private int MAX_WIDTH_LIGHTNING;

	/// <summary>
	/// Endpoint pairs in game units: entries 2k and 2k+1 are the start and end of one trace, so the
	/// ten slots hold at most five segments.
	/// </summary>
	private Vector2[] lightningPoints;

	/// <summary>
	/// Number of valid entries in lightningPoints; Update acts only on the even counts 2 to 10.
	/// </summary>
	private int lightningPointsCount;

	/// <summary>
	/// Counted down on each running fixed step and zeroed by restoreOriginalTower.
	/// </summary>
	private int soundFXCounter;

	/// <summary>
	/// Idle countdown in searchTowerTarget. Whenever it reaches 0 with no target, the rocket pipe
	/// and salvo state reset and the countdown reloads from FireInterval.
	/// </summary>
	private int FireCounterWait;

	public int MaxUpgradeValue;

	/// <summary>
	/// Upgrade state: 0 is normal, 1 is requested and 2 is in progress. FixedUpdate moves 1 to 2
	/// through setUpgradeTower, and moves 2 back to 0 when the progress count completes.
	/// </summary>
	public int isUpgrade;

	/// <summary>
	/// Burn damage the Flamethrower writes to its main target's flameTimeDamage; it doubles on each
	/// upgrade when it is non-zero.
	/// </summary>
	private float PowerBurn;

	/// <summary>
	/// Value the Nitrogen tower writes into delayFactorCurrent; each upgrade divides it by 1.1, so
	/// 0.65 becomes about 0.591.
	/// </summary>
	public float frozenVelosity;

	/// <summary>
	/// For the Lightning tower, how many extra ground enemies a bolt may chain to; it starts at 1,
	/// grows by one per upgrade and is capped at 4.
	/// </summary>
	private int DamageCountTargets;

	private int countTimerBetweenFire;

	/// <summary>
	/// Rocket Launcher barrel that fires next: it cycles 0, 1 below stage 2 and 0, 1, 2 from stage
	/// 2.
	/// </summary>
	public int currentPipe;

	/// <summary>
	/// Burn length for the Flamethrower or slow length for Nitrogen, written into enemy counters;
	/// the Nitrogen tower doubles it on each upgrade.
	/// </summary>
	public int TimeIceFlame;

	/// <summary>
	/// Rockets per salvo; Init divides PowerFull by it, so a whole salvo deals the configured
	/// total.
	/// </summary>
	private int CountShots;

	/// <summary>
	/// Lets the weakest-target mode drop its current target once; restoreOriginalTower clears it.
	/// </summary>
	private bool isNextTarget;

	/// <summary>
	/// Target selection mode: 1 picks the nearest enemy or the one closest to the current aim, 2
	/// the highest predicted health, 3 the lowest.
	/// </summary>
	public int typeSearchTarget;

	/// <summary>
	/// Counts idle stopFlame calls; emission stops only after the count passes 40.
	/// </summary>
	private int flameCounterTarget;

	/// <summary>
	/// Desired turret angle in degrees for the current turn.
	/// </summary>
	public float angleTower;

	private float angleFlame;

	public int Price;

	public int PriceUpgrade;

	/// <summary>
	/// Rockets left in the current Rocket Launcher salvo.
	/// </summary>
	public int countTimer;

	public Vector2 FireCoordinate;

	public float radiusColorR;

	public float radiusColorG;

	public float radiusColorB;

	public float radiusColorA;

	/// <summary>
	/// True when the current target came from the 1.5x look-ahead search; it lets the tower keep
	/// facing an enemy that is still out of firing range.
	/// </summary>
	private bool isRotateHideTarget;

	/// <summary>
	/// Length in fixed steps of the running upgrade, counted by counterUpdateProgress.
	/// </summary>
	public int maxUpdateProgress;

	public int counterUpdateProgress;

	private const int MAX_LENGTH_SPRITE_ARRAY = 10;

	private const int TYPE_EXPLOSION_MISSILE = 1;

	private const int TYPE_EXPLOSION_UNIT_ENEMY_AIR = 2;

	private const int TYPE_EXPLOSION_UNIT_ENEMY = 3;

	private const int TYPE_EXPLOSION_TOWER = 4;

	private const int TYPE_EXPLOSION_WEAPON_GUN = 5;

	private const int TYPE_EXPLOSION_WEAPON_UNIT_TYPE_1 = 6;

	private const int TYPE_EXPLOSION_HOWITZER = 7;

	private const int TYPE_EXPLOSION_SMOKE = 8;

	private const int TOWER_TYPE_BASE = 100;

	private const int TOWER_MACHINE_GUN = 101;

	private const int TOWER_ROCKET_LAUNCHER = 102;

	private const int TOWER_NITROGEN = 103;

	private const int TOWER_LIGHTNING = 104;

	private const int TOWER_FLAMETHROWER = 105;

	private const int TOWER_HOWITZER = 106;

	/// <summary>
	/// Transform of the turret sprite, not of this GameObject; Update writes spriteAngleTower into
	/// its rotation.
	/// </summary>
	public Transform myTransform;

	/// <summary>
	/// Copied from gEngine in Init; game units are divided by it to give world units.
	/// </summary>
	private float scalePoints;

	/// <summary>
	/// Firing animation clip for the Minigun and Mortar; upgradeTower rebuilds it with the new
	/// stage suffix.
	/// </summary>
	private string animationName;

	/// <summary>
	/// Sprite name prefixes; the stage number is appended to choose the frame. A null towerName
	/// makes the turret sprite transparent at start.
	/// </summary>
	private string towerMountName;

	private string towerName;

	public string weaponImageName;

	/// <summary>
	/// Current target; checkTarget nulls it once the enemy's isRemove flag is set.
	/// </summary>
	public UnitEnemy unitEnemyTarget;

	private const float COEFFICIENT_SALE = 0.7f;

	private const float COEFFICIENT_PRICE_UPGRADE = 2f;

	private const float COEFFICIENT_FIRE_RADIUS = 1.1f;

	private const float COEFFICIENT_FIRE_RADIUS_INSIDE = 1.1f;

	private const float COEFFICIENT_FIRE_RADIUS_WEAPON = 1.1f;

	private const float COEFFICIENT_POWER = 2f;

	private const float COEFFICIENT_TIME_ICE_FLAME = 2f;

	private const float COEFFICIENT_FROZEN_VELOSITY = 1.1f;

	private const int UNIT_TYPE_1 = 1;

	private const int UNIT_TYPE_2 = 2;

	private const int UNIT_TYPE_3 = 3;

	private const int UNIT_TYPE_4 = 4;

	private const int UNIT_TYPE_5 = 5;

	private const int UNIT_TYPE_6 = 6;

	private const int UNIT_TYPE_7 = 7;

	private const int UNIT_TYPE_8 = 8;

	private const int UNIT_TYPE_9 = 9;

	private const int UNIT_TYPE_10 = 10;

	private const int UNIT_TYPE_AIR_1 = 11;

	private const int UNIT_TYPE_AIR_2 = 12;

	private const int UNIT_TYPE_AIR_3 = 13;

	private const int UNIT_TYPE_AIR_4 = 14;

	private const int UNIT_TYPE_AIR_5 = 15;

	private const int UNIT_TYPE_BOSS_1 = 16;

	private const int UNIT_TYPE_BOSS_2 = 17;

	private const int UNIT_TYPE_BOSS_3 = 18;

	private const float Z_LAYER_MAP = 0f;

	private const float Z_LAYER_BLOOD = 0f;

	private const float Z_LAYER_UNIT = -1f;

	private const float Z_LAYER_SPARKS = -2f;

	private const float Z_LAYER_TOWER_MOUNT = -2f;

	private const float Z_LAYER_TOWER = -3f;

	private const float Z_LAYER_TOWER_FLAMETHROWER_SMOKE = -4.2f;

	private const float Z_LAYER_TOWER_FLAMETHROWER = -4.5f;

	private const float Z_LAYER_LIGHTNING = -4f;

	private const float Z_LAYER_MAP_TREES = -5f;

	private const float Z_LAYER_RADAR = -6f;

	private const float Z_LAYER_UNIT_AIR_SHADOW = -6f;

	private const float Z_LAYER_UNIT_AIR = -7f;

	private const float Z_LAYER_WEAPON = -7f;

	private const float Z_LAYER_EXPLOSION = -8f;

	private const int PARTICLE_NITROGEN = 0;

	private const int PARTICLE_FLAMETHROWER = 1;

	private const int PARTICLE_SMOKE_BLACK = 2;

	private const int PARTICLE_LIGHTNING = 3;

	/// <summary>
	/// Turret sprite, chosen in Init from the number of child sprites.
	/// </summary>
	private tk2dAnimatedSprite sprite;

	/// <summary>
	/// Hit spark sprites: two when there are three child sprites, five when there are six.
	/// </summary>
	private tk2dAnimatedSprite[] spriteSparks;

	private ParticleEmitter particleFlamethrower;

	private ParticleEmitter particleFlamethrowerSmoke;

	/// <summary>
	/// Turret angle in degrees; it starts random in 0 to 360 and is then driven by turning and
	/// tracking.
	/// </summary>
	public float spriteAngleTower;

	/// <summary>
	/// Emitter offset from the turret in world units, H_FLAMETHROWER/scalePoints along the aim.
	/// </summary>
	private Vector2 flameThrowerPosition;

	/// <summary>
	/// Particle world velocity: the aim direction scaled to length 20.
	/// </summary>
	private Vector2 flameThrowerWorldVelosity;

	public LineRenderer lineTrace1;

	public LineRenderer lineTrace2;

	public LineRenderer lineTrace3;

	public LineRenderer lineTrace4;

	public LineRenderer lineTrace5;

	public LineRenderer lineTrace6;

	/// <summary>
	/// Current radar sweep angle in radians; it decreases on each rendered frame and wraps at 0.
	/// </summary>
	public float phase;

	/// <summary>
	/// Angle between ring vertices; 359 of these steps make one full turn.
	/// </summary>
	public float phase_step;

	/// <summary>
	/// Sweep advance per frame, about 2π/100, so one sweep takes 100 rendered frames.
	/// </summary>
	public float phase_step_velosity;

	public Color radarSuccess;

	public Color radarError;

	private TrailRenderer radarTrail;

	private LineRenderer radarLine;

	public LineRenderer radarLineBase;

	private LineRenderer radarLineInside;

	/// <summary>
	/// Gates the radar visibility in Update and all of FixedUpdate's logic.
	/// </summary>
	public bool isEnable;

	public tk2dTextMesh labelUpgradeStatus;

	public float labelUpgradeStatusAlpha;

	public bool isInitComplete;

	public AudioClip SOUND_TOWER_FIRE;

	private AudioSource sndFire;

	private AudioSource sndFX;

	/// <summary>
	/// Nozzle distance from the turret centre in game units: 70 for the Flamethrower, 50 for
	/// Nitrogen.
	/// </summary>
	private float H_FLAMETHROWER = 70f;

	/// <summary>
	/// Resets all runtime state, then configures the tower from UnitType, which must already be
	/// set; an unlisted type keeps zero stats. It must run before Update or FixedUpdate, because
	/// both dereference gEngine, sprite, myTransform and the radar renderers assigned here.
	/// </summary>
	public void Init()
	{
		radarSuccess = new Color(0.627451f, 0.627451f, 0.7450981f);
		radarError = new Color(0.7843137f, 0.2352941f, 0.2352941f);
		isEnable = false;
		sndFX = null;
		// The tower must be parented under the gameEngine object, or this line and every later
		// gEngine access fail.
		gEngine = transform.parent.GetComponent<gameEngine>();
		scalePoints = gEngine.scalePoints;
		isLightningStatus = 0;
		lineTrace1 = null;
		lineTrace2 = null;
		// Collected once up front; the Minigun and Lightning cases take their trace renderers from
		// fixed positions in this list.
		LineRenderer[] lineRenderers = GetComponentsInChildren<LineRenderer>();
		// The sweep starts at a full turn, 2π, and runs downward.
		phase = 6.28318548f;
		// 0.0175019112 × 359 ≈ 6.2832, so 359 vertex steps close one circle.
		phase_step = 0.0175019112f;
		phase_step_velosity = 0.0628318608f;
		accelerationTowerRotation = 0f;
		angleVelosity = 0f;
		isShowRadius = true;
		PowerFull = 0f;
		PowerCurrent = 0f;
		PowerRadius = 0f;
		FireRadiusWeapon = 0f;
		FireRadius = 0f;
		FireInterval = 0;
		FireCounter = 0;
		FireRadiusInside = 0f;
		WeaponVelosity = 0f;
		isBusy = false;
		direction = 0f;
		isRotate = false;
		isRemove = false;
		isDelete = false;
		UnitName = string.Empty;
		unitEnemyTarget = null;
		lightningPoints = new Vector2[10];
		lightningPointsCount = 0;
		FireCounterWait = 0;
		soundFXCounter = 0;
		maxUpdateProgress = 0;
		counterUpdateProgress = 0;
		isRotateHideTarget = true;
		typeSearchTarget = 1;
		flameCounterTarget = 0;
		currentPipe = 0;
		TimeIceFlame = 0;
		CountShots = 0;
		radiusColorR = 0f;
		radiusColorG = 255f;
		radiusColorB = 0f;
		radiusColorA = 40f;
		FireCoordinate = new Vector2(0f, 0f);
		countTimer = 0;
		PriceUpgrade = 0;
		isRemove = false;
		UpgradeStage = -1;
		MaxUpgradeValue = 3;
		isUpgrade = 0;
		isNextTarget = false;
		isBusy = false;
		isRotate = false;
		FireCounter = 0;
		// The first AudioSource becomes the looping fire sound and the second, if present, the
		// effects source; with no sources, sndFire stays null.
		AudioSource[] audioSources = GetComponents<AudioSource>();
		if (audioSources != null && audioSources.Length != 0)
		{
			sndFire = audioSources[0];
			sndFire.clip = SOUND_TOWER_FIRE;
			// Play followed at once by Stop leaves the clip assigned and the tower silent.
			sndFire.Play();
			sndFire.Stop();
			sndFire.loop = true;
			if (audioSources.Length > 1)
			{
				sndFX = audioSources[1];
			}
		}
		// Per-type base stats; the radii and speeds here are configured values that are doubled
		// after the switch.
		switch (UnitType)
		{
		case 101:
			if (lineRenderers.Length >= 2)
			{
				lineTrace1 = lineRenderers[1];
				lineTrace2 = lineRenderers[2];
			}
			UnitName = "Minigun";
			Price = 20;
			baseRadius = 32f;
			animationName = "TOWER_MACHINE_GUN_0";
			towerMountName = "tower1_platform_upgrade";
			towerName = "tower1_upgrade";
			PowerView = 100;
			FireRadius = 240f;
			FireRadiusInside = 0f;
			FireRadiusWeapon = 0f;
			FireInterval = 5;
			PowerFull = 2.24f;
			PowerCurrent = PowerFull;
			WeaponVelosity = 0f;
			DamageCountTargets = 0;
			accelerationTowerRotation = 2f;
			frozenVelosity = 0f;
			PowerBurn = 0f;
			TimeIceFlame = 0;
			CountShots = 0;
			break;
		case 102:
			UnitName = "Rocket Launcher";
			Price = 50;
			baseRadius = 26f;
			animationName = null;
			towerMountName = "tower2_platform_upgrade";
			towerName = "tower2_upgrade";
			weaponImageName = "rocket";
			PowerView = 500;
			FireRadius = 360f;
			FireRadiusInside = 0f;
			FireRadiusWeapon = 0f;
			FireInterval = 90;
			PowerFull = 5.6f;
			PowerCurrent = PowerFull;
			WeaponVelosity = 6f;
			DamageCountTargets = 0;
			accelerationTowerRotation = 1f;
			frozenVelosity = 0f;
			PowerBurn = 0f;
			TimeIceFlame = 0;
			CountShots = 2;
			break;
		case 106:
			UnitName = "Mortar";
			Price = 200;
			baseRadius = 45f;
			animationName = "TOWER_HOWITZER_0";
			towerMountName = "tower6_platform_upgrade";
			towerName = "tower6_upgrade";
			weaponImageName = "howitzer_weapon";
			PowerView = 3000;
			FireRadius = 360f;
			FireRadiusInside = 180f;
			FireRadiusWeapon = 50f;
			FireInterval = 135;
			PowerFull = 22.4f;
			PowerCurrent = PowerFull;
			WeaponVelosity = 25f;
			DamageCountTargets = 0;
			accelerationTowerRotation = 0.1f;
			frozenVelosity = 0f;
			PowerBurn = 0f;
			TimeIceFlame = 0;
			CountShots = 0;
			break;
		case 105:
		{
			// The Flamethrower expects two child emitters: index 0 for the flame and index 1 for
			// the smoke.
			ParticleEmitter[] particleEmitters = GetComponentsInChildren<ParticleEmitter>();
			particleFlamethrower = particleEmitters[0];
			particleFlamethrower.emit = false;
			particleFlamethrowerSmoke = particleEmitters[1];
			particleFlamethrowerSmoke.emit = false;
			UnitName = "Flamethrower";
			Price = 120;
			baseRadius = 34f;
			animationName = null;
			towerMountName = "tower5_platform_upgrade";
			towerName = "tower5_upgrade";
			weaponImageName = "howitzer_weapon";
			H_FLAMETHROWER = 70f;
			PowerView = 1000;
			FireRadius = 190f;
			FireRadiusInside = 0f;
			FireRadiusWeapon = 60f;
			FireInterval = 5;
			PowerFull = 1.3f;
			PowerCurrent = PowerFull;
			WeaponVelosity = 0f;
			DamageCountTargets = 0;
			accelerationTowerRotation = 0.5f;
			frozenVelosity = 0f;
			PowerBurn = 1.4f;
			TimeIceFlame = 450;
			CountShots = 0;
			break;
		}
		case 104:
			if (lineRenderers.Length >= 4)
			{
				lineTrace1 = lineRenderers[1];
				lineTrace2 = lineRenderers[2];
				lineTrace3 = lineRenderers[3];
				lineTrace4 = lineRenderers[4];
				lineTrace5 = lineRenderers[5];
				lineTrace6 = lineRenderers[6];
			}
			UnitName = "Lightning bolt";
			Price = 60;
			baseRadius = 35f;
			animationName = null;
			towerMountName = "tower3_platform_upgrade";
			towerName = null;
			weaponImageName = "howitzer_weapon";
			PowerView = 300;
			FireRadius = 250f;
			FireRadiusInside = 0f;
			FireRadiusWeapon = 0f;
			FireInterval = 0;
			PowerFull = 5.6f;
			PowerCurrent = PowerFull;
			WeaponVelosity = 0f;
			DamageCountTargets = 1;
			accelerationTowerRotation = 0f;
			frozenVelosity = 0f;
			PowerBurn = 0f;
			TimeIceFlame = 0;
			CountShots = 0;
			break;
		case 103:
			// Nitrogen uses a single emitter for its spray and has no smoke.
			particleFlamethrower = GetComponentInChildren<ParticleEmitter>();
			particleFlamethrower.emit = false;
			UnitName = "Liquid Nitrogen";
			Price = 30;
			baseRadius = 32f;
			animationName = null;
			towerMountName = "tower4_platform_upgrade";
			towerName = "tower4_upgrade";
			weaponImageName = null;
			H_FLAMETHROWER = 50f;
			PowerView = 0;
			FireRadius = 240f;
			FireRadiusInside = 0f;
			FireRadiusWeapon = 60f;
			FireInterval = 10;
			PowerFull = 0f;
			PowerCurrent = PowerFull;
			WeaponVelosity = 0f;
			DamageCountTargets = 0;
			accelerationTowerRotation = 0.5f;
			frozenVelosity = 0.65f;
			PowerBurn = 0f;
			TimeIceFlame = 23;
			CountShots = 0;
			break;
		default:
			break;
		}
		// All distances are doubled together, so the doubled-distance range checks keep the
		// configured reach.
		FireRadius *= 2f;
		FireRadiusInside *= 2f;
		FireRadiusWeapon *= 2f;
		WeaponVelosity *= 2f;
		baseRadius *= 2f;
		// Damage per shot becomes damage per interval: Minigun 2.24 × 5 = 11.2, Mortar 22.4 × 135
		// = 3024. Lightning has FireInterval 0 and keeps 5.6.
		if (FireInterval > 0)
		{
			PowerFull *= FireInterval;
		}
		// PowerRadius keeps the undivided total: for the Rocket it stays 5.6 × 90 = 504, while
		// each rocket gets 504 / 2 = 252.
		PowerRadius = PowerFull;
		// The upgrade price starts equal to the build price.
		PriceUpgrade = Price;
		if (CountShots > 0)
		{
			PowerFull /= (float)CountShots;
		}
		PowerCurrent = PowerFull;
		// Second speed scaling: the Rocket's 6 went to 12 above and becomes 300 here.
		WeaponVelosity *= 25f;
		// The sprite layout decides each sprite's role. One child is just the turret; three are
		// two sparks plus the turret; six are five sparks plus the turret. In each case the turret
		// is the last sprite.
		tk2dAnimatedSprite[] animatedSprites = GetComponentsInChildren<tk2dAnimatedSprite>();
		if (animatedSprites.Length == 1)
		{
			sprite = animatedSprites[0];
		}
		if (animatedSprites.Length == 3)
		{
			sprite = animatedSprites[2];
			spriteSparks = new tk2dAnimatedSprite[2];
			spriteSparks[0] = animatedSprites[0];
			spriteSparks[1] = animatedSprites[1];
		}
		if (animatedSprites.Length == 6)
		{
			sprite = animatedSprites[5];
			spriteSparks = new tk2dAnimatedSprite[5];
			spriteSparks[0] = animatedSprites[0];
			spriteSparks[1] = animatedSprites[1];
			spriteSparks[2] = animatedSprites[2];
			spriteSparks[3] = animatedSprites[3];
			spriteSparks[4] = animatedSprites[4];
		}
		// Rotation is applied to the turret sprite's own transform, so the mount created below
		// stays still.
		myTransform = sprite.transform;
		if (towerName != null)
		{
			// Stage frames are named prefix plus stage number, and 0 is the initial frame.
			sprite.spriteId = sprite.GetSpriteIdByName(towerName + "0");
		}
		else
		{
			sprite.color = new Color(1f, 1f, 1f, 0f);
		}
		labelUpgradeStatus = base.gameObject.GetComponentInChildren<tk2dTextMesh>();
		labelUpgradeStatus.text = string.Empty;
		labelUpgradeStatusAlpha = 1f;
		// Clicking the turret sprite sends selectedTowerHandler to the gameEngine object.
		tk2dButton button = sprite.gameObject.AddComponent<tk2dButton>();
		button.targetObject = gEngine.gameObject;
		button.viewCamera = Camera.main;
		button.messageNameEx = "selectedTowerHandler";
		button.buttonPressedSprite = string.Empty;
		button.buttonDownSprite = string.Empty;
		button.buttonUpSprite = string.Empty;
		button.targetScale = 1f;
		// The mount sits at z -2 under this tower and shows its stage-0 frame.
		spriteMount = UnityEngine.Object.Instantiate(mountPrefab[mountNumberPrefab], new Vector3(base.transform.position.x, base.transform.position.y, -2f), Quaternion.identity) as GameObject;
		spriteMount.transform.parent = base.transform;
		tk2dSprite mountSprite = spriteMount.GetComponent<tk2dSprite>();
		mountSprite.spriteId = mountSprite.GetSpriteIdByName(towerMountName + "0");
		// Integer Range(0, 361) yields 0 to 360 degrees; the mount gets one random angle and the
		// turret a separate one.
		spriteAngleTower = UnityEngine.Random.Range(0, 361);
		spriteMount.transform.eulerAngles = new Vector3(0f, 0f, spriteAngleTower);
		spriteAngleTower = UnityEngine.Random.Range(0, 361);
		// The radar sweep trail starts hidden; Update activates it while the range is shown.
		GameObject radarTrailObject = UnityEngine.Object.Instantiate(gEngine.RadarTowerPrefab, new Vector3(base.transform.position.x, base.transform.position.y, -6f), Quaternion.identity) as GameObject;
		radarTrailObject.transform.parent = base.transform;
		radarTrail = radarTrailObject.GetComponent<TrailRenderer>();
		radarTrailObject.active = false;
		GameObject radarLineObject = UnityEngine.Object.Instantiate(gEngine.RadarLineTowerPrefab, new Vector3(base.transform.position.x, base.transform.position.y, -6f), Quaternion.identity) as GameObject;
		radarLineObject.transform.parent = base.transform;
		radarLine = radarLineObject.GetComponent<LineRenderer>();
		// Only the Mortar gets an inner ring, which outlines its dead zone.
		if (UnitType == 106)
		{
			GameObject radarLineInsideObject = UnityEngine.Object.Instantiate(gEngine.RadarLineTowerPrefab, new Vector3(base.transform.position.x, base.transform.position.y, -6f), Quaternion.identity) as GameObject;
			radarLineInsideObject.transform.parent = base.transform;
			radarLineInside = radarLineInsideObject.GetComponent<LineRenderer>();
		}
		GameObject radarLineBaseObject = UnityEngine.Object.Instantiate(gEngine.RadarLineTowerPrefab, new Vector3(base.transform.position.x, base.transform.position.y, -6f), Quaternion.identity) as GameObject;
		radarLineBaseObject.transform.parent = base.transform;
		radarLineBase = radarLineBaseObject.GetComponent<LineRenderer>();
		// Marked complete before the rings are drawn, because they need the radii scaled above.
		isInitComplete = true;
		setTowerRadius();
		setTowerBaseRadius();
	}

	/// <summary>
	/// Tints the range ring, base ring and sweep trail with the given colour; the Mortar's inner
	/// ring is set to a fixed translucent red whatever the argument.
	/// </summary>
	public void setTowerRadiusColor(Color color)
	{
		if (radarLine != null)
		{
			radarLine.SetColors(color, color);
		}
		if (radarLineBase != null)
		{
			radarLineBase.SetColors(color, color);
		}
		if (radarTrail != null)
		{
			radarTrail.material.color = color;
		}
		if (radarLineInside != null)
		{
			radarLineInside.SetColors(new Color(1f, 0.5f, 0.5f, 0.5f), new Color(1f, 0.5f, 0.5f, 0.5f));
		}
	}

	/// <summary>
	/// Rebuilds the range ring, and the Mortar's inner ring, as line loops in local coordinates. It
	/// is called from Init and again after each upgrade, because FireRadius changes.
	/// </summary>
	public void setTowerRadius()
	{
		float angle = 6.28318548f;
		float width = FireRadius / 2f / scalePoints / 2f;
		radarLine.SetWidth(width, width);
		Vector3 position;
		var segments = 359;
		var radius = FireRadius / 2f / scalePoints;
		radius -= width / 2f;
		var step = phase_step;
		// 361 vertices: the first 359 steps make a full turn, and the last two use step/1.7, so
		// the end overlaps the start slightly.
		for (var i = 0; i <= segments + 1; i++)
		{
			if (i == segments)
			{
				step /= 1.7f;
			}
			angle -= step;
			position.x = radius * Mathf.Cos(angle);
			position.y = radius * Mathf.Sin(angle);
			position.z = 0f;
			// The vertex count grows with each point, so every SetPosition index stays valid.
			radarLine.SetVertexCount(i + 1);
			radarLine.SetPosition(i, position);
		}
		// The dead-zone ring uses the same layout, with 360 vertices at the full step.
		if (radarLineInside != null)
		{
			angle = 6.28318548f;
			width = FireRadiusInside / 2f / scalePoints / 2f;
			radarLineInside.SetWidth(width, width);
			segments = 359;
			radius = FireRadiusInside / 2f / scalePoints;
			radius -= width / 2f;
			for (var j = 0; j <= segments; j++)
			{
				angle -= phase_step;
				position.x = radius * Mathf.Cos(angle);
				position.y = radius * Mathf.Sin(angle);
				position.z = 0f;
				radarLineInside.SetVertexCount(j + 1);
				radarLineInside.SetPosition(j, position);
			}
		}
	}

	/// <summary>
	/// Draws a ring 0.5 wide at baseRadius/scalePoints/1.15, slightly inside the footprint, with
	/// 360 vertices.
	/// </summary>
	public void setTowerBaseRadius()
	{
		float angle = 6.28318548f;
		radarLineBase.SetWidth(0.5f, 0.5f);
		Vector3 position;
		var segments = 359;
		var radius = baseRadius / scalePoints / 1.15f;
		for (var i = 0; i <= segments; i++)
		{
			angle -= phase_step;
			position.x = radius * Mathf.Cos(angle);
			position.y = radius * Mathf.Sin(angle);
			position.z = 0f;
			radarLineBase.SetVertexCount(i + 1);
			radarLineBase.SetPosition(i, position);
		}
	}

	/// <summary>
	/// Checks unitEnemyTarget and clears it when the enemy is flagged isRemove, so callers can rely
	/// on a non-null target after a true result.
	/// </summary>
	private bool checkTarget()
	{
		if (unitEnemyTarget == null)
		{
			return false;
		}
		if (unitEnemyTarget.isRemove)
		{
			unitEnemyTarget = null;
			return false;
		}
		return true;
	}

	/// <summary>
	/// Handles per-frame visuals only; all targeting and damage happen in FixedUpdate.
	/// </summary>
	private void Update()
	{
		// Pausing silences both sources but does not return, so the visuals below keep updating.
		if (gEngine.isPause || gEngine.isOptions)
		{
			if ((bool)sndFX)
			{
				sndFX.Stop();
			}
			if ((bool)sndFire)
			{
				sndFire.Stop();
			}
		}
		if (isDelete)
		{
			return;
		}
		// After an upgrade, the percentage label fades by 0.01 alpha per frame, about 100 frames
		// from full. Its text is then cleared, which ends this block.
		if (isUpgrade == 0 && labelUpgradeStatus.text.Length != 0)
		{
			labelUpgradeStatus.color = new Color(0.9215686f, 0.8627451f, 0.5607843f, labelUpgradeStatusAlpha);
			labelUpgradeStatusAlpha -= 0.01f;
			if (labelUpgradeStatusAlpha < 0.01f)
			{
				labelUpgradeStatus.text = string.Empty;
			}
			labelUpgradeStatus.Commit();
		}
		if (isEnable)
		{
			if (isShowRadius)
			{
				if (isUpgrade == 0)
				{
					// The trail is as wide as the band between the tower footprint and the range
					// edge.
					radarTrail.startWidth = (FireRadius / 2f - baseRadius) / scalePoints;
					radarTrail.endWidth = (FireRadius / 2f - baseRadius) / scalePoints;
					// The sweep angle moves back by phase_step_velosity each frame and wraps from
					// below 0 to 2π.
					phase -= phase_step_velosity;
					if (phase < 0f)
					{
						phase = 6.28318548f;
					}
					Vector3 vector = default(Vector3);
					vector.x = Mathf.Cos(phase);
					vector.y = Mathf.Sin(phase);
					vector.z = 0f;
					float num = baseRadius / scalePoints;
					// The trail point sits at the footprint edge plus half the trail width,
					// centring it in the band; when there is an inner radius, it uses a third of
					// the width instead.
					num += ((FireRadiusInside != 0f) ? (radarTrail.startWidth / 3f) : (radarTrail.startWidth / 2f));
					// Placed in world space around the turret sprite, at the radar layer z -6.
					radarTrail.transform.position = vector * num + new Vector3(myTransform.position.x, myTransform.position.y, -6f);
					radarTrail.gameObject.active = true;
				}
				radarLine.gameObject.active = true;
				radarLineBase.gameObject.active = true;
				if (radarLineInside != null)
				{
					radarLineInside.gameObject.active = true;
				}
			}
			else
			{
				// With the range hidden, the base ring stays visible only while
				// gEngine.selectNumberTower is non-zero.
				radarLine.gameObject.active = false;
				if (gEngine.selectNumberTower != 0)
				{
					radarLineBase.gameObject.active = true;
				}
				else
				{
					radarLineBase.gameObject.active = false;
				}
				radarTrail.gameObject.active = false;
				if (radarLineInside != null)
				{
					radarLineInside.gameObject.active = false;
				}
			}
		}
		switch (UnitType)
		{
		case 101:
			// Minigun: a shot recorded by TowerFire is drawn as straight traces and the status
			// returns to 0. On a frame with no new shot both traces are hidden, so a trace appears
			// only on the frame after each recorded shot.
			if (isLightningStatus == 1)
			{
				isLightningStatus = 2;
				if (lightningPointsCount == 2)
				{
					// Trace points are converted to world space at z -2.
					Vector3 position = new Vector3(lightningPoints[0].x / scalePoints, lightningPoints[0].y / scalePoints, -2f);
					Vector3 position2 = new Vector3(lightningPoints[1].x / scalePoints, lightningPoints[1].y / scalePoints, -2f);
					lineTrace1.SetPosition(0, position);
					lineTrace1.SetPosition(1, position2);
					lineTrace1.gameObject.active = true;
				}
				if (lightningPointsCount == 4)
				{
					Vector3 position3 = new Vector3(lightningPoints[0].x / scalePoints, lightningPoints[0].y / scalePoints, -2f);
					Vector3 position4 = new Vector3(lightningPoints[1].x / scalePoints, lightningPoints[1].y / scalePoints, -2f);
					Vector3 position5 = new Vector3(lightningPoints[2].x / scalePoints, lightningPoints[2].y / scalePoints, -2f);
					Vector3 position6 = new Vector3(lightningPoints[3].x / scalePoints, lightningPoints[3].y / scalePoints, -2f);
					lineTrace1.SetPosition(0, position3);
					lineTrace1.SetPosition(1, position4);
					lineTrace2.SetPosition(0, position5);
					lineTrace2.SetPosition(1, position6);
					lineTrace1.gameObject.active = true;
					lineTrace2.gameObject.active = true;
				}
				isLightningStatus = 0;
				break;
			}
			lineTrace1.gameObject.active = false;
			lineTrace2.gameObject.active = false;
			break;
		case 104:
			// Lightning: each endpoint pair becomes a jagged bolt, with segment k drawn into
			// lineTrace k+2. The first bolt also branches into lineTrace1, so that is shown too.
			// Unlike the Minigun's traces, these bolts stay visible until the target is lost.
			if (isLightningStatus == 1)
			{
				isLightningStatus = 2;
				if (lightningPointsCount == 2)
				{
					lightningDraw(lightningPoints[0], lightningPoints[1], 1, 2, lineTrace2);
					lineTrace1.gameObject.active = true;
					lineTrace2.gameObject.active = true;
					lineTrace3.gameObject.active = false;
					lineTrace4.gameObject.active = false;
					lineTrace5.gameObject.active = false;
					lineTrace6.gameObject.active = false;
				}
				if (lightningPointsCount == 4)
				{
					lightningDraw(lightningPoints[0], lightningPoints[1], 1, 2, lineTrace2);
					lightningDraw(lightningPoints[2], lightningPoints[3], 1, 1, lineTrace3);
					lineTrace1.gameObject.active = true;
					lineTrace2.gameObject.active = true;
					lineTrace3.gameObject.active = true;
					lineTrace4.gameObject.active = false;
					lineTrace5.gameObject.active = false;
					lineTrace6.gameObject.active = false;
				}
				if (lightningPointsCount == 6)
				{
					lightningDraw(lightningPoints[0], lightningPoints[1], 1, 2, lineTrace2);
					lightningDraw(lightningPoints[2], lightningPoints[3], 1, 1, lineTrace3);
					lightningDraw(lightningPoints[4], lightningPoints[5], 1, 1, lineTrace4);
					lineTrace1.gameObject.active = true;
					lineTrace2.gameObject.active = true;
					lineTrace3.gameObject.active = true;
					lineTrace4.gameObject.active = true;
					lineTrace5.gameObject.active = false;
					lineTrace6.gameObject.active = false;
				}
				if (lightningPointsCount == 8)
				{
					lightningDraw(lightningPoints[0], lightningPoints[1], 1, 2, lineTrace2);
					lightningDraw(lightningPoints[2], lightningPoints[3], 1, 1, lineTrace3);
					lightningDraw(lightningPoints[4], lightningPoints[5], 1, 1, lineTrace4);
					lightningDraw(lightningPoints[6], lightningPoints[7], 1, 1, lineTrace5);
					lineTrace1.gameObject.active = true;
					lineTrace2.gameObject.active = true;
					lineTrace3.gameObject.active = true;
					lineTrace4.gameObject.active = true;
					lineTrace5.gameObject.active = true;
					lineTrace6.gameObject.active = false;
				}
				if (lightningPointsCount == 10)
				{
					lightningDraw(lightningPoints[0], lightningPoints[1], 1, 2, lineTrace2);
					lightningDraw(lightningPoints[2], lightningPoints[3], 1, 1, lineTrace3);
					lightningDraw(lightningPoints[4], lightningPoints[5], 1, 1, lineTrace4);
					lightningDraw(lightningPoints[6], lightningPoints[7], 1, 1, lineTrace5);
					lightningDraw(lightningPoints[8], lightningPoints[9], 1, 1, lineTrace6);
					lineTrace1.gameObject.active = true;
					lineTrace2.gameObject.active = true;
					lineTrace3.gameObject.active = true;
					lineTrace4.gameObject.active = true;
					lineTrace5.gameObject.active = true;
					lineTrace6.gameObject.active = true;
				}
				isLightningStatus = 0;
			}
			else if (unitEnemyTarget == null)
			{
				lineTrace1.gameObject.active = false;
				lineTrace2.gameObject.active = false;
				lineTrace3.gameObject.active = false;
				lineTrace4.gameObject.active = false;
				lineTrace5.gameObject.active = false;
				lineTrace6.gameObject.active = false;
			}
			break;
		}
		// Applies the angle FixedUpdate computed; the turret sprite is the only rotated object.
		myTransform.eulerAngles = new Vector3(0f, 0f, spriteAngleTower);
		// The emitters follow the turret each frame: they are offset by the nozzle vector, driven
		// along the aim, and placed at their own z layers.
		if ((bool)particleFlamethrower)
		{
			particleFlamethrower.worldVelocity = flameThrowerWorldVelosity;
			particleFlamethrower.transform.position = new Vector3(myTransform.position.x + flameThrowerPosition.x, myTransform.position.y + flameThrowerPosition.y, -4.5f);
		}
		if ((bool)particleFlamethrowerSmoke)
		{
			particleFlamethrowerSmoke.worldVelocity = flameThrowerWorldVelosity;
			particleFlamethrowerSmoke.transform.position = new Vector3(myTransform.position.x + flameThrowerPosition.x, myTransform.position.y + flameThrowerPosition.y, -4.2f);
		}
	}

	/// <summary>
	/// Sells the tower, once only. It refunds 70% of Price, truncated (Price 40 refunds 28), spawns
	/// an explosion and removes the turret and mount at once. The GameObject itself is destroyed
	/// after the longest particle lifetime plus 0.1 s.
	/// </summary>
	public void eraseTower()
	{
		if (!isRemove)
		{
			isRemove = true;
			restoreOriginalTower();
			// The largest maxEnergy among the emitters becomes the destroy delay, so particles
			// already emitted can finish; zeroing the energies gives new particles no lifetime.
			float num = 0f;
			if ((bool)particleFlamethrowerSmoke)
			{
				num = particleFlamethrowerSmoke.maxEnergy;
				particleFlamethrowerSmoke.minEnergy = 0f;
				particleFlamethrowerSmoke.maxEnergy = 0f;
				particleFlamethrowerSmoke = null;
			}
			if ((bool)particleFlamethrower)
			{
				if (num < particleFlamethrower.maxEnergy)
				{
					num = particleFlamethrower.maxEnergy;
				}
				particleFlamethrower.minEnergy = 0f;
				particleFlamethrower.maxEnergy = 0f;
				particleFlamethrower = null;
			}
			gEngine.SendMessage("AddMoneyCount", (int)((float)Price * 0.7f));
			gEngine.explosion.createParticleExplosion(centerFloat, 0.5f, 8, 1f);
			sprite.Stop();
			UnityEngine.Object.Destroy(sprite.gameObject);
			UnityEngine.Object.Destroy(spriteMount.gameObject);
			UnityEngine.Object.Destroy(base.gameObject, 0.1f + num);
		}
	}

	/// <summary>
	/// Game-logic step. It does nothing while paused, in options, disabled or deleted, and it skips
	/// upgrades and combat once isRemove is set.
	/// </summary>
	private void FixedUpdate()
	{
		if (!gEngine.isPause && !gEngine.isOptions && isEnable && !isDelete)
		{
			if (soundFXCounter != 0)
			{
				soundFXCounter--;
			}
			if (!isRemove)
			{
				// The upgrade states run first, and no targeting happens while isUpgrade is
				// non-zero.
				if (isUpgrade == 1)
				{
					setUpgradeTower();
				}
				if (isUpgrade == 2)
				{
					setUpgradeProgressTower();
				}
				if (isUpgrade == 0)
				{
					// Order matters: first track the held target, then count down the fire
					// cooldown, then search afresh only if the cooldown freed the tower and no
					// turn is pending.
					if (isBusy && !isRotate)
					{
						wathTowerToUnitEnemy();
					}
					updateUnitFireCounter();
					if (!isBusy && !isRotate)
					{
						searchTowerTarget();
					}
					// Turning towards a new target: speed rises by accelerationTowerRotation each
					// step, up to 5 degrees. The Minigun (2) turns 2, 4, 5, 5 and so on; the
					// Mortar (0.1) needs 50 steps to reach full speed.
					if (isRotate)
					{
						if (!checkTarget())
						{
							isRotate = false;
							// If the target is gone mid-turn, stop turning and end this step.
							return;
						}
						direction = getDirectionUnitTarget(unitEnemyTarget);
						// Desired angle in degrees, recomputed every step, so the turn follows a
						// moving target.
						angleTower = direction * 57.29578f;
						vectorVelosity = unitEnemyTarget.centerFloat;
						angleVelosity += accelerationTowerRotation;
						if (angleVelosity > 5f)
						{
							angleVelosity = 5f;
						}
						float step = angleVelosity;
						float delta = angleTower - spriteAngleTower;
						// Wraps the difference into -180 to 180 so the turret takes the shorter
						// way; 350 becomes -10.
						for (; delta > 180f; delta -= 360f)
						{
						}
						for (; delta < -180f; delta += 360f)
						{
						}
						// Close enough: snap to the target angle and stop turning.
						if (gEngine.absf(delta) < step)
						{
							spriteAngleTower = angleTower;
							setDirectionFlame(vectorVelosity);
							isRotate = false;
						}
						else if (delta > 0f)
						{
							// Each partial step also rotates the flame direction by the same
							// angle, so the spray turns with the turret.
							spriteAngleTower += step;
							setDirectionFlame(step);
						}
						else
						{
							spriteAngleTower -= step;
							setDirectionFlame(-step);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Counts the cooldown down by one per step. Only at 0 does it release isBusy, which lets
	/// searchTowerTarget pick a target and fire again.
	/// </summary>
	public void updateUnitFireCounter()
	{
		if (FireCounter != 0)
		{
			FireCounter--;
		}
		else if (isBusy)
		{
			isBusy = false;
		}
	}

	/// <summary>
	/// Enters the in-progress state: resets the label to full alpha, drops the target and salvo
	/// state, and stops the flame and sounds. The duration comes from the current stage: 60, 120,
	/// 240 or 480 fixed steps for stages -1 to 2; other stages keep the previous length.
	/// </summary>
	public void setUpgradeTower()
	{
		if (!gEngine.isPause && isUpgrade == 1)
		{
			isUpgrade = 2;
			labelUpgradeStatusAlpha = 1f;
			labelUpgradeStatus.color = new Color(0.9215686f, 0.8627451f, 0.5607843f, labelUpgradeStatusAlpha);
			labelUpgradeStatus.Commit();
			restoreOriginalTower();
			unitEnemyTarget = null;
			FireCoordinate = new Vector2(0f, 0f);
			countTimer = 0;
			currentPipe = 0;
			stopFlameEx();
			if ((bool)sndFire)
			{
				sndFire.Stop();
			}
			// The shared upgrade sound plays once, with looping off, and only when the data
			// manager's sound flag is on.
			gEngine.towerFx.Stop();
			gEngine.towerFx.loop = false;
			gEngine.towerFx.clip = gEngine.SOUND_UPGRADE_WAVE;
			switch (UpgradeStage)
			{
			case -1:
				maxUpdateProgress = 60;
				break;
			case 0:
				maxUpdateProgress = 120;
				break;
			case 1:
				maxUpdateProgress = 240;
				break;
			case 2:
				maxUpdateProgress = 480;
				break;
			}
			if (gEngine.dataManager.isSound)
			{
				gEngine.towerFx.Play();
			}
			counterUpdateProgress = 0;
		}
	}

	/// <summary>
	/// Advances one step and shows the integer percentage; at 30 of 60 steps the label reads 50%.
	/// On the last step it applies the upgrade, redraws the rings for the new radius and notifies
	/// gEngine through upgradeCompleteHandler.
	/// </summary>
	public void setUpgradeProgressTower()
	{
		if (isUpgrade != 2)
		{
			return;
		}
		counterUpdateProgress++;
		int num = (int)((float)counterUpdateProgress / (float)maxUpdateProgress * 100f);
		labelUpgradeStatus.text = num + "%";
		labelUpgradeStatus.Commit();
		// The count starts at 0 and rises by one each step, so it meets maxUpdateProgress exactly
		// when that is at least 1.
		if (counterUpdateProgress == maxUpdateProgress)
		{
			gEngine.towerFx.Stop();
			isUpgrade = 0;
			upgradeTower();
			setTowerRadius();
			setTowerBaseRadius();
			gEngine.SendMessage("upgradeCompleteHandler", this);
		}
	}

	/// <summary>
	/// Applies one stage of stat growth. The first completed upgrade only moves UpgradeStage from
	/// -1 to 0, and at MaxUpgradeValue nothing changes.
	/// </summary>
	public void upgradeTower()
	{
		if ((bool)sndFire)
		{
			sndFire.Stop();
		}
		if (UpgradeStage == -1)
		{
			UpgradeStage = 0;
			return;
		}
		if (UpgradeStage == MaxUpgradeValue)
		{
			return;
		}
		// Traced for the Minigun (Price 20, PriceUpgrade 20): going from stage 0 to 1 gives Price
		// 40 and PriceUpgrade 40. From 1 to 2, Price is set to 40 and then 40 is added, giving 80
		// with PriceUpgrade 80. From 2 to 3 gives 160.
		if (UpgradeStage != 0)
		{
			Price = PriceUpgrade;
		}
		Price += PriceUpgrade;
		UpgradeStage++;
		float num = 1f;
		// Rocket salvo size and damage multiplier for the new stage; below, PowerFull is
		// multiplied by the multiplier, doubled, then split over the new CountShots.
		if (UnitType == 102)
		{
			switch (UpgradeStage)
			{
			case 0:
				CountShots = 2;
				break;
			case 1:
				CountShots = 4;
				num = 2f;
				break;
			case 2:
				CountShots = 6;
				num = 4f;
				break;
			case 3:
				CountShots = 6;
				num = 6f;
				break;
			}
		}
		PriceUpgrade = (int)((float)PriceUpgrade * 2f);
		FireRadius *= 1.1f;
		FireRadiusWeapon *= 1.1f;
		// Rocket per-rocket damage from 252 at stage 0: stage 1 gives 252 × 2 × 2 / 4 = 252, stage
		// 2 gives 252 × 4 × 2 / 6 = 336, and stage 3 gives 336 × 6 × 2 / 6 = 672.
		if (CountShots > 0)
		{
			PowerFull *= num;
			PowerFull *= 2f;
			PowerFull /= (float)CountShots;
		}
		else
		{
			// Other types double their damage per stage: the Minigun goes from 11.2 to 22.4.
			PowerFull *= 2f;
			if (PowerBurn != 0f)
			{
				PowerBurn *= 2f;
			}
		}
		// PowerView doubles as well.
		PowerView *= (int)2f;
		// The chain count grows for every type, but only the Lightning branch of TowerFire reads
		// it.
		DamageCountTargets++;
		if (DamageCountTargets > 4)
		{
			DamageCountTargets = 4;
		}
		// 0.65 becomes about 0.591 after one upgrade.
		frozenVelosity /= 1.1f;
		if (UnitType == 103)
		{
			TimeIceFlame = (int)((float)TimeIceFlame * 2f);
		}
		PowerRadius = PowerFull;
		PowerCurrent = PowerFull;
		switch (UnitType)
		{
		case 101:
			// Firing animations follow the stage number.
			animationName = "TOWER_MACHINE_GUN_" + UpgradeStage;
			break;
		case 106:
			animationName = "TOWER_HOWITZER_" + UpgradeStage;
			break;
		}
		tk2dSprite mountSprite = spriteMount.GetComponent<tk2dSprite>();
		// The mount and turret switch to the frames for the new stage.
		mountSprite.spriteId = mountSprite.GetSpriteIdByName(towerMountName + UpgradeStage);
		sprite.spriteId = sprite.GetSpriteIdByName(towerName + UpgradeStage);
	}

	/// <summary>
	/// Keeps a held target aimed while the tower is busy. In range, the turret and flame snap
	/// straight to it; out of range, each type either releases the target or keeps it. It ends with
	/// a fresh search when no valid target remains.
	/// </summary>
	private void wathTowerToUnitEnemy()
	{
		if (checkTarget())
		{
			if (checkFireRadiusUnitTarget(unitEnemyTarget))
			{
				direction = getDirectionUnitTarget(unitEnemyTarget);
				switch (UnitType)
				{
				case 101:
				case 102:
				case 106:
					// Snap rather than turn: an already acquired target needs no rotation ramp.
					spriteAngleTower = direction * 57.29578f;
					break;
				case 103:
				case 105:
					spriteAngleTower = direction * 57.29578f;
					setDirectionFlame(unitEnemyTarget.centerFloat);
					break;
				}
			}
			else
			{
				// A target held only from the look-ahead search is kept while out of range; any
				// other out-of-range target is dropped.
				if (!isRotateHideTarget)
				{
					unitEnemyTarget = null;
				}
				switch (UnitType)
				{
				// The Mortar releases its target at once, the Minigun clears its animation and
				// trace, and the Rocket Launcher frees itself between rockets of a salvo.
				case 106:
					unitEnemyTarget = null;
					break;
				case 101:
					restoreOriginalTower();
					break;
				case 102:
					if (countTimer != 0)
					{
						isBusy = false;
					}
					break;
				}
			}
		}
		else if (!isRotateHideTarget)
		{
			unitEnemyTarget = null;
		}
		if (!checkTarget())
		{
			searchTowerTarget();
		}
	}

	/// <summary>
	/// Predicted health: current health minus the Power of every Weapon in gEngine.arrayWeapon
	/// already aimed at this enemy. An enemy with 50 health facing two shells of 30 predicts -10,
	/// and the searches treat it as dead.
	/// </summary>
	private float getUnitEnemyHealth(UnitEnemy unitEnemyTest)
	{
		float num = unitEnemyTest.HealthCurrent;
		Weapon[] array = gEngine.arrayWeapon;
		foreach (Weapon weapon in array)
		{
			if (weapon == null)
			{
				continue;
			}
			if (weapon.unitEnemyTarget == unitEnemyTest)
			{
				num -= weapon.Power;
			}
		}
		return num;
	}

	/// <summary>
	/// Chooses a target and engages it. A valid in-range target with positive predicted health is
	/// kept; otherwise the typeSearchTarget mode picks one, falling back to a look-ahead search at
	/// 1.5x range that only turns the turret. A new target starts a turn, while a kept one is aimed
	/// at and fired on.
	/// </summary>
	public void searchTowerTarget()
	{
		UnitEnemy unitEnemy = null;
		if (checkTarget() && checkFireRadiusUnitTarget(unitEnemyTarget))
		{
			float unitEnemyHealth = getUnitEnemyHealth(unitEnemyTarget);
			// A kept target whose incoming damage already covers its health is released.
			if (unitEnemyHealth <= 0.0001f)
			{
				unitEnemyTarget = null;
			}
			unitEnemy = unitEnemyTarget;
		}
		// Weakest mode drops a still-valid target once per engagement, forcing a new pick of the
		// currently weakest; isNextTarget blocks a repeat until restoreOriginalTower clears it.
		if (typeSearchTarget == 3 && unitEnemy != null && !isNextTarget)
		{
			unitEnemy = null;
			isNextTarget = true;
		}
		if (unitEnemy == null)
		{
			switch (typeSearchTarget)
			{
			case 1:
				// The Lightning tower takes the nearest ground enemy by distance alone.
				if (UnitType == 104)
				{
					unitEnemy = searchTowerTargetNearest(false);
					break;
				}
				// The Rocket Launcher tries air units first: the one closest to its aim, then the
				// nearest by distance.
				if (UnitType == 102)
				{
					unitEnemy = searchTowerTargetNearestAngel(true);
					if (unitEnemy == null)
					{
						unitEnemy = searchTowerTargetNearest(true);
					}
				}
				// Then ground enemies: the one closest to the current aim, then the nearest by
				// distance.
				if (unitEnemy == null)
				{
					unitEnemy = searchTowerTargetNearestAngel(false);
				}
				if (unitEnemy == null)
				{
					unitEnemy = searchTowerTargetNearest(false);
				}
				break;
			case 2:
				// The strongest and weakest modes try air first only for the Rocket Launcher.
				if (UnitType == 102)
				{
					unitEnemy = searchTowerTargetStrong(true, true);
				}
				if (unitEnemy == null)
				{
					unitEnemy = searchTowerTargetStrong(true, false);
				}
				break;
			case 3:
				if (UnitType == 102)
				{
					unitEnemy = searchTowerTargetStrong(false, true);
				}
				if (unitEnemy == null)
				{
					unitEnemy = searchTowerTargetStrong(false, false);
				}
				break;
			}
		}
		bool canFire = true;
		if (unitEnemy == null)
		{
			// Look-ahead: FireRadius is scaled by 1.5, so 480 becomes 720, and restored right
			// after. A target found only this way is turned towards but not fired at.
			isRotateHideTarget = false;
			if (UnitType != 104)
			{
				float fireRadius = FireRadius;
				FireRadius *= 1.5f;
				if (UnitType == 102)
				{
					unitEnemy = searchTowerTargetNearestAngel(true);
					if (unitEnemy == null)
					{
						unitEnemy = searchTowerTargetNearest(true);
					}
				}
				if (unitEnemy == null)
				{
					unitEnemy = searchTowerTargetNearestAngel(false);
				}
				if (unitEnemy == null)
				{
					unitEnemy = searchTowerTargetNearest(false);
				}
				FireRadius = fireRadius;
				if (unitEnemy != null)
				{
					canFire = false;
					isRotateHideTarget = true;
				}
			}
		}
		if (unitEnemy == null)
		{
			unitEnemyTarget = null;
			// Whenever the countdown reaches 0, the barrel index and salvo count reset. That
			// happens once every FireInterval empty searches, and on the first empty search after
			// Init.
			if (FireCounterWait != 0)
			{
				FireCounterWait--;
			}
			if (FireCounterWait == 0)
			{
				currentPipe = 0;
				FireCounterWait = FireInterval;
				countTimer = 0;
			}
		}
		if (unitEnemy != null)
		{
			isBusy = true;
			bool isNewTarget = false;
			// A target counts as new when its unitNumber differs from the held one or no valid
			// target is held.
			if ((unitEnemyTarget != null && unitEnemyTarget.unitNumber != unitEnemy.unitNumber) || !checkTarget())
			{
				isNewTarget = true;
			}
			unitEnemyTarget = unitEnemy;
			switch (UnitType)
			{
			case 101:
			case 102:
			case 103:
			case 105:
			case 106:
				if (isNewTarget)
				{
					// The Minigun clears its trace and animation before turning.
					if (UnitType == 101)
					{
						restoreOriginalTower();
					}
					isRotate = true;
					float num = getDirectionUnitTarget(unitEnemy);
					direction = num;
					angleTower = direction * 57.29578f;
					angleVelosity = 0f;
				}
				else
				{
					// Same target: the turret takes the stored bearing, then direction is
					// refreshed for the next step.
					spriteAngleTower = direction * 57.29578f;
					direction = getDirectionUnitTarget(unitEnemy);
					setDirectionFlame(unitEnemy.centerFloat);
					if (canFire)
					{
						TowerFire();
					}
				}
				break;
			// The Lightning tower has no turn and fires each time a target is found.
			case 104:
				TowerFire();
				break;
			}
		}
		else
		{
			// Nothing found: the Minigun resets its visuals, the Lightning tower stops its fire
			// loop, and the flame towers count towards stopping the spray.
			if (UnitType == 101)
			{
				restoreOriginalTower();
			}
			if (UnitType == 104)
			{
				sndFire.Stop();
			}
			if ((bool)particleFlamethrower)
			{
				stopFlame();
			}
		}
	}

	/// <summary>
	/// Finds the nearest in-range enemy of the requested kind with positive current health. The
	/// progress ratio counterAir / controlPoints.Length gates candidates in array order: one is
	/// considered only if its ratio beats the previously considered one, or that ratio is exactly
	/// 1. With ratios 0.2, 0.1, 0.5 the second is skipped. Among the considered enemies, the
	/// smallest distance wins.
	/// </summary>
	public UnitEnemy searchTowerTargetNearest(bool isAir)
	{
		UnitEnemy[] array = (isAir ? gEngine.arrayUnitEnemyAir : gEngine.arrayUnitEnemy);
		float num = 0f;
		float num2 = 0f;
		UnitEnemy result = null;
		for (var i = 0; i < array.Length; i++)
		{
			if (array[i] == null)
			{
				continue;
			}
			UnitEnemy unitEnemy = array[i];
			if (unitEnemy.isAir != isAir || unitEnemy.isRemove || !(unitEnemy.HealthCurrent > 0.0001f) || !checkFireRadiusUnitTarget(unitEnemy))
			{
				continue;
			}
			float num3 = (float)unitEnemy.counterAir / (float)unitEnemy.controlPoints.Length;
			if (!(num == 1f) && !(num < num3))
			{
				continue;
			}
			num = num3;
			float num4 = Vector2.Distance(unitEnemy.centerFloat, centerFloat);
			// The first considered enemy seeds the best distance.
			if (num2 == 0f)
			{
				num2 = num4;
				result = unitEnemy;
			}
			if (num4 < num2)
			{
				num2 = num4;
				result = unitEnemy;
			}
		}
		return result;
	}

	/// <summary>
	/// Works like searchTowerTargetNearest, but also requires positive predicted health and ranks
	/// by how far the turret must turn. That turn is the target bearing in degrees minus
	/// spriteAngleTower, wrapped to -180 to 180, and the smallest magnitude wins; a target at 30°
	/// with the turret at 350° gives 40.
	/// </summary>
	private UnitEnemy searchTowerTargetNearestAngel(bool isAir)
	{
		UnitEnemy[] array = (isAir ? gEngine.arrayUnitEnemyAir : gEngine.arrayUnitEnemy);
		float num = 0f;
		float num2 = 0f;
		UnitEnemy result = null;
		for (var i = 0; i < array.Length; i++)
		{
			if (array[i] == null)
			{
				continue;
			}
			UnitEnemy unitEnemy = array[i];
			if (unitEnemy.isAir != isAir || unitEnemy.isRemove || !(unitEnemy.HealthCurrent > 0.0001f) || !checkFireRadiusUnitTarget(unitEnemy))
			{
				continue;
			}
			float unitEnemyHealth = getUnitEnemyHealth(unitEnemy);
			if (unitEnemyHealth <= 0.0001f)
			{
				continue;
			}
			float num3 = (float)unitEnemy.counterAir / (float)unitEnemy.controlPoints.Length;
			if (!(num == 1f) && !(num < num3))
			{
				continue;
			}
			num = num3;
			float num4 = getDirectionUnitTarget(unitEnemy);
			float num5 = num4 * 57.29578f - spriteAngleTower;
			for (; num5 > 180f; num5 -= 360f)
			{
			}
			for (; num5 < -180f; num5 += 360f)
			{
			}
			if (num2 == 0f)
			{
				num2 = num5;
				result = unitEnemy;
			}
			if (gEngine.absf(num5) < gEngine.absf(num2))
			{
				num2 = num5;
				result = unitEnemy;
			}
		}
		return result;
	}

	/// <summary>
	/// Picks the in-range enemy with the highest (isStrong) or lowest predicted health, skipping
	/// those already predicted dead. The first candidate seeds the best value. Ties are broken by
	/// the same progress-ratio rule as the nearest searches; here the ratio starts at 0 and is
	/// recorded only when a tie is won.
	/// </summary>
	private UnitEnemy searchTowerTargetStrong(bool isStrong, bool isAir)
	{
		UnitEnemy[] array = (isAir ? gEngine.arrayUnitEnemyAir : gEngine.arrayUnitEnemy);
		float num = 0f;
		float num2 = 0f;
		UnitEnemy result = null;
		for (var i = 0; i < array.Length; i++)
		{
			if (array[i] == null)
			{
				continue;
			}
			UnitEnemy unitEnemy = array[i];
			if (unitEnemy.isAir != isAir || unitEnemy.isRemove || !(unitEnemy.HealthCurrent > 0.0001f) || !checkFireRadiusUnitTarget(unitEnemy))
			{
				continue;
			}
			float unitEnemyHealth = getUnitEnemyHealth(unitEnemy);
			if (unitEnemyHealth <= 0.0001f)
			{
				continue;
			}
			if (num2 == 0f)
			{
				num2 = unitEnemyHealth;
				result = unitEnemy;
			}
			if (!isStrong)
			{
				if (!(unitEnemyHealth <= num2))
				{
					continue;
				}
				if (unitEnemyHealth == num2)
				{
					float num3 = (float)unitEnemy.counterAir / (float)unitEnemy.controlPoints.Length;
					if (num == 1f || num < num3)
					{
						num = num3;
						num2 = unitEnemyHealth;
						result = unitEnemy;
					}
				}
				else
				{
					num2 = unitEnemyHealth;
					result = unitEnemy;
				}
			}
			else
			{
				if (!(unitEnemyHealth >= num2))
				{
					continue;
				}
				if (unitEnemyHealth == num2)
				{
					float num4 = (float)unitEnemy.counterAir / (float)unitEnemy.controlPoints.Length;
					if (num == 1f || num < num4)
					{
						num = num4;
						num2 = unitEnemyHealth;
						result = unitEnemy;
					}
				}
				else
				{
					num2 = unitEnemyHealth;
					result = unitEnemy;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the turret to rest: stops the firing animation and, from stage 0 on, shows the
	/// stage's still frame. It also collapses both trace lines onto the turret position, stops the
	/// fire loop and clears the weakest-mode skip flag.
	/// </summary>
	public void restoreOriginalTower()
	{
		sprite.Stop();
		if (UpgradeStage >= 0)
		{
			sprite.spriteId = sprite.GetSpriteIdByName(towerName + UpgradeStage);
		}
		if ((bool)lineTrace1)
		{
			lineTrace1.SetPosition(0, myTransform.position);
			lineTrace1.SetPosition(1, myTransform.position);
		}
		if ((bool)lineTrace2)
		{
			lineTrace2.SetPosition(0, myTransform.position);
			lineTrace2.SetPosition(1, myTransform.position);
		}
		if ((bool)sndFire)
		{
			sndFire.Stop();
		}
		soundFXCounter = 0;
		isNextTarget = false;
	}

	/// <summary>
	/// Fires once at unitEnemyTarget if the cooldown is 0. It reloads FireCounter with FireInterval
	/// first, so the branch for each type may shorten it. Afterwards the Minigun and Lightning stop
	/// their loop sound if the target's health is gone.
	/// </summary>
	public void TowerFire()
	{
		if (!checkTarget())
		{
			return;
		}
		if (FireCounter != 0)
		{
			return;
		}
		UnitEnemy unitEnemy = unitEnemyTarget;
		FireCounter = FireInterval;
		switch (UnitType)
		{
		case 101:
		{
			// Minigun damage is immediate: PowerCurrent per shot, once every FireInterval steps.
			unitEnemy.typeSourceUnit = UnitType;
			unitEnemy.SendMessage("SubHealthUnitEnemy", PowerCurrent);
			if (!sndFire.isPlaying && gEngine.dataManager.isSound)
			{
				sndFire.Play();
			}
			if (!gEngine.dataManager.isSound)
			{
				sndFire.Stop();
			}
			var num = 0;
			if (gEngine.dataManager.isSound)
			{
				// Range(0, 20) yields 0 to 19, so each of the three ricochet clips has a 1 in 20
				// chance.
				num = UnityEngine.Random.Range(0, 20);
				if (num == 1)
				{
					sndFX.clip = gEngine.SOUND_RICOCHET1;
					sndFX.Play();
				}
				if (num == 2)
				{
					sndFX.clip = gEngine.SOUND_RICOCHET2;
					sndFX.Play();
				}
				if (num == 3)
				{
					sndFX.clip = gEngine.SOUND_RICOCHET3;
					sndFX.Play();
				}
			}
			sprite.Play(animationName);
			// For enemies of UnitType 1 or 2, one of seven hit clips plays when no ricochet was
			// chosen and the effects source is free.
			if (unitEnemy.UnitType == 1 || unitEnemy.UnitType == 2)
			{
				if (gEngine.dataManager.isSound && num != 1 && num != 2 && num != 3 && !sndFX.isPlaying)
				{
					num = UnityEngine.Random.Range(0, 7);
					switch (num)
					{
					case 0:
						sndFX.clip = gEngine.SOUND_BLOOD_01;
						sndFX.Play();
						break;
					case 1:
						sndFX.clip = gEngine.SOUND_BLOOD_02;
						sndFX.Play();
						break;
					case 2:
						sndFX.clip = gEngine.SOUND_BLOOD_03;
						sndFX.Play();
						break;
					case 3:
						sndFX.clip = gEngine.SOUND_BLOOD_04;
						sndFX.Play();
						break;
					case 4:
						sndFX.clip = gEngine.SOUND_BLOOD_05;
						sndFX.Play();
						break;
					case 5:
						sndFX.clip = gEngine.SOUND_BLOOD_06;
						sndFX.Play();
						break;
					case 6:
						sndFX.clip = gEngine.SOUND_BLOOD_07;
						sndFX.Play();
						break;
					}
				}
			}
			// Stage 0 draws one trace from the tower centre to the target, recorded only once
			// Update has consumed the previous shot.
			if (UpgradeStage == 0)
			{
				if (isLightningStatus == 0)
				{
					lightningPointsCount = 2;
					lightningPoints[0] = centerFloat;
					lightningPoints[1] = unitEnemy.centerFloat;
					isLightningStatus = 1;
				}
				// Spark offset: x in -6 to 6 and y in -6 to 5, because integer Range excludes its
				// upper bound.
				Vector3 position = new Vector3((unitEnemy.centerFloat.x + (float)UnityEngine.Random.Range(-6, 7)) / scalePoints, (unitEnemy.centerFloat.y + (float)UnityEngine.Random.Range(-6, 6)) / scalePoints, -2f);
				spriteSparks[0].transform.position = position;
				spriteSparks[0].SendMessage("Stop", SendMessageOptions.DontRequireReceiver);
				spriteSparks[0].SendMessage("Play", SendMessageOptions.DontRequireReceiver);
			}
			// Stages 1 to 3 fire from two barrels. With unit direction u and left normal n, the
			// starts are tower + 30u ± 20n and the ends are target − 5u ± 20n. Tower at (0,0) and
			// target at (100,0) give starts (30, 20) and (30, −20), ends (95, 20) and (95, −20).
			if (UpgradeStage == 1 || UpgradeStage == 2 || UpgradeStage == 3)
			{
				Vector2 vector = default(Vector2);
				Vector2 vector3 = default(Vector2);
				float x = centerFloat.x;
				float y = centerFloat.y;
				Vector2 vector5 = unitEnemy.centerFloat - centerFloat;
				float x2 = vector5.x;
				float y2 = vector5.y;
				float num2 = 30f;
				float num3 = 10f;
				num3 *= 2f;
				float num4 = Mathf.Sqrt(x2 * x2 + y2 * y2);
				float num5 = num2 * x2 / num4;
				float num6 = num2 * y2 / num4;
				float num7 = (0f - num3) * y2 / num4;
				float num8 = num3 * x2 / num4;
				float num9 = num3 * y2 / num4;
				float num10 = (0f - num3) * x2 / num4;
				vector.x = x + num5 + num7;
				vector.y = y + num6 + num8;
				vector3.x = x + num5 + num9;
				vector3.y = y + num6 + num10;
				Vector2 vector7 = default(Vector2);
				Vector2 vector9 = default(Vector2);
				float x5 = unitEnemy.centerFloat.x;
				float y4 = unitEnemy.centerFloat.y;
				Vector2 vector11 = unitEnemy.centerFloat - centerFloat;
				float x6 = vector11.x;
				float y5 = vector11.y;
				float num21 = 5f;
				float num22 = 10f;
				num22 *= 2f;
				float num23 = Mathf.Sqrt(x6 * x6 + y5 * y5);
				float num24 = (0f - num21) * x6 / num23;
				float num25 = (0f - num21) * y5 / num23;
				float num26 = (0f - num22) * y5 / num23;
				float num27 = num22 * x6 / num23;
				float num28 = num22 * y5 / num23;
				float num29 = (0f - num22) * x6 / num23;
				vector7.x = x5 + num24 + num26;
				vector7.y = y4 + num25 + num27;
				vector9.x = x5 + num24 + num28;
				vector9.y = y4 + num25 + num29;
				Vector3 position2 = new Vector3((vector7.x + (float)UnityEngine.Random.Range(-6, 7)) / scalePoints, (vector7.y + (float)UnityEngine.Random.Range(-6, 6)) / scalePoints, -2f);
				spriteSparks[0].transform.position = position2;
				spriteSparks[0].SendMessage("Stop", SendMessageOptions.DontRequireReceiver);
				spriteSparks[0].SendMessage("Play", SendMessageOptions.DontRequireReceiver);
				Vector3 position3 = new Vector3((vector9.x + (float)UnityEngine.Random.Range(-6, 7)) / scalePoints, (vector9.y + (float)UnityEngine.Random.Range(-6, 6)) / scalePoints, -2f);
				spriteSparks[1].transform.position = position3;
				spriteSparks[1].SendMessage("Stop", SendMessageOptions.DontRequireReceiver);
				spriteSparks[1].SendMessage("Play", SendMessageOptions.DontRequireReceiver);
				// Points pair up as start and end per barrel: entries 0 and 1 for one trace, 2 and
				// 3 for the other.
				if (isLightningStatus == 0)
				{
					lightningPointsCount = 4;
					lightningPoints[0] = vector;
					lightningPoints[1] = vector7;
					lightningPoints[2] = vector3;
					lightningPoints[3] = vector9;
					isLightningStatus = 1;
				}
			}
			break;
		}
		case 106:
		{
			// Mortar: spawns a Weapon shell bound to this tower and its target and registers it
			// through setWeaponArray; no damage is sent from here.
			GameObject weaponObject = UnityEngine.Object.Instantiate(weaponPrefab, new Vector3(0f, 0f, -6f), Quaternion.identity) as GameObject;
			weaponObject.transform.parent = base.transform;
			Weapon weapon = weaponObject.GetComponent<Weapon>();
			weapon.tower = base.GetComponent<Tower>();
			weapon.unitEnemyTarget = unitEnemyTarget;
			weapon.TargetCoordinateFloat = unitEnemy.centerFloat;
			Vector2 vector13 = unitEnemy.centerFloat - centerFloat;
			float num41 = Mathf.Sqrt(vector13.x * vector13.x + vector13.y * vector13.y);
			float num42 = 20f;
			num42 *= 2f;
			// The shell starts 40 units from the tower centre towards the target; at zero distance
			// its position is left as the Weapon has it.
			if (num41 != 0f)
			{
				float num43 = num42 * vector13.x / num41;
				float num44 = num42 * vector13.y / num41;
				float x9 = centerFloat.x + num43;
				float y10 = centerFloat.y + num44;
				weapon.centerFloat = new Vector2(x9, y10);
			}
			weapon.TargetCoordinateFloat = unitEnemy.centerFloat;
			sprite.Play(animationName);
			gEngine.SendMessage("setWeaponArray", weapon);
			break;
		}
		case 102:
		{
			// Salvo: countTimer loads CountShots on the first rocket and counts down, and while
			// rockets remain the cooldown drops to FireInterval/1.5/5. With 90 and two rockets,
			// the first leaves one remaining and a 12-step gap; the second empties the salvo and
			// keeps the full 90.
			if (countTimer == 0)
			{
				countTimer = CountShots;
			}
			if (countTimer != 0)
			{
				countTimer--;
				if (countTimer != 0)
				{
					FireCounter = (int)((float)FireInterval / 1.5f / 5f);
				}
			}
			GameObject rocketObject = UnityEngine.Object.Instantiate(weaponPrefab, new Vector3(0f, 0f, -6f), Quaternion.identity) as GameObject;
			rocketObject.transform.parent = base.transform;
			Weapon rocket = rocketObject.GetComponent<Weapon>();
			rocket.tower = base.GetComponent<Tower>();
			rocket.unitEnemyTarget = unitEnemyTarget;
			rocket.TargetCoordinateFloat = unitEnemy.centerFloat;
			int num46 = 24;
			int num47 = 4;
			num46 *= 2;
			num47 *= 2;
			// From stage 2, three pipes fire in turn, each 48 units ahead of the tower: 8 to one
			// side, on the axis, then 8 to the other side. Target (100,0) from (0,0) gives (48,
			// 8), (48, 0) and (48, −8).
			if (UpgradeStage >= 2)
			{
				Vector2 vector17 = unitEnemy.centerFloat - centerFloat;
				float num53 = Mathf.Sqrt(vector17.x * vector17.x + vector17.y * vector17.y);
				if (num53 != 0f)
				{
					float num54 = (float)num46 * vector17.x / num53;
					float num55 = (float)num46 * vector17.y / num53;
					Vector2 centerFloat2 = new Vector2(centerFloat.x + num54, centerFloat.y + num55);
					float x12 = centerFloat.x;
					float y13 = centerFloat.y;
					float x13 = vector17.x;
					float y14 = vector17.y;
					num47 = 8;
					num54 = (0f - (float)num46) * x13 / num53;
					num55 = (0f - (float)num46) * y14 / num53;
					float num56 = (0f - (float)num47) * y14 / num53;
					float num57 = (float)num47 * x13 / num53;
					float num58 = (float)num47 * y14 / num53;
					float num59 = (0f - (float)num47) * x13 / num53;
					Vector2 centerFloat3 = new Vector2(x12 - num54 + num56, y13 - num55 + num57);
					Vector2 centerFloat4 = new Vector2(x12 - num54 + num58, y13 - num55 + num59);
					switch (currentPipe)
					{
					case 0:
						rocket.centerFloat = centerFloat3;
						currentPipe++;
						break;
					case 1:
						rocket.centerFloat = centerFloat2;
						currentPipe++;
						break;
					case 2:
						rocket.centerFloat = centerFloat4;
						currentPipe = 0;
						break;
					}
				}
			}
			else
			{
				// Below stage 2, two pipes alternate at (48, 8) and then (48, −8) for the same
				// layout; a zero distance is replaced by 1 before dividing.
				float x10 = centerFloat.x;
				float y9 = centerFloat.y;
				Vector2 vector15 = unitEnemy.centerFloat - centerFloat;
				float x11 = vector15.x;
				float y11 = vector15.y;
				float num48 = Mathf.Sqrt(x11 * x11 + y11 * y11);
				if (num48 == 0f)
				{
					num48 = 1f;
				}
				float num49 = (0f - (float)num46) * x11 / num48;
				float num50 = (0f - (float)num46) * y11 / num48;
				float num51 = (0f - (float)num47) * y11 / num48;
				float num52 = (float)num47 * x11 / num48;
				float num60 = (float)num47 * y11 / num48;
				float num61 = (0f - (float)num47) * x11 / num48;
				float num62 = x10 - num49 + num51;
				float num63 = y9 - num50 + num52;
				float num64 = x10 - num49 + num60;
				float num65 = y9 - num50 + num61;
				switch (currentPipe)
				{
				case 0:
					rocket.centerFloat = new Vector2(num62, num63);
					currentPipe++;
					break;
				case 1:
					rocket.centerFloat = new Vector2(num64, num65);
					currentPipe = 0;
					break;
				}
			}
			// In strongest or weakest mode the target is released after every rocket, so each
			// rocket picks again.
			if (typeSearchTarget == 3 || typeSearchTarget == 2)
			{
				unitEnemyTarget = null;
			}
			gEngine.SendMessage("setWeaponArray", rocket);
			break;
		}
		case 105:
		{
			// The Flamethrower clears the slow set by the Nitrogen branch (delayCounter and
			// delayFactorCurrent). It gives the main target a burn of TimeIceFlame at PowerBurn
			// and immediate PowerCurrent damage.
			if (unitEnemy.delayCounter != 0)
			{
				unitEnemy.delayCounter = 0;
				unitEnemy.animationSprite();
				unitEnemy.delayFactorCurrent = 1f;
			}
			setDirectionFlame(unitEnemy.centerFloat);
			startFlame();
			unitEnemy.flameTime = TimeIceFlame;
			unitEnemy.flameTimeCounter = TimeIceFlame;
			unitEnemy.flameTimeDamage = PowerBurn;
			if (!sndFire.isPlaying && gEngine.dataManager.isSound)
			{
				sndFire.Play();
			}
			if (!gEngine.dataManager.isSound)
			{
				sndFire.Stop();
			}
			unitEnemy.typeSourceUnit = UnitType;
			unitEnemy.SendMessage("SubHealthUnitEnemy", PowerCurrent);
			// Splash: ground enemies that are not removed, not already burning, and within half of
			// FireRadiusWeapon of the main target get the same burn length with PowerCurrent as
			// burn damage. FireRadiusWeapon 120 reaches 60 units. The main target already has a
			// non-zero counter, so the loop skips it.
			UnitEnemy[] array = gEngine.arrayUnitEnemy;
			foreach (UnitEnemy unitEnemy2 in array)
			{
				if (unitEnemy2 == null)
				{
					continue;
				}
				UnitEnemy unitEnemy3 = unitEnemy2;
				if (unitEnemy3.isAir || unitEnemy3.flameTimeCounter != 0 || unitEnemy3.isRemove)
				{
					continue;
				}
				Vector2 centerFloat5 = unitEnemy.centerFloat;
				if (checkFireRadiusUnitTargetEx(centerFloat5, unitEnemy3.centerFloat, FireRadiusWeapon))
				{
					if (unitEnemy3.delayCounter != 0)
					{
						unitEnemy3.delayCounter = 0;
						unitEnemy3.delayFactorCurrent = 1f;
					}
					unitEnemy3.flameTime = TimeIceFlame;
					unitEnemy3.flameTimeCounter = TimeIceFlame;
					unitEnemy3.flameTimeDamage = PowerCurrent;
				}
			}
			break;
		}
		case 103:
		{
			// Nitrogen slows the target by writing frozenVelosity and TimeIceFlame into its delay
			// fields, then calls flameTowerStop on it. Ground neighbours within the splash reach
			// that are not burning get the same slow.
			setDirectionFlame(unitEnemy.centerFloat);
			startFlame();
			unitEnemy.delayFactorCurrent = frozenVelosity;
			unitEnemy.delayCounter = TimeIceFlame;
			unitEnemy.animationICESprite();
			unitEnemy.flameTowerStop();
			if (!sndFire.isPlaying && gEngine.dataManager.isSound)
			{
				sndFire.Play();
			}
			if (!gEngine.dataManager.isSound)
			{
				sndFire.Stop();
			}
			UnitEnemy[] array2 = gEngine.arrayUnitEnemy;
			foreach (UnitEnemy unitEnemy4 in array2)
			{
				if (unitEnemy4 == null)
				{
					continue;
				}
				UnitEnemy unitEnemy5 = unitEnemy4;
				if (unitEnemy5.isAir || unitEnemy5.flameTimeCounter != 0 || unitEnemy5.isRemove)
				{
					continue;
				}
				Vector2 centerFloat6 = unitEnemy.centerFloat;
				if (checkFireRadiusUnitTargetEx(centerFloat6, unitEnemy5.centerFloat, FireRadiusWeapon))
				{
					unitEnemy5.delayFactorCurrent = frozenVelosity;
					unitEnemy5.delayCounter = TimeIceFlame;
					unitEnemy5.animationICESprite();
				}
			}
			break;
		}
		case 104:
		{
			// Lightning: the strike point is jittered by -3 to 3 on each axis, and sparks show
			// with a 1 in 5 chance.
			Vector2 vector18 = new Vector2(unitEnemy.centerFloat.x + (float)UnityEngine.Random.Range(-3, 4), unitEnemy.centerFloat.y + (float)UnityEngine.Random.Range(-3, 4));
			if (UnityEngine.Random.Range(0, 5) == 1)
			{
				spriteSparks[0].transform.position = new Vector3(vector18.x / scalePoints, vector18.y / scalePoints, -2f);
				spriteSparks[0].SendMessage("Stop", SendMessageOptions.DontRequireReceiver);
				spriteSparks[0].SendMessage("Play", SendMessageOptions.DontRequireReceiver);
			}
			unitEnemy.typeSourceUnit = UnitType;
			// num67 counts how many extra enemies may still join the chain, and num68 is the loop
			// bound, at least 1. array3 holds the main target in slot 0 and chained enemies after
			// it.
			int num67 = DamageCountTargets;
			int num68 = num67;
			if (num67 == 0)
			{
				num68 = 1;
			}
			unitEnemy.weightCoefficientOfDamage = 1f;
			UnitEnemy unitEnemy6 = null;
			int num69 = 1;
			UnitEnemy[] array3 = new UnitEnemy[5];
			for (int k = 0; k <= num68; k++)
			{
				array3[k] = null;
			}
			array3[0] = unitEnemy;
			UnitEnemy[] array4 = gEngine.arrayUnitEnemy;
			foreach (UnitEnemy unitEnemy7 in array4)
			{
				if (unitEnemy7 == null)
				{
					continue;
				}
				unitEnemy6 = unitEnemy7;
				if (num67 == 0)
				{
					break;
				}
				if (unitEnemy6 == unitEnemy || unitEnemy6.isRemove || unitEnemy6.isAir)
				{
					continue;
				}
				Vector2 centerFloat7 = unitEnemy.centerFloat;
				// A ground enemy joins the chain when it is within half of FireRadius of the main
				// target; its weight falls with distance as (FireRadius − d)/FireRadius, so it
				// ranges from 1 to 0.5.
				if (checkFireRadiusUnitTargetEx(unitEnemy6.centerFloat, centerFloat7, FireRadius))
				{
					array3[num69] = unitEnemy6;
					num69++;
					float num70 = Vector2.Distance(unitEnemy.centerFloat, unitEnemy6.centerFloat);
					unitEnemy6.weightCoefficientOfDamage = (FireRadius - num70) / FireRadius;
					num67--;
				}
			}
			// The weights are normalised to sum to 1, splitting PowerCurrent. With FireRadius 500
			// and one neighbour at 100, the weights are 1 and 0.8 with sum 1.8, so the main target
			// takes about 56% and the neighbour about 44%.
			float num71 = 0f;
			for (int l = 0; l <= num68; l++)
			{
				if (array3[l] == null)
				{
					break;
				}
				unitEnemy6 = array3[l];
				num71 += unitEnemy6.weightCoefficientOfDamage;
			}
			for (int m = 0; m <= num68; m++)
			{
				if (array3[m] == null)
				{
					break;
				}
				unitEnemy6 = array3[m];
				unitEnemy6.weightCoefficientOfDamage /= num71;
			}
			unitEnemy.typeSourceUnit = UnitType;
			unitEnemy.SendMessage("SubHealthUnitEnemy", PowerCurrent * unitEnemy.weightCoefficientOfDamage);
			// num67 now counts recorded bolt segments, starting with the segment from the tower to
			// the target.
			num67 = 1;
			if (isLightningStatus == 0)
			{
				lightningPoints[0] = centerFloat;
				lightningPoints[1] = vector18;
			}
			for (int n = 1; n <= num68; n++)
			{
				if (array3[n] == null)
				{
					break;
				}
				unitEnemy6 = array3[n];
				if (unitEnemy6 == unitEnemy)
				{
					continue;
				}
				vector18 = new Vector2(unitEnemy6.centerFloat.x + (float)UnityEngine.Random.Range(-3, 4), unitEnemy6.centerFloat.y + (float)UnityEngine.Random.Range(-3, 4));
				Vector2 vector20 = new Vector2(unitEnemy.centerFloat.x + (float)UnityEngine.Random.Range(-3, 4), unitEnemy.centerFloat.y + (float)UnityEngine.Random.Range(-3, 4));
				unitEnemy6.typeSourceUnit = UnitType;
				unitEnemy6.SendMessage("SubHealthUnitEnemy", PowerCurrent * unitEnemy6.weightCoefficientOfDamage);
				if (isLightningStatus == 0)
				{
					// Each chain segment runs from a jittered point on the main target to the
					// chained enemy, stored as a pair after the first segment.
					lightningPoints[n * 2] = vector20;
					lightningPoints[n * 2 + 1] = vector18;
					num67++;
				}
				if (UnityEngine.Random.Range(0, 5) == 1)
				{
					spriteSparks[n].transform.position = new Vector3(vector18.x / scalePoints, vector18.y / scalePoints, -2f);
					spriteSparks[n].SendMessage("Stop", SendMessageOptions.DontRequireReceiver);
					spriteSparks[n].SendMessage("Play", SendMessageOptions.DontRequireReceiver);
				}
			}
			if (isLightningStatus == 0)
			{
				// Two points per segment: three segments give 6, which Update draws into
				// lineTrace2 to lineTrace4.
				lightningPointsCount = num67 * 2;
				isLightningStatus = 1;
			}
			if (!sndFire.isPlaying && gEngine.dataManager.isSound)
			{
				sndFire.Play();
			}
			if (!gEngine.dataManager.isSound)
			{
				sndFire.Stop();
			}
			break;
		}
		}
		// A killed target stops the looping fire sound of the Minigun and Lightning towers.
		if (unitEnemy.HealthCurrent <= 0.0001f)
		{
			switch (UnitType)
			{
			case 101:
			case 104:
				if ((bool)sndFire)
				{
					sndFire.Stop();
				}
				break;
			}
		}
	}

	/// <summary>
	/// Aims the flame emitter at a point: the particle velocity is the unit direction × 20, and the
	/// nozzle offset is that direction × H_FLAMETHROWER/scalePoints in world units. Update applies
	/// both. Towers without an emitter are left unchanged.
	/// </summary>
	private void setDirectionFlame(Vector2 targetPosition)
	{
		if ((bool)particleFlamethrower)
		{
			Vector2 vector = targetPosition - centerFloat;
			vector.Normalize();
			flameThrowerWorldVelosity = (Vector2)(new Vector3(vector.x, vector.y, 0f) * 20f);
			vector *= H_FLAMETHROWER / scalePoints;
			flameThrowerPosition = vector;
		}
	}

	/// <summary>
	/// Turns the current emitter velocity by angle degrees with a standard 2D rotation, so the
	/// spray follows each step while the turret ramps towards a target. The offset and velocity are
	/// rebuilt from the rotated direction. A zero velocity normalises to zero and leaves both at
	/// zero.
	/// </summary>
	private void setDirectionFlame(float angle)
	{
		if (!particleFlamethrower)
		{
			return;
		}
		Vector2 result = default(Vector2);
		// 0.0174532924 is π/180, converting degrees to radians.
		float f = 0.0174532924f * angle;
		Vector2 vector = (Vector2)particleFlamethrower.worldVelocity;
		vector.Normalize();
		result.x = vector.x * Mathf.Cos(f) - vector.y * Mathf.Sin(f);
		result.y = vector.x * Mathf.Sin(f) + vector.y * Mathf.Cos(f);
		result.Normalize();
		flameThrowerWorldVelosity = (Vector2)(new Vector3(result.x, result.y, 0f) * 20f);
		result *= H_FLAMETHROWER / scalePoints;
		flameThrowerPosition = result;
	}

	/// <summary>
	/// Sets only the nozzle offset towards a point and leaves the particle velocity as it is.
	/// </summary>
	private void setPositionFlame(Vector2 targetPosition)
	{
		Vector2 vector = targetPosition - centerFloat;
		vector.Normalize();
		vector *= H_FLAMETHROWER / scalePoints;
		flameThrowerPosition = vector;
	}

	private void startFlame()
	{
		// Smoke starts only together with a flame emitter.
		if ((bool)particleFlamethrower)
		{
			particleFlamethrower.emit = true;
			if ((bool)particleFlamethrowerSmoke)
			{
				particleFlamethrowerSmoke.emit = true;
			}
		}
	}

	/// <summary>
	/// Debounced stop: each call while idle raises flameCounterTarget, and emission, smoke and the
	/// fire loop stop on the call that finds it above 40, the 42nd from zero. The counter resets
	/// only here and in stopFlameEx, so idle calls from separate gaps add up.
	/// </summary>
	private void stopFlame()
	{
		if ((bool)particleFlamethrower)
		{
			if (flameCounterTarget > 40)
			{
				flameCounterTarget = 0;
				particleFlamethrower.emit = false;
				if ((bool)particleFlamethrowerSmoke)
				{
					particleFlamethrowerSmoke.emit = false;
				}
				if ((bool)sndFire)
				{
					sndFire.Stop();
				}
			}
			else
			{
				flameCounterTarget++;
			}
		}
	}

	/// <summary>
	/// Immediate stop, used when an upgrade begins; it also resets the debounce counter.
	/// </summary>
	private void stopFlameEx()
	{
		if ((bool)particleFlamethrower)
		{
			flameCounterTarget = 0;
			particleFlamethrower.emit = false;
			if ((bool)particleFlamethrowerSmoke)
			{
				particleFlamethrowerSmoke.emit = false;
			}
			if ((bool)sndFire)
			{
				sndFire.Stop();
			}
		}
	}

	/// <summary>
	/// Bearing from the tower to the target: the offset's angle from gEngine.GetAngel plus π.
	/// Callers treat the result as radians and multiply by 57.29578 for degrees.
	/// </summary>
	private float getDirectionUnitTarget(UnitEnemy unitTarget)
	{
		Vector2 vector = unitTarget.centerFloat - centerFloat;
		float value = gEngine.GetAngel(vector.x, vector.y) + 3.14159274f;
		return value;
	}

	/// <summary>
	/// Range test against the doubled radii: 2d must be at most FireRadius and above
	/// FireRadiusInside. For the Mortar (720 and 360), an enemy at 200 passes (400), and one at 150
	/// fails (300).
	/// </summary>
	private bool checkFireRadiusUnitTarget(UnitEnemy unitTarget)
	{
		float num = unitTarget.centerFloat.x - centerFloat.x;
		float num2 = unitTarget.centerFloat.y - centerFloat.y;
		float num3 = Mathf.Sqrt(num * num + num2 * num2);
		num3 *= 2f;
		if (FireRadius >= num3 && FireRadiusInside < num3)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The same doubled-distance test between any two points, with only an outer bound; a distance
	/// of exactly half outRadius still counts.
	/// </summary>
	private bool checkFireRadiusUnitTargetEx(Vector2 Target1, Vector2 Target2, float outRadius)
	{
		float num = Target1.x - Target2.x;
		float num2 = Target1.y - Target2.y;
		float num3 = Mathf.Sqrt(num * num + num2 * num2);
		num3 *= 2f;
		if (outRadius >= num3)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Draws one jagged bolt from startPoint to endPoint into lineRender by midpoint displacement,
	/// and may spawn a side branch drawn into lineTrace1. It writes positions 0 to 64, so
	/// lineRender needs at least 65 vertices.
	/// </summary>
	private void lightningDraw(Vector2 startPoint, Vector2 endPoint, int levelEnclosure, int CountLightning, LineRenderer lineRender)
	{
		float num = endPoint.x - startPoint.x;
		float num2 = endPoint.y - startPoint.y;
		float num3 = Mathf.Sqrt(num * num + num2 * num2);
		COUNT_NODES_POINT = 1;
		COUNT_LEVEL_LIGHTNING = 6;
		LENGTH_LIGHTNING = 64;
		MAX_WIDTH_LIGHTNING = 40;
		// Bolts longer than 50 units get half the width factor.
		if (num3 > 50f)
		{
			MAX_WIDTH_LIGHTNING = 20;
		}
		// Displacement scales with bolt length relative to the range: length 100 with FireRadius
		// 500 gives 100 × 20 / 250 = 8.
		float num4 = num3 * (float)MAX_WIDTH_LIGHTNING / (FireRadius / 2f);
		// Sideways offsets at 65 evenly spaced points; entry 0 stays 0, so the bolt leaves its
		// start exactly.
		int[] array = new int[65];
		for (var i = 0; i <= 64; i++)
		{
			array[i] = 0;
		}
		float num5 = num4 / Mathf.Pow(2f, levelEnclosure);
		if (num5 < 1f)
		{
			num5 = 1f;
		}
		// The far end gets a random offset within about ±num5/2: amplitude 8 at level 1 gives num5
		// 4 and an end offset of -2 to 1.
		array[64] = UnityEngine.Random.Range(0, (int)num5) - (int)(num5 / 2f);
		int num8;
		float num7;
		int num9;
		int num10;
		int num12;
		// Six passes fill the midpoints. Pass j splits the bolt into 2^j spans and sets each
		// span's middle to the average of its ends plus noise scaled by 1/2^j. Pass 0 sets index
		// 32, pass 1 sets 16 and 48, and pass 5 fills every odd index.
		for (var j = 0; j < 6; j++)
		{
			int num6 = (int)Mathf.Pow(2f, j);
			for (num8 = 0; num8 < num6; num8++)
			{
				num7 = (float)num8 * (64 / num6) + 32 / num6;
				num9 = (int)num7;
				num10 = num8 * (64 / num6);
				int num11 = (int)((float)num8 * (64 / num6) + 64 / num6);
				num12 = (array[num10] + array[num11]) / 2;
				int num13 = (int)(num4 / (float)num6) + 1;
				array[num9] = UnityEngine.Random.Range(0, num13) - num13 / 2 + num12;
			}
		}
		// Per-index step along the bolt and its normal (-dy, dx)/64; an offset of k moves a point
		// sideways by k/64 of the bolt length.
		float num14 = (endPoint.x - startPoint.x) / 64f;
		float num15 = (endPoint.y - startPoint.y) / 64f;
		float num16 = 0f - num15;
		float num17 = num14;
		int num18 = CountLightning;
		// Branching happens while the level is below CountLightning. The main bolt, called with
		// (1, 2), branches once, and its branch at level 2 does not; other bolts are called with
		// (1, 1) and never branch. Range(0, 1) + 1 is 1, so there is one branch.
		if (levelEnclosure < num18)
		{
			num12 = UnityEngine.Random.Range(0, COUNT_NODES_POINT) + 1;
			for (var k = 0; k < num12; k++)
			{
				// The branch starts at a displaced point within the first 48 of the 64 steps and
				// ends near endPoint, shifted sideways by a random amount.
				int num19 = UnityEngine.Random.Range(0, 64 - 64 / 4);
				int num20 = (int)((float)num19 * num14 + (float)array[num19] * num16 + startPoint.x);
				int num21 = (int)((float)num19 * num15 + (float)array[num19] * num17 + startPoint.y);
				num5 = num4 / Mathf.Pow(2f, levelEnclosure);
				if (num5 < 2f)
				{
					num5 = 2f;
				}
				num5 = (float)UnityEngine.Random.Range(0, (int)num5) - num5 / 2f;
				int num22 = (int)(endPoint.x + num5 * num16);
				int num23 = (int)(endPoint.y + num5 * num17);
				lightningDraw(new Vector2(num20, num21), new Vector2(num22, num23), levelEnclosure + 1, num18, lineTrace1);
			}
		}
		float num24 = 0f;
		float num25 = 0f;
		// The start vertex sits at z -2 and the rest at z -4; vertex l+1 lies (l+1)/64 along the
		// bolt, pushed sideways by array[l].
		lineRender.SetPosition(0, new Vector3(startPoint.x / scalePoints, startPoint.y / scalePoints, -2f));
		for (var l = 0; l < 64; l++)
		{
			num24 += num14;
			num25 += num15;
			float num26 = num24 + num16 * (float)array[l];
			float num27 = num25 + num17 * (float)array[l];
			Vector2 vector = new Vector2(startPoint.x + num26, startPoint.y + num27);
			lineRender.SetPosition(l + 1, new Vector3(vector.x / scalePoints, vector.y / scalePoints, -4f));
		}
	}
}
