/*
 * Moves one projectile fired by a Tower. Start copies the tower's speed, damage and radii, places
 * and rotates the sprite, and picks a launch sound by tower type: rocket shots home in with smoke
 * and flame emitters, while howitzer shots delete both emitters and fly straight. Each unpaused
 * frame moves centerFloat, which is in game points and divided by scalePoints to get world units,
 * one step toward the target, then tests for a hit. A hit damages the target plus nearby ground
 * enemies. Removal goes through isRemove, then isDestroy, so the explosion and destroy logic in
 * removeWeapon runs once. tower must be set before Start runs.
 */
using UnityEngine;


public class Weapon : MonoBehaviour
{
	//*****************************************************************
	const float EPSILON = 0.0001f;

	const float M_PI = 3.141592653f;
	const float M_PI_2 = M_PI/2;

	/// <summary>
	/// Compared against tower.UnitType to choose sounds, homing and the scorch mark.
	/// </summary>
	const int TOWER_TYPE_BASE		= 100;
	const int TOWER_MACHINE_GUN		= 101;
	const int TOWER_ROCKET_LAUNCHER	= 102;
	const int TOWER_NITROGEN		= 103;
	const int TOWER_LIGHTNING		= 104;
	const int TOWER_FLAMETHROWER	= 105;
	const int TOWER_HOWITZER 		= 106;
	
	const float Z_LAYER_MAP				=   0f;
	const float Z_LAYER_BLOOD			=   0f;
	const float Z_LAYER_UNIT			=  -1f;
	const float Z_LAYER_SPARKS			=  -2f;
	const float Z_LAYER_TOWER_MOUNT		=  -2f;
	const float Z_LAYER_TOWER_FLAMETHROWER =  -3f;
	const float Z_LAYER_TOWER			=  -4f;
	const float Z_LAYER_MAP_TREES		=  -5f;
	const float Z_LAYER_UNIT_AIR_SHADOW	=  -6f;
	const float Z_LAYER_UNIT_AIR		=  -7f;
	const float Z_LAYER_WEAPON			=  -7f;
	const float Z_LAYER_EXPLOSION		=  -8f;

	const int PARTICLE_FLAME			= 0;
	const int PARTICLE_SMOKE			= 1;
	//*****************************************************************

	public gameEngine	gEngine = null;

	//********************************************************
	bool		isHoming				= false;
	public Vector2  centerFloat;
	
	public Vector2  TargetCoordinateFloat;
	private float 	direction;
	/// <summary>
	/// After the first Update this holds the distance moved per frame, not a speed, and hit tests
	/// use it as their arrival threshold.
	/// </summary>
	public float 	Velosity;
	private	int		UnitType;
	public tk2dSprite	sprite; 
	/// <summary>
	/// Set when the projectile has hit or reached its coordinate; isDestroy then marks that
	/// removeWeapon has already run.
	/// </summary>
	public bool		isRemove;

	private float	PowerRadius;
	private	float	FireRadius;
	
	public bool		isDestroy;

	//********************************************************

	//********************************************************
	private	int		TargetIndex						= 0;
	public 	float	Power;

	private int		typeSourceUnit;


	private	Transform	myTransform;
	private	float		scalePoints;

	public	Tower	tower			= null;
	/////////
	public	UnitEnemy unitEnemyTarget	= null;

	//********************************************************
	
	//Particles
	private ParticleEmitter[] particleEffect;
	private	Vector3		 flameThrowerPosition;
	private	Vector3		 smokeThrowerPosition;


	//********************************************************
	
	//Rocket_launch 5 sounds
	public AudioClip Rocket_launch_01;
	public AudioClip Rocket_launch_02;
	public AudioClip Rocket_launch_03;
	public AudioClip Rocket_launch_04;
	public AudioClip Rocket_launch_05;
//howitzer 4 sounds
	public AudioClip Howitzer1;
	public AudioClip Howitzer2;
	public AudioClip Howitzer3;
	public AudioClip Howitzer4;
	private AudioSource sndFX;
	//********************************************************
	//Blackdestroy
	public float	durationSprite = 0f;
	public float	durationFadeSprite = 0.0f;
	
	private float timeStampSprite	= 0f;
	private float deltaSprite		= 0f;
	public float alphaSprite = 1f;
	/// <summary>
	/// Seconds the GameObject is kept alive after removal, so particles, sound and the scorch mark
	/// can finish.
	/// </summary>
	private float MaxEnergyParticle = 0f;
	private	float VelosityMax = 0f;
	
	
	
	//********************************************************
	void Awake()
	{
		myTransform = transform;
	}


	void Start()
	{
		// Assumes the weapon is a grandchild of the object holding gameEngine; otherwise Start
		// throws.
		gEngine = transform.parent.transform.parent.GetComponent<gameEngine>();
		scalePoints = gEngine.scalePoints;

		typeSourceUnit = tower.UnitType;
		VelosityMax	   = tower.WeaponVelosity;
		Velosity       = VelosityMax;
		
		isRemove			= false;
		isDestroy			= false;
		
		FireRadius			= tower.FireRadiusWeapon;
		direction			= 0;
		
		Power				= tower.PowerCurrent;
		PowerRadius			= tower.PowerRadius;

		sprite				= GetComponentInChildren<tk2dSprite>();

		sprite.spriteId = sprite.GetSpriteIdByName(tower.weaponImageName);
		
		// - Positioning -----
		myTransform.position = new Vector3(centerFloat.x/scalePoints, centerFloat.y/scalePoints, Z_LAYER_WEAPON);
		
		// Example: a target directly above gives GetAngel -π, so the rotation is -180+180 = 0
		// degrees.
		Vector2 delta = TargetCoordinateFloat - centerFloat;
		direction = GetAngel( delta.x, delta.y);
		
		
		myTransform.eulerAngles = new Vector3 (0, 0, direction*Mathf.Rad2Deg+180);
		
		// Particles setting
		flameThrowerPosition = new Vector3(0f,0f,0f);
		smokeThrowerPosition = new Vector3(0f,0f,0f);
		particleEffect = GetComponentsInChildren<ParticleEmitter>();


		sndFX = GetComponent<AudioSource>();
		//выстрелы
		switch (typeSourceUnit) 
		{
		case TOWER_ROCKET_LAUNCHER:	//Rocket_launch sounds
			// Indexing assumes GetComponentsInChildren returns the flame emitter at 0 and the
			// smoke emitter at 1.
			particleEffect[PARTICLE_SMOKE].emit = true;
			particleEffect[PARTICLE_FLAME].emit = true;
			isHoming = true;
			
			if(gEngine.dataManager.isSound == true)
			{
				
				// The integer Random.Range excludes its maximum, so this picks one of the five
				// clips, 0 to 4.
				int Sound = Random.Range(0,5);
				switch (Sound)
				{
				case 0:
					sndFX.clip = Rocket_launch_01;
					sndFX.Play ();
					break;
				case 1:
					sndFX.clip = Rocket_launch_02;
					sndFX.Play ();
					break;
				case 2:
					sndFX.clip = Rocket_launch_03;
					sndFX.Play ();
					break;
				case 3:
					sndFX.clip = Rocket_launch_04;
					sndFX.Play ();
					break;
				case 4:
					sndFX.clip = Rocket_launch_05;
					sndFX.Play ();
					break;
				}
			}


			break;
			
		case TOWER_HOWITZER:	//Howitzer sounds
			// Once destroyed, these array entries compare equal to null, which the null checks in
			// Update and setDirectionPosition rely on.
			Object.Destroy ( particleEffect[PARTICLE_SMOKE].gameObject );
			Object.Destroy ( particleEffect[PARTICLE_FLAME].gameObject );
			isHoming = false;

			if(gEngine.dataManager.isSound == true)
			{
				
				int Sound = Random.Range(0,4);
				switch (Sound)
				{
				case 0:
					sndFX.clip = Howitzer1;
					sndFX.Play ();
					break;
				case 1:
					sndFX.clip = Howitzer2;
					sndFX.Play ();
					break;
				case 2:
					sndFX.clip = Howitzer3;
					sndFX.Play ();
					break;
				case 3:
					sndFX.clip = Howitzer4;
					sndFX.Play ();
					break;
				
				}
			}
			break;
		
	
		default:
			isHoming = false;
			break;
		}
	}

	public UnitEnemy getUnitEnemyFromNumber( int uNumber )
	{
		GameObject[] objects = GameObject.FindGameObjectsWithTag("UnitEnemy");
		for( int i=0;i<objects.Length;i++)
		{             	
			UnitEnemy unitE = objects[i].GetComponent<UnitEnemy>();
			if( uNumber == unitE.unitNumber ) { return unitE; }
		}
		return(null);	
	}

	private void updateWeaponCoordinate()
	{
		if(isRemove == true) { return; }
		
		// If the target is gone or flagged removed, the projectile keeps flying to the last
		// coordinate it had.
		if (checkTarget() == false) { isHoming = false;}

		if( isHoming == true ) {
			//----- Homing -------
			TargetCoordinateFloat = unitEnemyTarget.centerFloat;
		}
		//--------------------
		

		Velosity = VelosityMax * Time.deltaTime * gEngine.gameSpeedFloat;
		
		Vector2 TargetC = ( TargetCoordinateFloat - centerFloat );
		// Normalizing a zero vector yields zero, so a projectile already on its coordinate does
		// not move.
		TargetC.Normalize();
		Vector2 result = centerFloat + ( TargetC * Velosity );
		
		Vector2 difference = result - centerFloat;
		
		direction = gEngine.GetAngel( difference.x,difference.y );
		
		// Called before centerFloat is updated, because it needs both the old and the new position
		// to orient the emitter offsets.
		setDirectionPosition( centerFloat, result );

		centerFloat = result;
		
		
	}
	private float getR( Vector2 point1, Vector2 point2 )
	{
		float dX = point1.x - point2.x;
		float dY = point1.y - point2.y;
		return Mathf.Sqrt( dX*dX + dY*dY );
	}
	private bool checkR(Vector2 point1, Vector2 point2, float r)
	{
		if ( getR ( point1,point2 ) < r ) { return true; }
		return false;
	}
	private void checkWeaponTarget()
	{
		if(isRemove == true) { return; }
		
		
		
		if (checkTarget() == true) 
		{
			bool flag = false;
			if (isHoming == true)
			{
				float width = unitEnemyTarget.width;
				float height = unitEnemyTarget.height;
				
				// The hit radius is a third of the target's diagonal; for a 30 by 40 target it is
				// 50/3, about 16.7 points.
				float radius = Mathf.Sqrt (width * width + height * height)/3;
				
				float radiusBetweenBulletAndTarget = Vector2.Distance(unitEnemyTarget.centerFloat, centerFloat);
				
				if (radiusBetweenBulletAndTarget <= radius)
					flag = true;
			}
			else
			{
				// Non-homing shots test the aimed coordinate rather than the target's current
				// position, and count a hit within one step so the last move cannot skip past it.
				if (checkR(centerFloat, TargetCoordinateFloat, Velosity + EPSILON)) { flag = true; }
			}
			// HIT
			if ( flag == true) 
			{ 
				unitEnemyTarget.typeSourceUnit = typeSourceUnit;
				unitEnemyTarget.SendMessage("SubHealthUnitEnemy",Power);
				
				//если есть конечно же зона взрыва
				if (FireRadius != 0) 
				{
					GameObject[] objects = GameObject.FindGameObjectsWithTag("UnitEnemy");
					for( int i=0;i<objects.Length;i++)
					{  
						UnitEnemy ue = objects[i].GetComponent<UnitEnemy>();
						
						// Splash damage skips air units and the primary target, which already took
						// full Power.
						if ( ue.isAir ) { continue; }
						if ( unitEnemyTarget.unitNumber == ue.unitNumber) { continue; }
						
						if ( checkR( centerFloat, ue.centerFloat, FireRadius ) )
						{ 
							float R = Vector2.Distance(centerFloat, ue.centerFloat);
							// Damage falls off linearly with distance; Power 100, PowerRadius 50
							// and R 20 give 100*30/50 = 60.
							float d = Power*(PowerRadius - R) / PowerRadius;
							ue.typeSourceUnit = typeSourceUnit;
							ue.SendMessage("SubHealthUnitEnemy",d);
						}    
					}
				}
				isRemove = true;
				unitEnemyTarget = null;
			}
		}
		else
		{
			isHoming = false;
			// With no live target, the projectile is still removed on reaching its coordinate, so
			// it explodes without dealing damage.
			if (checkR(centerFloat, TargetCoordinateFloat, Velosity + EPSILON))
			{
				isRemove = true;
				unitEnemyTarget = null;
			}
		}
	}


	private void WeaponUpdate()
	{
		if ( (gEngine.isPause == false) & (gEngine.isOptions == false) )
		{				
			if (isRemove == false)
			{ 
				updateWeaponCoordinate(); 
				checkWeaponTarget();
			}
			else
			{
				if (isDestroy == false)
				{
					removeWeapon();
				}
			}
		}
	}
	void Update()
	{
		// Skips simulation on frames with zero delta or a delta over one second, while still
		// updating the transform below.
		if( (Time.deltaTime != 0f)&( Time.deltaTime <= 1 ) )
		{	
			WeaponUpdate();
		}
		
	
		if(isRemove == false)
		{
			myTransform.eulerAngles = new Vector3 (0, 0, direction*Mathf.Rad2Deg+180);
			myTransform.position = new Vector3(centerFloat.x/scalePoints, centerFloat.y/scalePoints, Z_LAYER_WEAPON);
			
			if (particleEffect[PARTICLE_SMOKE] != null) {
					particleEffect[PARTICLE_SMOKE].transform.position=new Vector3(myTransform.position.x - smokeThrowerPosition.x, myTransform.position.y - smokeThrowerPosition.y, myTransform.position.z);
			}
			if (particleEffect[PARTICLE_FLAME] != null) {
					particleEffect[PARTICLE_FLAME].transform.position=new Vector3(myTransform.position.x - flameThrowerPosition.x, myTransform.position.y - flameThrowerPosition.y, myTransform.position.z);
			}
		}
		else
		{	
			if (isDestroy == false)
			{
				
				removeWeapon();
			}
			else
			{	
				// After durationSprite seconds the scorch mark loses 0.01 alpha per frame.
				// Resetting timeStampSprite to 0 only makes the delta larger, so the fading
				// continues until the delayed Destroy.
				if (durationSprite != 0) {
						deltaSprite = Time.time - timeStampSprite;
						if (deltaSprite >= durationSprite) {
								if (deltaSprite >= durationSprite + durationFadeSprite) {
										timeStampSprite = 0f;
										
								}
								alphaSprite -= 0.01f;
								sprite.color = new Color (1f, 1f, 1f, alphaSprite);
						}
				}
			}
		}
	}
	
	/// <summary>
	/// Turns a spent howitzer shell into a ground scorch mark. It picks "black1" to "black3" at
	/// random, uses a random scale given in percent (180 to 229 becomes 1.8 to 2.29) and a random
	/// rotation. The sprite stays for FPS/60*8 seconds, so FPS 30 gives 4 seconds, before the fade
	/// starts. MaxEnergyParticle is raised to cover that time.
	/// </summary>
	public void setBlackDestroy(int iScaleMin, int iScaleMax)
	{
		myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, Z_LAYER_BLOOD);

		int n = Random.Range(1,4);
		sprite.spriteId = sprite.GetSpriteIdByName( "black" + n.ToString() );
		durationSprite          = (gEngine.FPS/60f) * 8; 
		durationFadeSprite      = 2f;
		
		int r = Random.Range(iScaleMin, iScaleMax);
		float scale = (float )r / 100f;
		sprite.transform.localScale = new Vector3(scale,scale,1);
		
		myTransform.eulerAngles = new Vector3 (0, 0,  Random.Range(0,360) );
		timeStampSprite = Time.time;
		
		if (MaxEnergyParticle < (durationSprite + durationFadeSprite)) {
				MaxEnergyParticle = (durationSprite + durationFadeSprite);
		}
	}
	
	/// <summary>
	/// Offsets are 30 and 50 points along the flight direction and are subtracted in Update, so the
	/// flame and smoke trail behind the projectile.
	/// </summary>
	private void setDirectionPosition( Vector2 centerPosition, Vector2 targetPosition )
	{
		if (particleEffect[PARTICLE_SMOKE] != null) {
			Vector2 TargetC = ( targetPosition - centerPosition );
			TargetC.Normalize();
			flameThrowerPosition = TargetC*(30f/scalePoints);
			smokeThrowerPosition = TargetC*(50f/scalePoints);
		}
	}


	/// <summary>
	/// Sends the explosion, then sets MaxEnergyParticle to the larger of the longest particle
	/// energy and the launch clip length. setBlackDestroy must run after that step so it can extend
	/// the lifetime before Destroy is scheduled.
	/// </summary>
	private void removeWeapon()
	{
		if (isDestroy==false)
		{
			isDestroy = true;

			Explosion.EXPLOSION_DATA param;
			param.position     = centerFloat;
			param.typeOfUnit = typeSourceUnit;
			param.typeOfTower = typeSourceUnit;
			gEngine.explosion.SendMessage( "setExplosionDestroy",param,SendMessageOptions.DontRequireReceiver);

			MaxEnergyParticle = setAutoDestructParticle();

			if ((sndFX.clip != null) && (MaxEnergyParticle < sndFX.clip.length)) 
			{
				MaxEnergyParticle = sndFX.clip.length;
			}

			// A SoundExplosion child is required; the next line throws without it.
			SoundExplosion soundExplosion = gameObject.GetComponentInChildren<SoundExplosion>();
			soundExplosion.isWeapon = true;
			
			
			if (gEngine.dataManager.isSound == true) 
			{
				soundExplosion.SendMessage("playSoundExplosion",typeSourceUnit);
			}

		
			if (typeSourceUnit == TOWER_HOWITZER)
			{
				setBlackDestroy(180,230);
			}
			
			if (typeSourceUnit == TOWER_ROCKET_LAUNCHER) //Уничтожаем "стрелу"
			{
				// Only the rocket's sprite is destroyed at once, while its particles play out
				// until the delayed Destroy.
				Object.Destroy ( sprite.gameObject );
			}
			Object.Destroy(gameObject,MaxEnergyParticle+0.1f);
		}
	}
	

	/// <summary>
	/// Returns the largest maxEnergy among the child emitters, or 0 when there are none. It then
	/// zeroes each emitter's energy range so newly emitted particles do not outlast the returned
	/// wait.
	/// </summary>
	private float setAutoDestructParticle()
	{
		float MaxEnergyParticle = 0f;
		ParticleEmitter[] particleEmitterClildren = GetComponentsInChildren<ParticleEmitter>();
		if ( particleEmitterClildren != null)
		{
			for (int i=0;i<particleEmitterClildren.Length;i++)
			{
				
				if  (MaxEnergyParticle < particleEmitterClildren[i].maxEnergy)
				{
					MaxEnergyParticle = particleEmitterClildren[i].maxEnergy;
				}
				particleEmitterClildren[i].minEnergy = 0.0f;
				particleEmitterClildren[i].maxEnergy = 0.0f;
			}
		}
		return MaxEnergyParticle;
	}
	
	private bool checkTarget()
	{
		// Clears a reference to a target flagged as removed, so later checks see null.
		if ( unitEnemyTarget == null ) { return false; }
		if ( unitEnemyTarget.isRemove == true ) 
		{ 
			unitEnemyTarget = null; 
			return false; 
		}
		return true;
	}
	

	// absf
	public float absf( float a)
	{
		if (a < 0) { return (-a); }
		return a;
	}

	/// <summary>
	/// Returns the rotation in radians for a movement vector. The vector is negated, the angle is
	/// taken from its slope, and π/2 is subtracted. Example: (1,0) becomes (-1,0), which gives atan
	/// 0 plus π because ax is negative, then minus π/2, so π/2 (90 degrees). A vertical vector
	/// takes the branch without division.
	/// </summary>
	public float GetAngel( float ax, float ay )
	{
		float alpha;
		ax = -ax;
		ay = -ay;
		if ( absf( ax ) > EPSILON )
		{
			alpha = ay / ax;
			alpha = Mathf.Atan( alpha );
			if ( ax < 0 ) { alpha += M_PI; }
		}
		else
		{
			if ( ay > 0 ) { alpha = M_PI_2; }
			else { alpha = (-M_PI_2); }
		}
		alpha -= M_PI_2;
		return (alpha);
	}
};
