/*
 * Runs one tower-defense level: it builds the HUD, spawns enemy waves along the level's paths,
 * lets the player place, upgrade and sell towers, tracks money and health, scores a won level, and
 * saves or restores a level in progress through PlayerPrefs. Start wires up scene objects, loads
 * LevelData and calls InitEngine to reset the level state. Update handles input and tower
 * dragging, and each FixedUpdate tick runs gameLoopCreateUnits. gameCounter and CurrentWave form
 * the wave state machine. The flags isInitEngine, isPause, isOptions, isEndLevel and gameLoopBusy
 * gate the tick. Units, towers and weapons sit in fixed-size arrays whose null slots are free.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;



/////////////////////////////////////////////////////////////////////////////////////////////////
public class gameEngine : MonoBehaviour
{
    /////////////////////////////////////////////////////////////////////////////////////////////////
    const string STR_TOWER_COUNT = "TC_1";
    /// <summary>
    /// These suffixes are appended to the prefix from dataManager.GenerateKeySave() to form
    /// PlayerPrefs keys. Unit and tower records are stored under their suffix plus a 1-based
    /// number, and the matching count key holds how many were written.
    /// </summary>
    const string STR_TOWER = "T_1";
    const string STR_UNIT_ENEMY_AIR = "UEA_1";
    const string STR_UNIT_ENEMY_AIR_COUNT = "UEAC_1";
    const string STR_UNIT_ENEMY = "UE_1";
    const string STR_UNIT_ENEMY_COUNT = "UEC_1";
    const string STR_PLAYER_DATA = "PD_1";


    /////////////////////////////////////////////////////////////////////////////////////////////////
    const float DifficultyEasy = 0.65f;
    /// <summary>
    /// gameStartNextLevel compares these by exact float equality with
    /// dataManager.levelDifficultyValue to pick a leaderboard ID. A difficulty value that matches
    /// none of them leaves the ID at 0.
    /// </summary>
    const float DifficultyMedium = 0.8f;
    const float DifficultyHard = 1f;
    const int IDEAL_AchievementId = 1433752;

    /////////////////////////////////////////////////////////////////////////////////////////////////
    float EPSILON = 0.0001f;
    /// <summary>
    /// M_PI and M_PI_2 are single-precision pi and pi/2, used by the angle math in GetAngel,
    /// drawPathUnits, checkSetTowerOnMap and unit loading. EPSILON is the near-zero threshold for
    /// the horizontal case in GetAngel and for treating a unit's health as gone when saving.
    /// </summary>
    float M_PI = 3.14159265f;
    float M_PI_2 = 1.57079632f;
    /// <summary>
    /// Pixel-space positions such as centerFloat are this many times the Unity world coordinates.
    /// Update multiplies a world position by it and unit spawning divides by it, so world x 3.5 is
    /// pixel x 112.
    /// </summary>
    public float scalePoints = 32;
    public float mScale = 1;//x scale a Unity unit
    /// <summary>
    /// Length in seconds of each averaging window for the FPS value computed in Update.
    /// </summary>
    private float updateInterval = 0.5f;//контроль FPS

    /////////////////////////////////////////////////////////////////////////////////////////////////
    private int countRemoveBoss =0; // количество разрушенных боссов
    /// <summary>
    /// Counts FixedUpdate ticks while the level runs. gameStartNextLevel caps it at twice
    /// levelData.gameGlobalTimeMax and turns the remaining time into score. It is also stored in
    /// the saved player data.
    /// </summary>
    private int gameGlobalTime =0;//всего длинноств уровня


    /////////////////////////////////////////////////////////////////////////////////////////////////
    private const int iPrice1 = 20;//цена башни 1
    /// <summary>
    /// checkTowerPaid and initTowerLabelPanel compare MoneyCount with these prices in the order
    /// machine gun, rocket launcher, nitrogen, lightning, flamethrower, howitzer. The amount
    /// charged on placement is the tower's own Price. ActionAddMoney grants iPrice2 as an ad
    /// reward.
    /// </summary>
    private const int iPrice2 = 50;//цена башни 2
    private const int iPrice3 = 30;//цена башни 3
    private const int iPrice4 = 60;//цена башни 4
    private const int iPrice5 = 120;//цена башни 5
    private const int iPrice6 = 200;//цена башни 6

    /////////////////////////////////////////////////////////////////////////////////////////////////
    private const int TIME_WAIT_NEXT_WAVE = 330;//время ожидания следующей волны
    /// <summary>
    /// Ticks that the next-wave path cursors live before FixedUpdate destroys them: 12 seconds at
    /// normal speed.
    /// </summary>
    private const int MAX_COUNTER_CURSOR_TARGET = 300;//время отrисовки пути

    /// <summary>
    /// Ticks per second at normal speed, matching the 0.040 s fixed step set in Start. The doubled
    /// constant below matches the 0.020 s step of fast mode.
    /// </summary>
    private const int TIMEOUT_GAME_FRAME = 25;//25 frame one sec

    private const int TIMEOUT_GAME_FRAME_2X = 50;//50 frame one sec


    /////////////////////////////////////////////////////////////////////////////////////////////////
    private const int MAX_ALTERNATIVE_PATH = 4;

    /// <summary>
    /// statusButtonWave holds one of these two values. setButtonNextWave and setButtonNextWaveNone
    /// touch the button only when the status actually changes.
    /// </summary>
    private const int STATUS_BUTTON_WAVE_IS_NONE = 0; // BUTTON_WAVE_IS_NONE
    private const int STATUS_BUTTON_WAVE_IS_NEXT_WAVE = 1; // BUTTON_WAVE_IS_NEXT_WAVE

    private const int MAX_PATH_LEVEL = 7;


    /////////////////////////////////////////////////////////////////////////////////////////////////
    private const int UPGRADE_STATUS_FREE = 0;
    /// <summary>
    /// Values of Tower.isUpgrade. Both a newly placed tower and one whose upgrade was bought are
    /// set to UPGRADE_STATUS_BEGIN. ShowTowerInfo treats any non-zero value as busy and disables
    /// sale and upgrade.
    /// </summary>
    private const int UPGRADE_STATUS_BEGIN = 1;
    private const int UPGRADE_STATUS_PROCESS = 2;


    /////////////////////////////////////////////////////////////////////////////////////////////////
    private const float COEFFICIENT_SALE = 0.7f;
    /// <summary>
    /// The sale label in ShowTowerInfo shows COEFFICIENT_SALE times the tower's Price, truncated to
    /// an int.
    /// </summary>
    private const float COEFFICIENT_PRICE_UPGRADE = 2.0f;

    /// <summary>
    /// COEFFICIENT_FIRE_RADIUS and COEFFICIENT_POWER feed the next-stage preview in ShowTowerInfo:
    /// range 100 shows "100 &gt; 110" and power 40 shows "40 &gt; 80".
    /// </summary>
    private const float COEFFICIENT_FIRE_RADIUS = 1.1F;
    private const float COEFFICIENT_FIRE_RADIUS_INSIDE = 1.1F;
    private const float COEFFICIENT_FIRE_RADIUS_WEAPON = 1.1F;

    private const float COEFFICIENT_POWER = 2.0F;
    private const float COEFFICIENT_TIME_ICE_FLAME = 2.0F;
    private const float COEFFICIENT_FROZEN_VELOSITY = 1.1F;

    private const float TIME_WAIT_UPGRADE = 2.0F; //время обновления башни 


    /////////////////////////////////////////////////////////////////////////////////////////////////
    private const int TYPE_SEARCH_TARGET_DISTANCE = 1; // поиск ближний
    private const int TYPE_SEARCH_TARGET_STRONG = 2;   //сильный юнит
    private const int TYPE_SEARCH_TARGET_WEAK = 3;     //слабый юнит

    /// <summary>
    /// Depth values by kind of object. In this class, drawPathUnits places its path markers at
    /// Z_LAYER_UNIT, and tower placement in Update uses a literal -4, equal to Z_LAYER_TOWER.
    /// </summary>
    private const float Z_LAYER_MAP = 0f;
    private const float Z_LAYER_BLOOD = 0f;
    private const float Z_LAYER_UNIT = -1f;
    private const float Z_LAYER_SPARKS = -2f;
    private const float Z_LAYER_TOWER_MOUNT = -2f;
    private const float Z_LAYER_TOWER_FLAMETHROWER = -3f;
    private const float Z_LAYER_TOWER = -4f;
    private const float Z_LAYER_MAP_TREES = -5f;
    private const float Z_LAYER_UNIT_AIR_SHADOW = -6f;
    private const float Z_LAYER_UNIT_AIR = -7f;
    private const float Z_LAYER_WEAPON = -7f;
    private const float Z_LAYER_EXPLOSION = -8f;


    /////////////////////////////////////////////////////////////////////////////////////////////////
    private const int TOWER_TYPE_BASE = 100;
    /// <summary>
    /// Tower type codes. TowerPrefab is indexed by code minus TOWER_TYPE_BASE minus 1, so
    /// TOWER_MACHINE_GUN 101 uses element 0 and TOWER_HOWITZER 106 uses element 5. The prefab array
    /// therefore needs six entries in this order.
    /// </summary>
    private const int TOWER_MACHINE_GUN = 101;
    private const int TOWER_ROCKET_LAUNCHER = 102;
    private const int TOWER_NITROGEN = 103;
    private const int TOWER_LIGHTNING = 104;
    private const int TOWER_FLAMETHROWER = 105;
    private const int TOWER_HOWITZER = 106;


    /////////////////////////////////////////////////////////////////////////////////////////////////
    private const int UNIT_TYPE_1 = 1;
    /// <summary>
    /// Enemy type codes. gameLoopCreateUnits registers types 11 to 15 as air units. A type of 0 or
    /// below in a path's wave list marks that path as finished for the wave.
    /// </summary>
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


    /////////////////////////////////////////////////////////////////////////////////////////////////
    public const int MAX_UNITS = 300;//максимальное количество юнитов на поле
    public const int MAX_UNITS_AIR = 30;//максимальное количество Air юнитов на поле

    public const int MAX_TOWERS = 100;//максимальное количество башен на поле

    public const int MAX_WEAPONS = 100;//максимальное количество зарядов на поле

    /// <summary>
    /// A null element is a free slot. setUnitEnemyArray fills the first free slot and
    /// clearUnitEnemyArray nulls the one holding the given unit, so a unit's index says nothing
    /// about when it spawned.
    /// </summary>
    public UnitEnemy[] arrayUnitEnemy;//масив юнитов прицельные
    public UnitEnemy[] arrayUnitEnemyAir;//масив юнитов прицельные

    public Weapon[] arrayWeapon;//масив зарядов

    public Tower[] arrayTower;//масив башен


    /////////////////////////////////////////////////////////////////////////////////////////////////
    private float frameInterval;//таймер игрового цикла обсчет юнитов
    /// <summary>
    /// Set to MAX_COUNTER_CURSOR_TARGET when the path cursors are drawn and counted down by
    /// FixedUpdate. While it is non-zero, gameLoopCreateUnits draws no new cursors.
    /// </summary>
    private int cursorTargetCounter;
    /// <summary>
    /// Size of the last spawned unit: the larger of its width and height, multiplied by pi/2 for
    /// unit types other than 1 and 2.
    /// </summary>
    private float sizeCellPrevUnit;

    private bool isScrollingBegin;
    public int countUnitsCreated;
    private int countTimer;
    private Vector2 locationTouchBegan;
    private Vector2 positionTouchBegan;
    private Vector2 positionTouch2Began;
    //масштабирование двумя пальцами
    private float ZoomFactor;
    private float ZoomStartDistance;
    private float initialScale;
    private float initialDistance;

    //размеры карты
    private int MapWidth;
    private int MapHeight;



    /////////////////////////////////////////////////////////////////////////////////////////////////
    public int countUnits;//количество юнитов 
    public int CountWaves; //всего волн
    public int CurrentWave;// текущая волна
    /// <summary>
    /// Wave timer in ticks. Values from 0 up to TIME_WAIT_NEXT_WAVE are the between-wave countdown.
    /// Exactly TIME_WAIT_NEXT_WAVE means the current wave is spawning. Anything above it makes
    /// gameLoopCreateUnits roll over to the next wave.
    /// </summary>
    public int gameCounter;
    public int MoneyCount;
    /// <summary>
    /// Starting health taken from LevelData. gameStartNextLevel divides HealthCurrent by it to
    /// scale the score.
    /// </summary>
    private int HealthFull;
    public int HealthCurrent;

    /// <summary>
    /// gameLoopCreateUnits sets this on entry and returns at once while it is already set. It stays
    /// true after gameStartNextLevel, which keeps the wave loop from running again.
    /// </summary>
    public bool gameLoopBusy;//переключает блокинг.
    /// <summary>
    /// Set by the wave button and consumed by gameLoopCreateUnits. On an empty field it jumps
    /// gameCounter straight to the spawning value. With enemies still alive it pushes gameCounter
    /// past that value so the wave advances.
    /// </summary>
    public bool isStartNextWave;
    public bool isEndLevel;
    public bool isPause;
    public bool isOptions;
    /// <summary>
    /// Either 1 or 2. The countdown divisor and Time.fixedDeltaTime are both chosen by comparing it
    /// with exactly 1.
    /// </summary>
    public float gameSpeedFloat;//ускорение таймера

    private int TypeUnitsCreate; //тип создаваемых юнитов
    private float oldZoom;
    private Vector2 cgPointCenterSave; //точка центра просмотра
    private bool isToucheBeginOne;
    private Vector2 prevStepPosition;

    private bool isMenuShowRadius;
    /// <summary>
    /// True until the player starts the first wave. While it is true, the between-wave countdown
    /// does not advance, auto-save is skipped and the path markers stay on the map.
    /// </summary>
    public bool isFirstWave;
    private bool isRetina;
    private int countLifeAirUnits;
    /// <summary>
    /// Last whole second shown in the countdown, so the label and the tick sound change only once
    /// per second.
    /// </summary>
    private int secTimeOut;
    /// <summary>
    /// Lets the wave button be enabled exactly once before the first wave. InitEngine resets it to
    /// true.
    /// </summary>
    private bool isVoiceStartWave;
    private int countExplosion;
    public int statusButtonWave;


    public int scores;
    int LeaderboardsId;







    /////////////////////////////////////////////////////////////////////////////////////////////////
    public GameObject unitEnemyPrefab;
    public Explosion explosion;
    private LevelData levelData;
    AutoResizePanel autoResizePanel;


    public GameObject RadarTowerPrefab;
    public GameObject RadarLineTowerPrefab;

    public GameObject mapGridObject;
    public GameObject drawCursorPathPrefab;

    private bool isDrawCursorCreated;


    /////////////////////////////////////////////////////////////////////////////////////////////////
    public GameObject[] TowerPrefab;

    /////////////////////////////////////////////////////////////////////////////////////////////////
    private GameObject createdTowerObject;
    private Tower createdTower;
    public Tower selectedTower;
    public int selectNumberTower;

    
    
    /////////////////////////////////////////////////////////////////////////////////////////////////
    public tk2dTextMesh labelNearest;
    public tk2dTextMesh labelStrong;
    public tk2dTextMesh labelWeak;
    public tk2dTextMesh labelSale;
    public tk2dTextMesh labelUpgrade;
    public tk2dTextMesh labelTowerName;
    public tk2dTextMesh labelTowerInfo;

    public tk2dTextMesh label_Health;
    public tk2dTextMesh label_Info;
    public tk2dTextMesh label_Money;
    public tk2dTextMesh label_Wave;
    public tk2dTextMesh labelSound;
    public tk2dTextMesh labelMusic;



    /////////////////////////////////////////////////////////////////////////////////////////////////
    public tk2dTextMesh label_Flamethrower;
    public tk2dTextMesh label_Howitzer;
    public tk2dTextMesh label_Lightning;
    public tk2dTextMesh label_MachineGun;
    public tk2dTextMesh label_Nitrogen;
    public tk2dTextMesh label_RocketLauncher;

    public tk2dSprite sprite_Flamethrower;
    public tk2dSprite sprite_Howitzer;
    public tk2dSprite sprite_Lightning;
    public tk2dSprite sprite_MachineGun;
    public tk2dSprite sprite_Nitrogen;
    public tk2dSprite sprite_RocketLauncher;


    /////////////////////////////////////////////////////////////////////////////////////////////////
    public tk2dButton button_Flamethrower;
    public tk2dButton button_Howitzer;
    public tk2dButton button_Lightning;
    public tk2dButton button_MachineGun;
    public tk2dButton button_Nitrogen;
    public tk2dButton button_RocketLauncher;

    /////////////////////////////////////////////////////////////////////////////////////////////////
    public tk2dSprite sprite_ButtonSpeed;
    public tk2dAnimatedSprite sprite_ButtonOptions;
    public tk2dAnimatedSprite sprite_ButtonWave;
    public tk2dButton buttonWave;
    public tk2dSprite sprite_ButtonPause;
    public tk2dSprite sprite_ProgressBar;

    public tk2dButton button_Upgrade;
    public tk2dButton button_Sale;

   


    /////////////////////////////////////////////////////////////////////////////////////////////////
    private byte[] bytesGrid;
    /// <summary>
    /// Set at the end of InitEngine. FixedUpdate and gameLoopCreateUnits do nothing until it is
    /// true. FixedUpdate clears it again once the victory music has finished.
    /// </summary>
    public bool isInitEngine;




    /////////////////////////////////////////////////////////////////////////////////////////////////
    public DataManager dataManager;
    public AudioClip SOUND_BUTTON_TOWER_SELECTED;
    public AudioClip SOUND_SHOW_SETTINGS;
    public AudioClip SOUND_TIMEOUT_END;
    public AudioClip SOUND_TIMEOUT;
    public AudioClip SOUND_INVALID_SELECTED;

    public AudioClip SOUND_BUILDING;
    public AudioClip SOUND_PLACEMENT;

    //голоса в игре
    public AudioClip VOICE_NEXT_WAVE;
    public AudioClip VOICE_NEAREST_TARGET;
    public AudioClip VOICE_STRONG_TARGET;
    public AudioClip VOICE_WEAK_TARGET;
    public AudioClip VOICE_UPDATE;
    public AudioClip VOICE_SALE;
    public AudioClip VOICE_UPDATE_COMPLETE;
    public AudioClip VOICE_CONSTRUCTION_COMPLETE;
    public AudioClip SOUND_UPGRADE_WAVE;
    public AudioClip SOUND_RICOCHET1;
    public AudioClip SOUND_RICOCHET2;
    public AudioClip SOUND_RICOCHET3;
    public AudioClip SOUND_BLOOD_01;
    public AudioClip SOUND_BLOOD_02;
    public AudioClip SOUND_BLOOD_03;
    public AudioClip SOUND_BLOOD_04;
    public AudioClip SOUND_BLOOD_05;
    public AudioClip SOUND_BLOOD_06;
    public AudioClip SOUND_BLOOD_07;

    //музыка в игре
    public AudioClip MUSIC_FOREST;
    public AudioClip MUSIC_DESERT;
    public AudioClip MUSIC_WINTER;
    public AudioClip MUSIC_FINAL;
    /// <summary>
    /// Filled in Start from the main camera's AudioSource components by position: index 0 for
    /// effects, 1 for voice, 2 for music and 3 for towerFx.
    /// </summary>
    AudioSource soundFx;
    AudioSource voiceFx;
    AudioSource musicFx;
    public AudioSource towerFx;





    /////////////////////////////////////////////////////////////////////////////////////////////////
    public GameObject DataManagerPrefab;




    /////////////////////////////////////////////////////////////////////////////////////////////////
    float accum = 0; // FPS accumulated over the interval  
    float frames = 0; // Frames drawn over the interval 
    float timeleft; // Left time for current interval
    /// <summary>
    /// Average frames per second over the last updateInterval window, refreshed in Update.
    /// </summary>
    public float FPS = 0;

    /////////////////////////////////////////////////////////////////////////////////////////////////
    public GameObject PanelDownPrefab;
    public GameObject PanelRightPrefab;
    public GameObject PanelSettingPrefab;
    public GameObject PanelUpPrefab;

    /// <summary>
    /// Set while Update handles the dragged tower and cleared again before that block ends.
    /// </summary>
    private bool isCheckTowerBusy;

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void Start()
    {
       

        
        // Sets the target frame rate and keeps the screen awake. The slot arrays are allocated
        // here, so nothing can register units, weapons or towers before Start has run.
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        arrayUnitEnemy = new UnitEnemy[MAX_UNITS];//масив юнитов прицельные
        arrayUnitEnemyAir = new UnitEnemy[MAX_UNITS_AIR];//масив юнитов прицельные
        arrayWeapon = new Weapon[MAX_WEAPONS];//масив зарядов
        arrayTower = new Tower[MAX_TOWERS];//масив башен

        timeleft = updateInterval;
        // The main camera must carry an AutoResizePanel component. The panel show and hide helpers
        // and the ad buttons all call it.
        autoResizePanel = Camera.main.GetComponent<AutoResizePanel>();

        // The four HUD panels are created as children of the scene object named Panels, at fixed
        // offsets from its position. When no object of that name exists, no panels are created.
        var obj = GameObject.Find("Panels");
        if (obj != null)
        {
            var panelDown = (GameObject)Instantiate(PanelDownPrefab, new Vector3(obj.transform.position.x, obj.transform.position.y - 9.135037f, obj.transform.position.z + 1.0f), Quaternion.identity);
            panelDown.transform.parent = obj.transform;

            var panelUp = (GameObject)Instantiate(PanelUpPrefab, new Vector3(obj.transform.position.x, obj.transform.position.y + 8.918777f, obj.transform.position.z + 1.0f), Quaternion.identity);
            panelUp.transform.parent = obj.transform;

            var panelSettings = (GameObject)Instantiate(PanelSettingPrefab, new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z + 1.5f), Quaternion.identity);
            panelSettings.transform.parent = obj.transform;

            // The right panel's x offset is half the camera's visible width minus 3.2. For
            // orthographicSize 5 and aspect 1.5 the width is 15, half of it is 7.5 and the offset
            // is 4.3.
            var distanceToEdge = 2 * Camera.main.orthographicSize;
            var width = (distanceToEdge * Camera.main.aspect);
            var cameraX = width / 2;
            var sizeXR = cameraX - 3.2f;

            var panelRight = (GameObject)Instantiate(PanelRightPrefab, new Vector3(obj.transform.position.x + sizeXR, obj.transform.position.y + 4.661053f, obj.transform.position.z + 1.5f), Quaternion.identity);
            panelRight.transform.parent = obj.transform;
        }


        // Reuses a DataManager object found by its tag and instantiates one from the prefab only
        // when none is found.
        GameObject dataManagerObj;
        dataManagerObj = GameObject.FindGameObjectWithTag("DataManager");
        if (dataManagerObj == null)
        {
            dataManagerObj = (GameObject)Instantiate(DataManagerPrefab, new Vector3(0, 0, 0), Quaternion.identity);

        }

        if (dataManagerObj != null)
        {
            dataManager = dataManagerObj.GetComponent<DataManager>();

        }
        else
        {
            Debug.Log("ERROR: Dont create DataManager Object!");
            Debug.Break();
        }

        dataManager.CheckSound();

      


        // LevelData must load the level before bytesGrid is copied below and before InitEngine
        // reads StartCash, Health, countWaves and the wave tables.
        explosion = GetComponent<Explosion>();

        levelData = GetComponent<LevelData>();
        levelData.InitUnitEnemyData();
        levelData.LoadLevel();
       
        bytesGrid = levelData.bytesGrid;


        // The main camera needs at least four AudioSource components. Their order decides which
        // one plays effects, voice lines, music and tower sounds.
        AudioSource[] audios = GameObject.FindGameObjectWithTag("MainCamera").GetComponents<AudioSource>();
        soundFx = audios[0];
        voiceFx = audios[1];
        musicFx = audios[2];
      

        towerFx = audios[3];

      
        // The map grid overlay starts hidden. Update shows it only while a tower is being dragged.
        mapGridObject = GameObject.FindGameObjectWithTag("MapGrid");
        if (mapGridObject != null)
        {
            mapGridObject.active = false;
        }

        // Each Find call below needs an object with exactly that name in the scene.
        // GameObject.Find returns null otherwise, and the GetComponent call on it would throw.
        sprite_ProgressBar = GameObject.Find("progressUpgrade").GetComponent<tk2dSprite>();
        sprite_ButtonSpeed = GameObject.Find("Button_Speed").GetComponent<tk2dSprite>();
        sprite_ButtonOptions = GameObject.Find("Button_Options").GetComponent<tk2dAnimatedSprite>();
        sprite_ButtonPause = GameObject.Find("Button_Pause").GetComponent<tk2dSprite>();
        sprite_ButtonWave = GameObject.Find("Button_Wave").GetComponent<tk2dAnimatedSprite>();
        buttonWave = GameObject.Find("Button_Wave").GetComponent<tk2dButton>();

        button_Upgrade = GameObject.Find("Button_Upgrade").GetComponent<tk2dButton>();
        button_Sale = GameObject.Find("Button_Sale").GetComponent<tk2dButton>();

        labelSound = GameObject.Find("labelSound").GetComponent<tk2dTextMesh>();
        labelMusic = GameObject.Find("labelMusic").GetComponent<tk2dTextMesh>();

        labelUpgrade = GameObject.Find("labelUpgrade").GetComponent<tk2dTextMesh>();
        labelSale = GameObject.Find("labelSale").GetComponent<tk2dTextMesh>();
        labelTowerName = GameObject.Find("labelTowerName").GetComponent<tk2dTextMesh>();
        labelTowerInfo = GameObject.Find("labelTowerInfo").GetComponent<tk2dTextMesh>();
        labelNearest = GameObject.Find("labelNearest").GetComponent<tk2dTextMesh>();
        labelStrong = GameObject.Find("labelStrong").GetComponent<tk2dTextMesh>();
        labelWeak = GameObject.Find("labelWeak").GetComponent<tk2dTextMesh>();

        sprite_Flamethrower = GameObject.Find("Button_Flamethrower").GetComponent<tk2dSprite>();
        sprite_Howitzer = GameObject.Find("Button_Howitzer").GetComponent<tk2dSprite>();
        sprite_Lightning = GameObject.Find("Button_Lightning").GetComponent<tk2dSprite>();
        sprite_MachineGun = GameObject.Find("Button_MachineGun").GetComponent<tk2dSprite>();
        sprite_Nitrogen = GameObject.Find("Button_Nitrogen").GetComponent<tk2dSprite>();
        sprite_RocketLauncher = GameObject.Find("Button_RocketLauncher").GetComponent<tk2dSprite>();

        button_Flamethrower = GameObject.Find("Button_Flamethrower").GetComponent<tk2dButton>();
        button_Howitzer = GameObject.Find("Button_Howitzer").GetComponent<tk2dButton>();
        button_Lightning = GameObject.Find("Button_Lightning").GetComponent<tk2dButton>();
        button_MachineGun = GameObject.Find("Button_MachineGun").GetComponent<tk2dButton>();
        button_Nitrogen = GameObject.Find("Button_Nitrogen").GetComponent<tk2dButton>();
        button_RocketLauncher = GameObject.Find("Button_RocketLauncher").GetComponent<tk2dButton>();

        label_Flamethrower = GameObject.Find("label_Flamethrower").GetComponent<tk2dTextMesh>();
        label_Howitzer = GameObject.Find("label_Howitzer").GetComponent<tk2dTextMesh>();
        label_Lightning = GameObject.Find("label_Lightning").GetComponent<tk2dTextMesh>();
        label_MachineGun = GameObject.Find("label_MachineGun").GetComponent<tk2dTextMesh>();
        label_Nitrogen = GameObject.Find("label_Nitrogen").GetComponent<tk2dTextMesh>();
        label_RocketLauncher = GameObject.Find("label_RocketLauncher").GetComponent<tk2dTextMesh>();
       
        label_Health = GameObject.Find("Label_Health").GetComponent<tk2dTextMesh>();
        label_Info = GameObject.Find("Label_Info").GetComponent<tk2dTextMesh>();
        label_Money = GameObject.Find("Label_Money").GetComponent<tk2dTextMesh>();
        label_Wave = GameObject.Find("Label_Wave").GetComponent<tk2dTextMesh>();


        // A fixed step of 0.040 s gives 25 FixedUpdate ticks per second, the rate the countdown in
        // gameLoopCreateUnits assumes through TIMEOUT_GAME_FRAME.
        gameSpeedFloat = 1.0f;
        Time.fixedDeltaTime = 0.040f;

        sprite_ButtonSpeed.spriteId = sprite_ButtonSpeed.GetSpriteIdByName("btn_speed");
        

        // InitEngine runs before a saved game is loaded, so LoadGameState overwrites these fresh
        // defaults rather than the reverse.
        InitEngine();

        sprite_ButtonOptions.Stop();
        sprite_ButtonOptions.spriteId = sprite_ButtonOptions.GetSpriteIdByName("btn_options");
       


        // The settings labels are set from the stored sound and music flags so the panel shows the
        // current state.
        var labelSoundObj = GameObject.Find("labelSound").GetComponent<tk2dTextMesh>();
        if (dataManager.isSound) { labelSoundObj.text = "Sound ON"; }
        else { labelSoundObj.text = "Sound OFF"; }
        labelSoundObj.Commit();

        var labelMusicObj = GameObject.Find("labelMusic").GetComponent<tk2dTextMesh>();
        if (dataManager.isMusic) { labelMusicObj.text = "Music ON"; }
        else { labelMusicObj.text = "Music OFF"; }
        labelMusicObj.Commit();

        //загрузка сохраненной игры...
        if (dataManager.isLoadGame)
        {
            // If the save is missing or rejected, LoadGameState restarts the level itself and
            // returns false. The refresh below runs in either case.
            if (LoadGameState())
            { 
            }
          
            // Adding zero only refreshes the money label, the tower buttons and an open tower
            // panel, now that the loaded MoneyCount has replaced the starting cash.
            AddMoneyCount(0);
            initTowerLabelPanel();

            // Reports the restored state to Unity Analytics as a LoadGameState event. A fresh
            // start sends a StartLevel event carrying only the level number.
            var _gameEvents = new Dictionary<string, object>();
            _gameEvents.Add("currentlevel", dataManager.currentlevel);
            _gameEvents.Add("CurrentWave", CurrentWave);
            _gameEvents.Add("gameGlobalTime", gameGlobalTime);
            _gameEvents.Add("MoneyCount", MoneyCount);
            _gameEvents.Add("HealthCurrent", HealthCurrent);
            UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent("LoadGameState", _gameEvents);
        }
        else
        {
            var _gameEvents = new Dictionary<string, object>();
            _gameEvents.Add("currentlevel", dataManager.currentlevel);
            UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent("StartLevel", _gameEvents);
        }

      
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void InitEngine()
    {
        // Called from Start and from ButtonClick_RestartLevel, so every field a level changes is
        // reset here. levelData must already be loaded.
        if (mapGridObject == null)
        {
            mapGridObject = GameObject.FindGameObjectWithTag("MapGrid");
        }
        if (mapGridObject != null)
        {
            mapGridObject.active = false;
        }

        bytesGrid = levelData.bytesGrid;

        // Both side panels start hidden and no tower is selected, so ShowTowerInfo has nothing to
        // show until a tower is tapped.
        rightPanelHide();
        settingPanelHide();
        selectedTower = null;
        selectNumberTower = 0;


        isDrawCursorCreated = false;


        // Money, health and the number of waves come from the loaded level. A saved game replaces
        // them afterwards.
        MoneyCount = levelData.StartCash;
        HealthFull = levelData.Health;
        HealthCurrent = HealthFull;
        CountWaves = levelData.countWaves;
        isEndLevel = false;
        gameCounter = 0;
        statusButtonWave = 0;
        scores = 0;
        gameGlobalTime = 0;
        statusButtonWave = 0;

        secTimeOut = 0;
        countRemoveBoss = 0;

        countLifeAirUnits = 0;

        // With isFirstWave true, the countdown waits until the player starts the first wave with
        // the wave button.
        isFirstWave = true;
        isStartNextWave = false;

        cursorTargetCounter = 0;
        sizeCellPrevUnit = 0;
        isVoiceStartWave = true;

        // CurrentWave is 1-based. The wave tables are read at row CurrentWave - 1.
        CurrentWave = 1;
        isPause = false;
        isOptions = false;

        gameLoopBusy = false;

        

        // The health and money labels are rewritten and committed so the HUD matches the reset
        // values.
        label_Health.text = "Health " + HealthCurrent.ToString();
        label_Money.text = MoneyCount.ToString() + "$";
        label_Money.Commit();
        label_Health.Commit();

        initTowerLabelPanel();
        showWaveLabel();


        // Path markers are drawn only for a fresh start. A loaded game skips them.
        if (!dataManager.isLoadGame)
        {
            drawPathUnits();
        }


        isCheckTowerBusy = false;

         // Levels 1 to 10 each pick a track. Any other level number keeps whatever clip musicFx
         // already holds.
         switch (dataManager.currentlevel)
         {
             case 1:
                 musicFx.clip = MUSIC_FOREST;
                 break;
             case 2:
                 musicFx.clip = MUSIC_WINTER;
                 break;
             case 3:
                 musicFx.clip = MUSIC_DESERT;
                 break;
             case 4:
                 musicFx.clip = MUSIC_DESERT;
                 break;
             case 5:
                 musicFx.clip = MUSIC_FOREST;
                 break;
             case 6:
                 musicFx.clip = MUSIC_WINTER;
                 break;
             case 7:
                 musicFx.clip = MUSIC_FOREST;
                 break;
             case 8:
                 musicFx.clip = MUSIC_WINTER;
                 break;
             case 9:
                 musicFx.clip = MUSIC_DESERT;
                 break;
             case 10:
                 musicFx.clip = MUSIC_FOREST;
                 break;
         }


        musicFx.loop = true;
        if (dataManager.isMusic)
        {
            musicFx.Play();
        }

       // Set last, so FixedUpdate does not run the level until every field above is ready.
       isInitEngine = true;
    }







    /////////////////////////////////////////////////////////////////////////////////////////////////
    void Update()
    {
       

        // Escape toggles the options panel, the same as the options button.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            ButtonClick_OPTIONS();
        }



        // Each frame adds timeScale / deltaTime, the instantaneous frame rate. When the 0.5-second
        // window ends, FPS becomes the mean: 30 frames of 1/60 s add 30 samples of 60 and give FPS
        // 60.
        timeleft -= Time.deltaTime;
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - start new interval
        if (timeleft <= 0.0)
        {
            FPS = accum / frames;
                timeleft = updateInterval;
                accum = 0.0f;
                frames = 0;
        }



        // Placement runs only after a tower button has set selectNumberTower, which checkTowerPaid
        // allows only when MoneyCount covers that tower's price.
        if (selectNumberTower != 0 && !isCheckTowerBusy)
        {
            isCheckTowerBusy = true;

            // While the button is held, the first frame creates the preview tower. Later frames
            // move it and re-test the spot, and that test also colors its radius.
            if (Input.GetMouseButton(0))
            {
                Vector3 mousePos = Input.mousePosition;
                Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, -4));
                if (createdTowerObject == null)
                {
                    // The prefab index is the type code minus 101, so TOWER_ROCKET_LAUNCHER 102
                    // uses TowerPrefab[1]. The tower gets the level's mount prefab and is
                    // initialised before it becomes the selected tower.
                    createdTowerObject = (GameObject)Instantiate(TowerPrefab[selectNumberTower - TOWER_TYPE_BASE - 1], new Vector3(worldPos.x, worldPos.y, -4), Quaternion.identity);
                    createdTowerObject.transform.parent = transform;
                    createdTower = createdTowerObject.GetComponent<Tower>();
                    createdTower.UnitType = selectNumberTower;
                    createdTower.mountNumberPrefab = levelData.mountNumberPrefab;
                    createdTower.Init();
                    selectedTower = createdTower;
                    mapGridObject.active = true;

                }
                else
                {

                    // centerFloat is kept in pixel units by multiplying the world position by
                    // scalePoints, which is the space checkSetTowerOnMap and the bit mask use.
                    createdTower.transform.position = new Vector3(worldPos.x, worldPos.y, -4);
                    createdTower.centerFloat = new Vector2(createdTower.transform.position.x * scalePoints, createdTower.transform.position.y * scalePoints);
                    checkSetTowerOnMap(createdTower);
                  


                }
            }
            else
            {

                // checkSetTowerOnMap returns false when the spot is free, so false means build.
                // The tower's Price is deducted, isUpgrade starts at UPGRADE_STATUS_BEGIN, and the
                // tower takes the first free slot in arrayTower.
                if (createdTowerObject != null && createdTower != null && selectNumberTower != 0)
                {
                    if (!checkSetTowerOnMap(createdTower))
                    {
                        playSound(SOUND_PLACEMENT);
                        AddMoneyCount(-createdTower.Price);
                        createdTower.isUpgrade = UPGRADE_STATUS_BEGIN;
                        createdTower.isEnable = true;
                        setTowerArray(createdTower);
                    }
                    else
                    {
                        playSound(SOUND_INVALID_SELECTED);
                        Destroy(createdTowerObject);
                    }
                }
                // The selection is cleared on every release, whether or not a tower was built, and
                // the grid overlay is hidden again.
                createdTowerObject = null;
                createdTower = null;
                selectNumberTower = 0;
                mapGridObject.active = false;
            }
            isCheckTowerBusy = false;
        }

 
		 
    }


    /////////////////////////////////////////////////////////////////////////////////////////////////
    void showWaveLabel()
    {
        // Writes "Wave n/total" only while CurrentWave is within the level. Once CurrentWave
        // passes CountWaves, the last label stays as it was.
        if (CurrentWave <= CountWaves)
        {
            label_Wave.text = "Wave " + CurrentWave.ToString() + "/" + CountWaves.ToString();
            label_Wave.Commit();

        }
    }

    void showAirRaid()
    {
        // Finds the first wave from CurrentWave onward whose path-0 flag in THE_WAVES_PATH is 1,
        // measured as a distance in waves. With CurrentWave 5 and the flag first set on wave 7,
        // waveNumber is 2 and the label reads "AIR raid in 2 waves".
        int waveNumber = -1;
        for (int Wave = CurrentWave; Wave <= CountWaves; Wave++)
        {
            if (levelData.THE_WAVES_PATH[Wave - 1, 0] == 1)
            {
                waveNumber = Wave - CurrentWave;
                break;
            }
        }


        if (waveNumber != -1)
        {
            // The warning appears only 1 to 3 waves ahead, and only when label_Info holds fewer
            // than two characters, so a countdown already shown is not overwritten. At a distance
            // of 0, or more than 3, such a near-empty label is cleared instead.
            if (waveNumber != 0 && waveNumber <= 3)
            {
                string labelText;
                if (waveNumber != 1)
                {
                    labelText = "AIR raid in " + waveNumber.ToString() + " waves";
                }
                else
                {
                    labelText = "AIR raid in 1 wave";
                }
                if (label_Info.text.Length < 2)
                {
                    label_Info.color = new Color(235.0f / 255.0f, 220.0f / 255.0f, 143.0f / 255.0f);
                    label_Info.text = labelText;
                    label_Info.Commit();
                }

            }
            else
            {
                if (label_Info.text.Length < 2)
                {
                    label_Info.text = string.Empty;
                    label_Info.Commit();
                }
            }



        }
    }



    /////////////////////////////////////////////////////////////////////////////////////////////////
    void setUnitEnemyArray(UnitEnemy unitEnemyItem, bool isAir)
    {
        // Puts the unit in the first free slot of the air or the ground array. When every slot is
        // taken, the unit is not stored and nothing reports it.
        if (isAir)
        {
            for (int i = 0; i < arrayUnitEnemyAir.Length; i++)
            {
                if (arrayUnitEnemyAir[i] == null)
                {
                    arrayUnitEnemyAir[i] = unitEnemyItem;
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < arrayUnitEnemy.Length; i++)
            {
                if (arrayUnitEnemy[i] == null)
                {
                    arrayUnitEnemy[i] = unitEnemyItem;
                    break;
                }
            }
        }




    }


    public void clearUnitEnemyArray(UnitEnemy unitEnemyItem)
    {
        // Picks the array by the unit's own isAir flag and nulls the first slot holding that exact
        // reference. A unit that is not found leaves both arrays unchanged.
        if (!unitEnemyItem.isAir)
        {
            for (int i = 0; i < arrayUnitEnemy.Length; i++)
            {
                if (arrayUnitEnemy[i] == unitEnemyItem)
                {
                    arrayUnitEnemy[i] = null;
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < arrayUnitEnemyAir.Length; i++)
            {
                if (arrayUnitEnemyAir[i] == unitEnemyItem)
                {
                    arrayUnitEnemyAir[i] = null;
                    break;
                }
            }
        }




    }

    public void setWeaponArray(Weapon weaponItem)
    {
        // Same first-free-slot rule as for units. When all MAX_WEAPONS slots are full, the weapon
        // is not stored.
        for (int i = 0; i < arrayWeapon.Length; i++)
        {
            if (arrayWeapon[i] == null)
            {
                arrayWeapon[i] = weaponItem;
                break;
            }
        }
    }


    int getLengthArrayUnitEnemy()
    {
        // Counts occupied slots in both the ground and the air array. gameLoopCreateUnits treats a
        // result of zero as the field being clear of enemies.
        int length = 0;
        for (int i = 0; i < arrayUnitEnemy.Length; i++)
        {
            if (arrayUnitEnemy[i] != null)
            {
                length++;
            }
        }

        for (int i = 0; i < arrayUnitEnemyAir.Length; i++)
        {
            if (arrayUnitEnemyAir[i] != null)
            {
                length++;
            }
        }
        return length;
    }
    /////////////////////////////////////////////////////////////////////////////////////////////////
    private void setTowerArray(Tower towerItem)
    {
        // First free slot again. checkSetTowerOnMap tests overlap only against towers stored here.
        for (int i = 0; i < arrayTower.Length; i++)
        {
            if (arrayTower[i] == null)
            {
                arrayTower[i] = towerItem;
                break;
            }
        }
    }
    /////////////////////////////////////////////////////////////////////////////////////////////////
    void gameLoopCreateUnits()
    {
        // Runs once per FixedUpdate tick and drives the wave cycle through gameCounter. It returns
        // at once before InitEngine, after the level has ended, while paused, while the options
        // panel is open, or while gameLoopBusy is still set.
        if (!isInitEngine) { return; }
        if (isEndLevel) { return; }
        if (isPause) { return; }
        if (isOptions) { return; }
        if (gameLoopBusy) { return; }

        // Set for this pass. Any path that is still waiting between spawns clears it, which ends
        // the pass right after the air-raid hint below.
        gameLoopBusy = true;

        Vector2 pathBegin;
        int[] unitType = null;
        int[] unitInterval = null;
        int[] unitCount = null;

        // Net count over the paths flagged for this wave: +1 for each path still spawning and -1
        // for each path whose current entry has a type of 0 or below.
        int iSpawnAll = 0;

        // Spawning phase. For each path flagged in the current wave, that path's wave data
        // supplies the type, interval and count at its currentIndex, and a per-path
        // gameTimeCounter paces the spawns.
        if (gameCounter == TIME_WAIT_NEXT_WAVE)
        {
            for (int Path = 0; Path < levelData.CountPathLevel; Path++)
            {
                if (levelData.THE_WAVES_PATH[CurrentWave - 1, Path] != 0)
                {
                    unitType = levelData.arrayWaves[Path].UnitType;
                    unitInterval = levelData.arrayWaves[Path].UnitInterval;
                    unitCount = levelData.arrayWaves[Path].UnitCount;
                    int CurrentSubWave = levelData.arrayWaves[Path].currentIndex;

                    TypeUnitsCreate = unitType[CurrentSubWave];
                    if (TypeUnitsCreate > 0)
                    {
                        iSpawnAll++;

                        // When the path's timer reaches the interval, the timer drops back by the
                        // interval and currentIndex moves on. The unit is then created on a random
                        // one of the four route variants (0 to 3) and registered as air for types
                        // 11 to 15.
                        if (levelData.arrayWaves[Path].gameTimeCounter == unitInterval[CurrentSubWave])
                        {
                            levelData.arrayWaves[Path].gameTimeCounter -= unitInterval[CurrentSubWave];
                            levelData.arrayWaves[Path].currentIndex++;

                            UnitEnemy unitEnemyItem = null;

                            bool isAir = false;
                            switch (TypeUnitsCreate)
                            {
                                case UNIT_TYPE_AIR_1:
                                    isAir = true;
                                    break;
                                case UNIT_TYPE_AIR_2:
                                    isAir = true;
                                    break;
                                case UNIT_TYPE_AIR_3:
                                    isAir = true;
                                    break;
                                case UNIT_TYPE_AIR_4:
                                    isAir = true;
                                    break;
                                case UNIT_TYPE_AIR_5:
                                    isAir = true;
                                    break;
                            }

                            unitEnemyItem = createUnitEnemy(TypeUnitsCreate, Path, UnityEngine.Random.Range(0, 4));

                                       
                            if (unitEnemyItem != null)
                            {
                                // Records max(width, height) of the new unit, multiplied by about
                                // 1.571 for every type except 1 and 2. A 20 by 30 unit of type 3
                                // gives about 47.1.
                                sizeCellPrevUnit = unitEnemyItem.width;

                                if (unitEnemyItem.height > sizeCellPrevUnit)
                                {
                                    sizeCellPrevUnit = unitEnemyItem.height;
                                }
                                if (TypeUnitsCreate != UNIT_TYPE_1 && TypeUnitsCreate != UNIT_TYPE_2)
                                {
                                    sizeCellPrevUnit *= M_PI_2;
                                }
                                setUnitEnemyArray(unitEnemyItem, isAir);
                                if (isAir)
                                {
                                    countLifeAirUnits++;
                                }
                            }

                            //добавление юнита в очередь
                            if (unitCount[CurrentSubWave] != 0)
                            {
                                // An entry with count n spawns n units: each spawn decrements the
                                // count and, while some remain, steps currentIndex back to the
                                // same entry. With count 3 the entry spawns three times, and only
                                // the third spawn leaves currentIndex on the next entry. A count
                                // of 0 gives one spawn.
                                unitCount[CurrentSubWave]--;
                                if (unitCount[CurrentSubWave] != 0)
                                {
                                    levelData.arrayWaves[Path].currentIndex--;
                                }
                            }
                        }
                        else
                        {
                            //найдем находиться ли на старте путей юнит 


                            bool isBlocking = false;
                            // Between spawns, the path's timer advances only while no live ground
                            // unit lies within half its own diagonal of the start of a randomly
                            // chosen route variant. A 30 by 40 unit blocks the start within 25
                            // pixel units, so a crowded start holds back the next spawn.
                            UnitEnemy unitEnemyItem = null;
                            for (int i = 0; i < arrayUnitEnemy.Length; i++)
                            {
                                if (arrayUnitEnemy[i] == null) { continue; }
                                unitEnemyItem = arrayUnitEnemy[i];
                                if (unitEnemyItem.isRemove) { continue; }

                                int selectedPathRandom = UnityEngine.Random.Range(0, 4);
                                pathBegin = levelData.PathMap[Path, selectedPathRandom].PointsPath[0];

                                float Radius = unitEnemyItem.width * unitEnemyItem.width + unitEnemyItem.height * unitEnemyItem.height;
                                Radius = Mathf.Sqrt(Radius) / 2.0f;


                                if (checkR(unitEnemyItem.centerFloat, pathBegin, Radius))
                                {
                                    isBlocking = true;
                                    break;
                                }
                            }

                            if (!isBlocking)
                            {
                                levelData.arrayWaves[Path].gameTimeCounter++;
                            }

                            // Clearing the flag ends the pass at the gameLoopBusy check below. The
                            // wave-end bookkeeping therefore waits until no flagged path is
                            // between spawns.
                            gameLoopBusy = false;
                            continue;
                        }
                    }
                    else
                    {
                        // A path whose current entry has a type of 0 or below has finished its
                        // list for this wave.
                        iSpawnAll--;
                    }
                }
            }




        }
        else if (cursorTargetCounter == 0 && CurrentWave < CountWaves)
        {
            // Outside the spawning phase, once per wave and only after the previous cursors have
            // expired, a DrawCursorPath is created for each path flagged in the current wave and
            // the 300-tick lifetime starts.
            if (!isDrawCursorCreated)
            {
                for (int Path = 0; Path < levelData.CountPathLevel; Path++)
                {
                    if (levelData.THE_WAVES_PATH[CurrentWave - 1, Path] != 0)
                    {
                        drawCursor(Path);
                    }
                }
                cursorTargetCounter = MAX_COUNTER_CURSOR_TARGET;
                isDrawCursorCreated = true;
            }


        }


        // Counts enemies in both arrays. The air-raid hint is refreshed whenever the field is
        // empty or a wave start has been requested.
        int unitsEnemyLength = getLengthArrayUnitEnemy();
        if (unitsEnemyLength == 0 || isStartNextWave)
        {
            showAirRaid();
        }

        if (!gameLoopBusy) { return; }

        // Field empty: the countdown advances by one tick, except before the first wave.
        if (unitsEnemyLength == 0)
        {
            if (!isFirstWave)
            {
                gameCounter++;
            }
            // A requested start skips the rest of the countdown by setting gameCounter to the
            // spawning value. On the first wave, the path markers are also given a 4-second
            // duration.
            if (isStartNextWave)
            {
                isStartNextWave = false;
                gameCounter = TIME_WAIT_NEXT_WAVE;
                label_Info.text = string.Empty;
                label_Info.Commit();
                setButtonNextWaveNone();
                showWaveLabel();
                showAirRaid();

                if (isFirstWave)
                {
                    clearPathUnits();
                }
                isFirstWave = false;


            }
            else if (levelData.countWaves >= CurrentWave)
            {

                // While waves remain, the label shows the whole seconds left and the button offers
                // an early start. In the last second the button is withdrawn and the end sound
                // plays.
                if (!isFirstWave)
                {
                    int sec;
                    // Seconds left are the remaining steps divided by 25 at normal speed or 50 at
                    // double speed. For example, gameCounter 90 gives (330-90)/25 = 9 at normal
                    // speed and 240/50 = 4 at double speed.
                    if (gameSpeedFloat == 1.0f)
                    {
                        sec = (TIME_WAIT_NEXT_WAVE - gameCounter) / TIMEOUT_GAME_FRAME;
                    }
                    else
                    {
                        sec = (TIME_WAIT_NEXT_WAVE - gameCounter) / TIMEOUT_GAME_FRAME_2X;
                    }

    

                    if (sec > 0)
                    {
                        // The label and the sound change only when the whole-second value differs
                        // from secTimeOut, so each second is announced once.
                        if (secTimeOut != sec)
                        {
                            secTimeOut = sec;
                            string labelText;
                            if (sec != 1)
                            {
                                labelText = "Next wave in " + sec.ToString() + " seconds";
                            }
                            else
                            {
                                labelText = "Next wave in 1 second";
                            }
                            label_Info.color = new Color(167.0f / 255.0f, 160.0f / 255.0f, 127.0f / 255.0f);
                            label_Info.text = labelText;
                            label_Info.Commit();

                            if (secTimeOut == 1)
                            {
                                playSound(SOUND_TIMEOUT_END);
                                setButtonNextWaveNone();
                            }
                            else
                            {
                                playSound(SOUND_TIMEOUT, 0.5f);
                                setButtonNextWave();
                            }
                        }
                    }
                    else
                    {


                        // At zero seconds the label is cleared. Once gameCounter reaches
                        // TIME_WAIT_NEXT_WAVE, the next pass spawns.
                        label_Info.text = string.Empty;
                        label_Info.Commit();

                        showWaveLabel();
                        setButtonNextWaveNone();

                    }

                }
                else
                {
                    // Before the first wave there is no countdown. The label stays empty and the
                    // wave button is enabled once, guarded by isVoiceStartWave.
                    label_Info.color = new Color(167.0f / 255.0f, 160.0f / 255.0f, 127.0f / 255.0f);
                    label_Info.text = string.Empty;
                    label_Info.Commit();
                    if (isVoiceStartWave)
                    {
                        isVoiceStartWave = false;
                        setButtonNextWave();
                    }
                }
            }
        }
        else if (isStartNextWave)
        {
            // With enemies still on the field, a start request puts gameCounter one past the
            // spawning value. The rollover below then advances the wave at once and, seeing the
            // request, starts spawning it.
            gameCounter = TIME_WAIT_NEXT_WAVE + 1;

        }


        // On balance the paths of this wave have finished their lists. The wave button is offered
        // if another wave exists; otherwise it is hidden and the label cleared.
        if (iSpawnAll < 0 && !isFirstWave)
        {
            if (levelData.countWaves >= CurrentWave + 1)
            {
                setButtonNextWave();
            }
            else
            {
                setButtonNextWaveNone();
                label_Info.text = string.Empty;
                label_Info.Commit();
            }



        }

        // Rollover to the next wave. Each path flagged in the finished wave steps past the entry
        // that ended it, CurrentWave advances, and cursors may be drawn again.
        if (gameCounter > TIME_WAIT_NEXT_WAVE)
        {
            gameCounter = 0;
            for (int Path = 0; Path < levelData.CountPathLevel; Path++)
            {
                if (levelData.THE_WAVES_PATH[CurrentWave - 1, Path] != 0)
                {
                    levelData.arrayWaves[Path].currentIndex++;
                }
            }

            CurrentWave++;
            isDrawCursorCreated = false;

            // The next-wave voice plays only after the first wave and before the last.
            if (!isFirstWave && CurrentWave < CountWaves)
            {
                playVoice(VOICE_NEXT_WAVE);
            }

            if (isStartNextWave)
            {
                gameCounter = TIME_WAIT_NEXT_WAVE;
                isStartNextWave = false;
                label_Info.text = string.Empty;
                label_Info.Commit();
                setButtonNextWaveNone();
                showWaveLabel();
                showAirRaid();


            }


            // After the last wave, with no enemies left, the level is won. The final track plays
            // once, gameStartNextLevel scores the level and sets isEndLevel, and gameLoopBusy
            // stays true so this method returns early from then on.
            if (CurrentWave > levelData.countWaves && unitsEnemyLength == 0)
            {
                musicFx.clip = MUSIC_FINAL;
                musicFx.loop = false;
                if (dataManager.isMusic)
                {
                    musicFx.Play();
                }
                
                gameStartNextLevel();
                gameLoopBusy = true;
                return;
            }
        }

        gameLoopBusy = false;
    }

    public void setButtonNextWaveNone()
    {
        // Disables the wave button and shows its inactive sprite. The status check keeps repeated
        // calls from touching the button.
        if (statusButtonWave != STATUS_BUTTON_WAVE_IS_NONE)
        {
            statusButtonWave = STATUS_BUTTON_WAVE_IS_NONE;
            //уберем waveButton
            buttonWave.enabled = false;
            sprite_ButtonWave.spriteId = sprite_ButtonWave.GetSpriteIdByName("btn_wave_i");
        }
    }

    public void setButtonNextWave()
    {
        // Enables the wave button and shows its active sprite, again only when the status changes.
        if (statusButtonWave != STATUS_BUTTON_WAVE_IS_NEXT_WAVE)
        {
            statusButtonWave = STATUS_BUTTON_WAVE_IS_NEXT_WAVE;
            //покажем waveButton
            buttonWave.enabled = true;
            sprite_ButtonWave.spriteId = sprite_ButtonWave.GetSpriteIdByName("btn_wave");
        }
    }


    public void createUnitOfUnit(UnitEnemy unitEnemy, int unitType, int unitCount)
    {

        // Spawns unitCount ground units at the parent unit's pixel position, offset at random by
        // -40 to 39 on each axis. Each child copies the parent's route, target, counters and the
        // tower type recorded in typeSourceUnit, and gets delayCounter 30 to 99 and
        // delayFactorCurrent 0.3 to 1.
        for (int i = 0; i < unitCount; i++)
        {
            var unitEnemyItem = createUnitEnemy(unitType, unitEnemy.selectedPath, unitEnemy.selectedPathRandom);


            //дух отталкивания юнита
            var pixelPosition = new Vector2(unitEnemy.centerFloat.x + UnityEngine.Random.Range(-40, 40), unitEnemy.centerFloat.y + UnityEngine.Random.Range(-40, 40));



            //инициализация юнита
            unitEnemyItem.delayCounter = UnityEngine.Random.Range(30, 100);
            unitEnemyItem.delayFactorCurrent = UnityEngine.Random.Range(0.3f, 1.0f);

            unitEnemyItem.centerFloat = pixelPosition;
            // The world position is the pixel position divided by scalePoints, at the parent's z.
            unitEnemyItem.myTransform.position = new Vector3(unitEnemyItem.centerFloat.x / scalePoints, unitEnemyItem.centerFloat.y / scalePoints, unitEnemy.myTransform.position.z);
            unitEnemyItem.TargetCoordinateFloat = unitEnemy.TargetCoordinateFloat;

            unitEnemyItem.score = 0;
            unitEnemyItem.counterAir = unitEnemy.counterAir;
            unitEnemyItem.counter = unitEnemy.counter;
            unitEnemyItem.typeSourceUnit = unitEnemy.typeSourceUnit;
            unitEnemyItem.selectedPath = unitEnemy.selectedPath;
            unitEnemyItem.selectedPathRandom = unitEnemy.selectedPathRandom;

            float randDMG = 0;

            // Children start damaged by a random whole amount below half their full health. When
            // the parent was hit by a lightning or flamethrower tower, a third of full health is
            // added and the total is capped at one below current health. With HealthFull 90 and a
            // roll of 40 that gives 70, reduced to 59 if HealthCurrent is 60.
            if (unitEnemy.typeSourceUnit != TOWER_LIGHTNING && unitEnemy.typeSourceUnit != TOWER_FLAMETHROWER)
            {
                randDMG = UnityEngine.Random.Range(0, (int)(unitEnemyItem.HealthFull / 2.0f));
            }
            else
            {
                randDMG = UnityEngine.Random.Range(0, (int)(unitEnemyItem.HealthFull / 2.0f));
                randDMG += (unitEnemyItem.HealthFull / 3.0f);
                if (randDMG > unitEnemyItem.HealthCurrent)
                {
                    randDMG = unitEnemyItem.HealthCurrent - 1;
                }

            }

            unitEnemyItem.randDamage = randDMG;
            // Init has already run inside createUnitEnemy, so the pending damage is applied here.
            unitEnemyItem.SubHealthUnitEnemy(randDMG);
            // Children go into the ground array whatever their type.
            setUnitEnemyArray(unitEnemyItem, false);
        }



    }



    /////////////////////////////////////////////////////////////////////////////////////////////////
    UnitEnemy createUnitEnemy(int UnitType, int selectedPath, int selectedPathRandom)
    {
        //добавление юнита в игру
        countUnits++;

        //создадим юнит из префаба
        var unitEnemyObject = (GameObject)Instantiate(unitEnemyPrefab, new Vector3(0, 0, -1), Quaternion.identity);
        // Creates the unit object from the prefab as a child of the engine. countUnits gives each
        // unit a running number, starting at 1. Type and route are set before Init reads them. The
        // unit is not added to any slot array here, so every caller registers it with
        // setUnitEnemyArray.
        unitEnemyObject.transform.parent = transform;
        var unitEnemyItem = unitEnemyObject.GetComponent<UnitEnemy>() as UnitEnemy;



        unitEnemyItem.UnitType = UnitType;
        unitEnemyItem.unitNumber = countUnits;
        unitEnemyItem.selectedPathRandom = selectedPathRandom;
        unitEnemyItem.selectedPath = selectedPath;

        unitEnemyItem.Init();



        return unitEnemyItem;

    }

    private int frameCounter = 0;


    void gameLoopCreateUnitsDebug()
    {
        // Test spawner. Every call pins health and money at 9999, and every 81st call creates a
        // type 4 ground unit on path 1, since Random.Range(4, 4) yields 4.
        HealthCurrent = 9999;
        MoneyCount = 9999;


        frameCounter++;
        if (frameCounter > 80)
        {
            frameCounter = 0;
        }
        else
        {
            return;
        }

        var unitEnemy = createUnitEnemy(UnityEngine.Random.Range(4, 4), 1, UnityEngine.Random.Range(0, 4));
        setUnitEnemyArray(unitEnemy, false);
    }






    /////////////////////////////////////////////////////////////////////////////////////////////////
    void FixedUpdate()
    {
        // One simulation tick: 25 per second at normal speed and 50 in fast mode. Nothing runs
        // while paused, while the options panel is open, or before InitEngine has finished.
        if (isPause) { return; }
        if (isOptions) { return; }
        if (!isInitEngine) { return; }


        // After a win, each tick only waits for the final music to stop. Then the victory is
        // reported once, isInitEngine is cleared and the game returns to the level scene.
        if (isEndLevel)
        {
            if (!musicFx.isPlaying)
            {
                isInitEngine = false;
                var _gameEvents = new Dictionary<string, object>();
                _gameEvents.Add("currentlevel", dataManager.currentlevel);
                _gameEvents.Add("CurrentWave", CurrentWave);
                _gameEvents.Add("gameGlobalTime", gameGlobalTime);
                _gameEvents.Add("MoneyCount", MoneyCount);
                _gameEvents.Add("HealthCurrent", HealthCurrent);
                UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent("Victory", _gameEvents);
                ButtonClick_ExitGame();

            }
            return;
        }

        // On a loss, every tower, unit and effect is removed, the options panel opens and a
        // GameOver event is sent. isEndLevel stops the wave loop from spawning again.
        if (HealthCurrent <= 0)
        {
            isEndLevel = true;
            RemoveAllElementsOnMap();
            ButtonClick_OPTIONS();

            var _gameEvents = new Dictionary<string, object>();
            _gameEvents.Add("currentlevel", dataManager.currentlevel);
            _gameEvents.Add("CurrentWave", CurrentWave);
            _gameEvents.Add("gameGlobalTime", gameGlobalTime);
            _gameEvents.Add("MoneyCount", MoneyCount);
            _gameEvents.Add("HealthCurrent", HealthCurrent);
            UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent("GameOver", _gameEvents);
        }

        // gameGlobalTime counts every tick that gets this far, including the tick on which health
        // ran out.
        gameGlobalTime++;
        //выполняем созадние волн на поле 

        gameLoopCreateUnits();

        // The options button animates while a rewarded video ad is ready and the panel is closed.
        // Otherwise it shows its plain sprite.
        if (UnityAdsHelper.IsReady(UnityAdsHelper.IdRewardedVideoZone))
        {
            if (!isOptions)
            {
                if (!sprite_ButtonOptions.isPlaying())
                {
                    sprite_ButtonOptions.Play();
                }
            }
        }
        else
        {
            sprite_ButtonOptions.Stop();
            sprite_ButtonOptions.spriteId = sprite_ButtonOptions.GetSpriteIdByName("btn_options");
        }


        // Path cursors expire after MAX_COUNTER_CURSOR_TARGET ticks. The countdown is skipped
        // before the first wave, and at zero every object tagged CursorPath is destroyed.
        if (cursorTargetCounter > 0 && !isFirstWave)
        {
            if (!isPause)
            {
                cursorTargetCounter--;
            }
            if (cursorTargetCounter == 0)
            {
                GameObject[] spriteEffects = GameObject.FindGameObjectsWithTag("CursorPath");
                for (var i = 0; i < spriteEffects.Length; i++)
                {
                    Destroy(spriteEffects[i]);
                }
            }
        }
    }



    /////////////////////////////////////////////////////////////////////////////////////////////////
    void selectedTowerHandler(GameObject spriteTowerObject)
    {
        // Receives the tower's sprite object and takes the Tower component from its parent, so the
        // sprite must be a direct child of the tower. The tower then shows its radius and the side
        // panel is filled.
        Transform parent = spriteTowerObject. transform.parent;
        GameObject parentGameObject = parent.gameObject;
        selectedTower = parentGameObject.GetComponent<Tower>();
        ShowTowerInfo();
        selectedTower.isShowRadius = true;
        playSound(SOUND_BUTTON_TOWER_SELECTED);

    }

    void upgradeCompleteHandler(Tower tower)
    {

        // Announces construction when the finished tower's UpgradeStage is 0 or below, and an
        // upgrade otherwise. The panel is refreshed if that tower is selected.
        if (tower.UpgradeStage > 0)
        {
            playVoice(VOICE_UPDATE_COMPLETE);
        }
        else
        {
            playVoice(VOICE_CONSTRUCTION_COMPLETE);
        }

        if (selectedTower == tower)
        {
            ShowTowerInfo();

        }






    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ShowTowerInfo()
    {
        // Fills the right panel for the selected tower and opens it. It does nothing when no tower
        // is selected or the selected tower is marked isRemove.
        if (selectedTower != null)
        {
            if (!selectedTower.isRemove)
            {
                Color disableColor = new Color(129.0f / 255.0f, 124.0f / 255.0f, 108.0f / 255.0f);
                Color activeColor = new Color(228.0f / 255.0f, 190.0f / 255.0f, 126.0f / 255.0f);

                // Selling is blocked while the tower is building or upgrading, that is, while
                // isUpgrade is non-zero.
                if (selectedTower.isUpgrade != 0)
                {
                    labelSale.color = disableColor;
                    button_Sale.enabled = false;
                }
                else
                {
                    labelSale.color = new Color(180.0f / 255.0f, 180.0f / 255.0f, 180.0f / 255.0f);
                    button_Sale.enabled = true;
                }
                int salePrice = (int)(selectedTower.Price * COEFFICIENT_SALE);
                labelSale.text = "Seil " + salePrice.ToString() + " $";
                labelSale.Commit();

                // Upgrade is offered only when a stage remains, the price is positive and
                // affordable, and no upgrade is running. With no price or no stages left, the
                // label is blanked.
                if (selectedTower.MaxUpgradeValue > selectedTower.UpgradeStage && selectedTower.PriceUpgrade > 0 && MoneyCount >= selectedTower.PriceUpgrade && selectedTower.isUpgrade == 0)
                {
                    labelUpgrade.color = activeColor;
                    button_Upgrade.enabled = true;
                }
                else
                {
                    if (selectedTower.PriceUpgrade == 0 || selectedTower.MaxUpgradeValue == selectedTower.UpgradeStage)
                    {
                        labelUpgrade.text = string.Empty;
                        button_Upgrade.enabled = false;
                    }
                    else
                    {
                        labelUpgrade.color = disableColor;
                        button_Upgrade.enabled = false;
                    }

                }

                // Stage 0 or -1 hides the progress bar, and stages 1, 2 and 3 each show their own
                // sprite. Any other stage leaves the bar as it was.
                switch (selectedTower.UpgradeStage)
                {
                    case 0:
                    case -1:
                        sprite_ProgressBar.gameObject.active = false;
                        break;
                    case 1:
                        sprite_ProgressBar.spriteId = sprite_ProgressBar.GetSpriteIdByName("progressbarUpgrade1");
                        sprite_ProgressBar.gameObject.active = true;
                        break;
                    case 2:
                        sprite_ProgressBar.spriteId = sprite_ProgressBar.GetSpriteIdByName("progressbarUpgrade2");
                        sprite_ProgressBar.gameObject.active = true;
                        break;
                    case 3:
                        sprite_ProgressBar.spriteId = sprite_ProgressBar.GetSpriteIdByName("progressbarUpgrade");
                        sprite_ProgressBar.gameObject.active = true;
                        break;
                }

                // This replaces the upgrade text set above: the price while stages remain, and
                // empty once the tower is fully upgraded.
                if (selectedTower.MaxUpgradeValue > selectedTower.UpgradeStage)
                {
                    labelUpgrade.text = "Upgrade " + selectedTower.PriceUpgrade.ToString() + " $";
                }
                else
                {
                    labelUpgrade.text = string.Empty;
                }
                labelUpgrade.Commit();

                labelNearest.color = disableColor;
                labelStrong.color = disableColor;
                labelWeak.color = disableColor;
                switch (selectedTower.typeSearchTarget)
                {
                    case TYPE_SEARCH_TARGET_DISTANCE:
                        labelNearest.color = activeColor;
                        break;
                    case TYPE_SEARCH_TARGET_STRONG:
                        labelStrong.color = activeColor;
                        break;
                    case TYPE_SEARCH_TARGET_WEAK:
                        labelWeak.color = activeColor;
                        break;
                }
                labelNearest.Commit();
                labelStrong.Commit();
                labelWeak.Commit();


                labelTowerName.text = selectedTower.UnitName;
                labelTowerName.Commit();


                // The upgrade time shown is 2 to the power of (stage + 2) seconds: 4 at stage 0, 8
                // at stage 1 and 16 at stage 2.
                int towerTime = (int)Mathf.Pow(2.0f, selectedTower.UpgradeStage + 2);
                int towerPower = selectedTower.PowerView;
                int towerPowerNext = (int)(selectedTower.PowerView * COEFFICIENT_POWER);

                int towerFR = (int)selectedTower.FireRadius;
                int towerFRNext = (int)(selectedTower.FireRadius * COEFFICIENT_FIRE_RADIUS);

                if (selectedTower.MaxUpgradeValue > selectedTower.UpgradeStage)
                {
                    labelTowerInfo.text = "Power " + towerPower.ToString() + " > " + towerPowerNext.ToString() + "\nFire range " + towerFR.ToString() + " > " + towerFRNext.ToString() + "\nUpgrade time " + towerTime.ToString() + " sec";
                }
                else
                {
                    labelTowerInfo.text = "Power " + towerPower.ToString() + "\nFire range " + towerFR.ToString() + "\nUpgrade full";
                }
                labelTowerInfo.Commit();

                rightPanelShow();
            }
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_Upgrade()
    {
        // Repeats the panel's checks before charging, then starts the upgrade by setting isUpgrade
        // to UPGRADE_STATUS_BEGIN. The panel is closed and the tower deselected.
        if (selectedTower != null && selectedTower.MaxUpgradeValue > selectedTower.UpgradeStage && selectedTower.isUpgrade == 0 && MoneyCount >= selectedTower.PriceUpgrade)
        {
            playVoice(VOICE_UPDATE);
            AddMoneyCount(-selectedTower.PriceUpgrade);
            selectedTower.isUpgrade = UPGRADE_STATUS_BEGIN;

            rightPanelHide();
            selectedTower = null;
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_Sale()
    {
        // Marks the tower deleted and calls eraseTower, then closes the panel. No money changes in
        // this method itself.
        if (selectedTower != null)
        {
            playVoice(VOICE_SALE);
            selectedTower.isDelete = true;
            selectedTower.eraseTower();

            selectedTower = null;

            rightPanelHide();
           
        }

    }


    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_Nearest()
    {
        // Each targeting button sets typeSearchTarget and redraws the panel so the matching label
        // is highlighted.
        if (selectedTower != null)
        {
            playVoice(VOICE_NEAREST_TARGET); selectedTower.typeSearchTarget = TYPE_SEARCH_TARGET_DISTANCE;
            ShowTowerInfo();
        }
    }


    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_Strong()
    {
        if (selectedTower != null)
        {
            playVoice(VOICE_STRONG_TARGET); selectedTower.typeSearchTarget = TYPE_SEARCH_TARGET_STRONG;
            ShowTowerInfo();
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_Weak()
    {
        if (selectedTower != null)
        { 
            playVoice(VOICE_WEAK_TARGET); selectedTower.typeSearchTarget = TYPE_SEARCH_TARGET_WEAK;
            ShowTowerInfo();
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    bool checkTowerPaid(int unitT)
    {
        // True only when MoneyCount covers the fixed price for that tower code. Any other code
        // returns false.
        bool isResult = false;
        switch (unitT)
        {
            case TOWER_MACHINE_GUN:
                if (MoneyCount >= iPrice1)
                {
                    isResult = true;
                }
                else
                {
                    isResult = false;
                }
                break;
            case TOWER_ROCKET_LAUNCHER:
                if (MoneyCount >= iPrice2)
                {
                    isResult = true;
                }
                else
                {
                    isResult = false;
                }
                break;
            case TOWER_NITROGEN:
                if (MoneyCount >= iPrice3)
                {
                    isResult = true;
                }
                else
                {
                    isResult = false;
                }
                break;
            case TOWER_LIGHTNING:
                if (MoneyCount >= iPrice4)
                {
                    isResult = true;
                }
                else
                {
                    isResult = false;
                }
                break;
            case TOWER_FLAMETHROWER:
                if (MoneyCount >= iPrice5)
                {
                    isResult = true;
                }
                else
                {
                    isResult = false;
                }
                break;
            case TOWER_HOWITZER:
                if (MoneyCount >= iPrice6)
                {
                    isResult = true;
                }
                else
                {
                    isResult = false;
                }
                break;


        }
        return isResult;
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void initTowerLabelPanel()
    {


        Color activeColor = new Color(255.0f / 255.0f, 240.0f / 255.0f, 163.0f / 255.0f);
        Color noMoneyColor = new Color(230.0f / 255.0f, 30.0f / 255.0f, 30.0f / 255.0f);

        // Entries of levelData.IsTowers map by index to machine gun, rocket launcher, nitrogen,
        // lightning, flamethrower and howitzer. A value of -1 locks the slot: the label is blanked
        // and the lock icon shown. Otherwise the button is enabled with its active icon when
        // MoneyCount reaches the price, and disabled with a red label and inactive icon when it
        // does not.
        if (levelData.IsTowers[0] != -1)
        {
            if (MoneyCount >= iPrice1)
            {
                label_MachineGun.color = activeColor;
                sprite_MachineGun.spriteId = sprite_MachineGun.GetSpriteIdByName("tower1_icon_active");
                button_MachineGun.enabled = true;
            }
            else
            {
                label_MachineGun.color = noMoneyColor;
                sprite_MachineGun.spriteId = sprite_MachineGun.GetSpriteIdByName("tower1_icon_noactive");
                button_MachineGun.enabled = false;
            }
        }
        else
        {
            label_MachineGun.text = string.Empty;
            label_MachineGun.Commit();
            button_MachineGun.enabled = false;
            sprite_MachineGun.spriteId = sprite_MachineGun.GetSpriteIdByName("tower_button_lock");
        }

        if (levelData.IsTowers[1] != -1)
        {
            if (MoneyCount >= iPrice2)
            {
                label_RocketLauncher.color = activeColor;
                sprite_RocketLauncher.spriteId = sprite_RocketLauncher.GetSpriteIdByName("tower2_icon_active");
                button_RocketLauncher.enabled = true;
            }
            else
            {
                label_RocketLauncher.color = noMoneyColor;
                sprite_RocketLauncher.spriteId = sprite_RocketLauncher.GetSpriteIdByName("tower2_icon_noactive");
                button_RocketLauncher.enabled = false;
            }
        }
        else
        {
            label_RocketLauncher.text = string.Empty;
            label_RocketLauncher.Commit();
            button_RocketLauncher.enabled = false;
            sprite_RocketLauncher.spriteId = sprite_RocketLauncher.GetSpriteIdByName("tower_button_lock");
        }

        // Nitrogen, third in the panel, uses the tower4 icons, and lightning, fourth, uses the
        // tower3 icons.
        if (levelData.IsTowers[2] != -1)
        {
            if (MoneyCount >= iPrice3)
            {
                label_Nitrogen.color = activeColor;
                sprite_Nitrogen.spriteId = sprite_Nitrogen.GetSpriteIdByName("tower4_icon_active");
                button_Nitrogen.enabled = true;
            }
            else
            {
                label_Nitrogen.color = noMoneyColor;
                sprite_Nitrogen.spriteId = sprite_Nitrogen.GetSpriteIdByName("tower4_icon_noactive");
                button_Nitrogen.enabled = false;
            }
        }
        else
        {
            label_Nitrogen.text = string.Empty;
            label_Nitrogen.Commit();
            button_Nitrogen.enabled = false;
            sprite_Nitrogen.spriteId = sprite_Nitrogen.GetSpriteIdByName("tower_button_lock");
        }

        if (levelData.IsTowers[3] != -1)
        {
            if (MoneyCount >= iPrice4)
            {
                label_Lightning.color = activeColor;
                sprite_Lightning.spriteId = sprite_Lightning.GetSpriteIdByName("tower3_icon_active");
                button_Lightning.enabled = true;
            }
            else
            {
                label_Lightning.color = noMoneyColor;
                sprite_Lightning.spriteId = sprite_Lightning.GetSpriteIdByName("tower3_icon_noactive");
                button_Lightning.enabled = false;
            }
        }
        else
        {
            label_Lightning.text = string.Empty;
            label_Lightning.Commit();
            button_Lightning.enabled = false;
            sprite_Lightning.spriteId = sprite_Lightning.GetSpriteIdByName("tower_button_lock");
        }

        if (levelData.IsTowers[4] != -1)
        {
            if (MoneyCount >= iPrice5)
            {
                label_Flamethrower.color = activeColor;
                sprite_Flamethrower.spriteId = sprite_Flamethrower.GetSpriteIdByName("tower5_icon_active");
                button_Flamethrower.enabled = true;
            }
            else
            {
                label_Flamethrower.color = noMoneyColor;
                sprite_Flamethrower.spriteId = sprite_Flamethrower.GetSpriteIdByName("tower5_icon_noactive");
                button_Flamethrower.enabled = false;
            }
        }
        else
        {
            label_Flamethrower.text = string.Empty;
            label_Flamethrower.Commit();
            button_Flamethrower.enabled = false;
            sprite_Flamethrower.spriteId = sprite_Flamethrower.GetSpriteIdByName("tower_button_lock");
        }

        if (levelData.IsTowers[5] != -1)
        {
            if (MoneyCount >= iPrice6)
            {
                label_Howitzer.color = activeColor;
                sprite_Howitzer.spriteId = sprite_Howitzer.GetSpriteIdByName("tower6_icon_active");
                button_Howitzer.enabled = true;
            }
            else
            {
                label_Howitzer.color = noMoneyColor;
                sprite_Howitzer.spriteId = sprite_Howitzer.GetSpriteIdByName("tower6_icon_noactive");
                button_Howitzer.enabled = false;
            }
        }
        else
        {
            label_Howitzer.text = string.Empty;
            label_Howitzer.Commit();
            button_Howitzer.enabled = false;
            sprite_Howitzer.spriteId = sprite_Howitzer.GetSpriteIdByName("tower_button_lock");
        }

        // All six labels are committed so their colour changes show. Locked labels were already
        // committed above.
        label_MachineGun.Commit();
        label_RocketLauncher.Commit();
        label_Nitrogen.Commit();
        label_Lightning.Commit();
        label_Flamethrower.Commit();
        label_Howitzer.Commit();



    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void AddMoneyCount(int val)
    {
        // Negative values spend and positive values add. Every change refreshes the money label,
        // re-evaluates which tower buttons are affordable, and redraws an open tower panel so its
        // upgrade button follows the new balance.
        MoneyCount += val;
        label_Money.text = MoneyCount.ToString() + "$";
        label_Money.Commit();
        initTowerLabelPanel();
        if (rightPanelIsEnable())
        {
            ShowTowerInfo();
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void SubHealth(int HealthDamage)
    {
        // Subtracts only while health is positive, so at zero or below nothing changes, including
        // the +5 from an ad reward. With 12 health, a reward gives 17.
        if (HealthCurrent > 0)
        {
            HealthCurrent -= HealthDamage;
        }

        label_Health.text = "Health " + HealthCurrent.ToString();
        label_Health.Commit();

    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ActionAddMoney()
    {
        // Reward callback for the money ad: adds iPrice2, which is 50.
        AddMoneyCount(iPrice2);
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ActionAddHealth()
    {
        // Reward callback for the health ad: damage of -5 adds 5 health.
        SubHealth(-5);
    }



    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_GetMoney()
    {
        // Shows a rewarded video with ActionAddMoney as its callback and reports the current state
        // to analytics. When no ad is ready, the options panel is toggled and the panels are laid
        // out again.
        if (UnityAdsHelper.IsReady(UnityAdsHelper.IdRewardedVideoZone))
        {
            UnityAdsHelper.ShowAd(UnityAdsHelper.IdRewardedVideoZone, ActionAddMoney);

            var _gameEvents = new Dictionary<string, object>();
            _gameEvents.Add("currentlevel", dataManager.currentlevel);
            _gameEvents.Add("CurrentWave", CurrentWave);
            _gameEvents.Add("gameGlobalTime", gameGlobalTime);
            _gameEvents.Add("MoneyCount", MoneyCount);
            _gameEvents.Add("HealthCurrent", HealthCurrent);
            UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent("ButtonClick_GetMoney", _gameEvents);
        }
        else
        {
            ButtonClick_OPTIONS();
            autoResizePanel.UpdatePanel();
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_GetHealth()
    {

        // Same flow as the money button, with ActionAddHealth as the reward callback.
        if (UnityAdsHelper.IsReady(UnityAdsHelper.IdRewardedVideoZone))
        {
            UnityAdsHelper.ShowAd(UnityAdsHelper.IdRewardedVideoZone, ActionAddHealth);

            var _gameEvents = new Dictionary<string, object>();
            _gameEvents.Add("currentlevel", dataManager.currentlevel);
            _gameEvents.Add("CurrentWave", CurrentWave);
            _gameEvents.Add("gameGlobalTime", gameGlobalTime);
            _gameEvents.Add("MoneyCount", MoneyCount);
            _gameEvents.Add("HealthCurrent", HealthCurrent);
            UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent("ButtonClick_GetHealth", _gameEvents);
        }
        else
        {
            ButtonClick_OPTIONS();
            autoResizePanel.UpdatePanel();
        }
    }


    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_RestartLevel()
    {
        // Clears the map, unpauses if needed, toggles the options panel, resets the wave path data
        // and reruns InitEngine. isLoadGame is cleared first so InitEngine draws the path markers
        // of a fresh start. LoadGameState also calls this when a save cannot be used.
        RemoveAllElementsOnMap();
        label_Info.text = string.Empty;
        label_Info.Commit();

        dataManager.isLoadGame = false;

        if (isPause)
        {
            ButtonClick_PAUSE();
        }
        sprite_ButtonWave.Play();
        ButtonClick_OPTIONS();
        isFirstWave = true;
        levelData.InitPathPoints(levelData.arrayWaves);
        InitEngine();
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_Music()
    {
        // Flips the music flag, updates its label, and stops or starts musicFx.
        // dataManager.CheckSound then runs with the new flags.
        if (dataManager.isMusic)
        {
            dataManager.isMusic = false;
            labelMusic.text = "Music OFF";
            labelMusic.Commit();
            musicFx.Stop();
        }
        else
        {
            dataManager.isMusic = true;
            labelMusic.text = "Music ON";
            labelMusic.Commit();
            musicFx.Play();
        }

        dataManager.CheckSound();
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_Sound()
    {
        // Only the flag and the label change here. playSound and playVoice check
        // dataManager.isSound on each call.
        if (dataManager.isSound)
        {
            dataManager.isSound = false;
            labelSound.text = "Sound OFF";
            labelSound.Commit();
        }
        else
        {
            dataManager.isSound = true;
            labelSound.text = "Sound ON";
            labelSound.Commit();
        }

        dataManager.CheckSound();
    }



    /////////////////////////////////////////////////////////////////////////////////////////////////
    void AutoSaveGameStateData()
    {
        // Saves only in the middle of a level: never after it has ended, and never before the
        // first wave has started.
        if (!isEndLevel && !isFirstWave)
        {
            SaveGameState();
        }
      
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_ExitGame()
    {
        // Saves user data through DataManager, then destroys the map, the camera and this engine
        // and loads LevelScene. DataManager itself is not destroyed here.
        dataManager.SendMessage("SaveUserData");
        Destroy(GameObject.FindGameObjectWithTag("Map"));


        Destroy(Camera.main.gameObject);
        Application.LoadLevel("LevelScene");

        Destroy(this.gameObject);

    }

    void ButtonClick_ExitGameSave()
    {

        // Saves the level when allowed, then toggles the options panel.
        AutoSaveGameStateData();
        ButtonClick_OPTIONS();
    }


    void OnApplicationPause()
    {
        // Each call saves user data and the level state, then opens the options panel if it is
        // closed, which stops the ticks through isOptions.
        if (dataManager == null){ return; }
        
        if (dataManager != null)
        {
            dataManager.SendMessage("SaveUserData");
        }

        AutoSaveGameStateData();

        if (!isOptions)
        {
            ButtonClick_OPTIONS();
        }
    }



    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_OPTIONS()
    {

        // Toggles isOptions and the settings panel. The sprite IDs come from a lookup on
        // sprite_ButtonPause, so both buttons must share a sprite collection. While the panel is
        // open, FixedUpdate returns at once.
        sprite_ButtonOptions.Stop();

        playVoice(SOUND_SHOW_SETTINGS);
        if (!isOptions)
        {
            sprite_ButtonOptions.spriteId = sprite_ButtonPause.GetSpriteIdByName("btn_options_i");
            isOptions = true;
            settingPanelShow();
        }
        else
        {
            sprite_ButtonOptions.spriteId = sprite_ButtonPause.GetSpriteIdByName("btn_options");
            isOptions = false;
            settingPanelHide();

        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_WAVE()
    {

        // Requests the next wave. gameLoopCreateUnits picks up isStartNextWave on its next pass,
        // and the button stays disabled until it is offered again.
        sprite_ButtonWave.Stop();
        isStartNextWave = true;

        setButtonNextWaveNone();
    }




    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_SPEED()
    {
        // Fast mode halves the fixed step to 0.020 s, doubling the ticks to 50 per second, so
        // every tick-based timer runs twice as fast. The countdown divides by
        // TIMEOUT_GAME_FRAME_2X to keep showing real seconds.
        if (gameSpeedFloat == 1.0f)
        {
            sprite_ButtonSpeed.spriteId = sprite_ButtonSpeed.GetSpriteIdByName("btn_speed_i");
            Time.fixedDeltaTime = 0.020f; //портит механику относительно FPS
            gameSpeedFloat = 2.0f;
        }
        else
        {
            sprite_ButtonSpeed.spriteId = sprite_ButtonSpeed.GetSpriteIdByName("btn_speed");
            Time.fixedDeltaTime = 0.040f;
            gameSpeedFloat = 1.0f;
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_PAUSE()
    {

        // Only the flag and the sprite change. FixedUpdate checks isPause on every tick.
        if (!isPause)
        {
            sprite_ButtonPause.spriteId = sprite_ButtonPause.GetSpriteIdByName("btn_pause_i");
            isPause = true;
        }
        else
        {
            sprite_ButtonPause.spriteId = sprite_ButtonPause.GetSpriteIdByName("btn_pause");
            isPause = false;
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_TOWER_MACHINE_GUN()
    {
        // A tower button only records its code when the tower is affordable. Update then creates
        // the tower on the next press and charges for it on release.
        if (checkTowerPaid(TOWER_MACHINE_GUN))
        {
            selectNumberTower = TOWER_MACHINE_GUN;
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_TOWER_ROCKET_LAUNCHER()
    {
        if (checkTowerPaid(TOWER_ROCKET_LAUNCHER))
        {
            selectNumberTower = TOWER_ROCKET_LAUNCHER;
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_TOWER_NITROGEN()
    {
        if (checkTowerPaid(TOWER_NITROGEN))
        {
            selectNumberTower = TOWER_NITROGEN;
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_TOWER_LIGHTNING()
    {
        if (checkTowerPaid(TOWER_LIGHTNING))
        {
            selectNumberTower = TOWER_LIGHTNING;
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_TOWER_FLAMETHROWER()
    {
        if (checkTowerPaid(TOWER_FLAMETHROWER))
        {
            selectNumberTower = TOWER_FLAMETHROWER;
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void ButtonClick_TOWER_HOWITZER()
    {
        if (checkTowerPaid(TOWER_HOWITZER))
        {
            selectNumberTower = TOWER_HOWITZER;
        }
    }
    /////////////////////////////////////////////////////////////////////////////////////////////////
    public float absf(float a)
    {
        if (a < 0.0f)
        {
            return -a;
        }
        else
        {
            return a;
        }

    }

    public float GetAngel(float ax, float ay)
    {
        // Returns, in radians, the angle of the vector opposite to (ax, ay), measured from the +y
        // axis. The arctangent gives the angle from +x, pi is added when x is negative, and pi/2
        // is then subtracted. For (0, -1) the opposite vector is (0, 1), giving 0. For (-1, 0) it
        // is (1, 0), giving -pi/2.
        ax = -ax;
        ay = -ay;
        float angleRadians;


        // When x is near zero the slope cannot be divided out, so the vector is taken as pointing
        // straight up or straight down.
        if (absf(ax) > EPSILON)
        {
            angleRadians = ay / ax;
            angleRadians = Mathf.Atan(angleRadians);
            if (ax < 0.0)
            {
                angleRadians = angleRadians + M_PI;
            }
        }
        else
        {
            if (ay > 0.0f)
            {
                angleRadians = M_PI_2;
            }
            else
            {
                angleRadians = -M_PI_2;
            }
        }
        angleRadians -= (float)M_PI_2;
        return angleRadians;
    }

    public float CC_RADIANS_TO_DEGREES(float radian) { return ((radian) * (180.0f / M_PI)); }


    /////////////////////////////////////////////////////////////////////////////////////////////////
    float getR(Vector2 point1, Vector2 point2)
    {
        // Euclidean distance. checkR is true only when the points are strictly closer than r.
        float dx = point1.x - point2.x;
        float dy = point1.y - point2.y;
        return Mathf.Sqrt(dx * dx + dy * dy);//radii
    }

    bool checkR(Vector2 point1, Vector2 point2, float r)
    {
        if (getR(point1, point2) < r)
        {
            return true;
        }

        return false;
    }


    /////////////////////////////////////////////////////////////////////////////////////////////////
    void drawPathUnits()
    {
        // Places static arrow sprites along route variant 0 of each path, pointing along the
        // route. Path 0 is included only if some wave of the level flags it.
        int unitPath = 1;
        for (int w = 0; w < CountWaves; w++)
        {
            if (levelData.THE_WAVES_PATH[w, 0] == 1)
            {
                unitPath = 0;
                break;
            }
        }

        // Markers are spaced 10 pixel units apart.
        float mStep = 5.0f;
        mStep *= 2.0f;

        for (int Path = unitPath; Path < levelData.CountPathLevel; Path++)
        {
            Vector2 curPoint;
            int index = 0;
            if (levelData.PathMap[Path, 0].PointsPath.Length > 0)
            {
                Vector2 mPoint = levelData.PathMap[Path, 0].PointsPath[0];
                while (index < levelData.PathMap[Path, 0].PointsPath.Length)
                {

                    curPoint = levelData.PathMap[Path, 0].PointsPath[index];
                    float R = Vector2.Distance(curPoint, mPoint);

                    // When the current point is within one step of the last marker, index moves
                    // forward, adding up each passed point's distance from the marker, until a
                    // step's worth is covered or the points run out.
                    if (mStep >= R)
                    {

                        if (index >= levelData.PathMap[Path, 0].PointsPath.Length)
                        {
                            break;
                        }
                        float fullR = 0;
                        while (fullR < mStep)
                        {
                            if (index >= levelData.PathMap[Path, 0].PointsPath.Length)
                            {
                                break;
                            }
                            curPoint = levelData.PathMap[Path, 0].PointsPath[index];
                            fullR += Vector2.Distance(mPoint, curPoint);
                            index++;
                        }

                    }

                    // The next marker sits one step from the previous one, toward curPoint. Its
                    // angle comes from GetAngel on the backward vector, which is the direction of
                    // travel measured from +y.
                    Vector2 sub = curPoint - mPoint;
                    sub.Normalize();
                    Vector2 pos = mPoint + sub * mStep;
                    Vector2 subPos = mPoint - pos;

                    float angleGetT = GetAngel(subPos.x, subPos.y);
                    mPoint = pos;


                    Vector3 effPos = new Vector3(mPoint.x / scalePoints, mPoint.y / scalePoints, Z_LAYER_UNIT);
                    bool isPaid = true;
                    // A marker is skipped when any SpriteEffect lies within 50 pixel units (50 /
                    // scalePoints in world units), ignoring z. The walk continues from the new
                    // point either way.
                    GameObject[] spriteEffects = GameObject.FindGameObjectsWithTag("SpriteEffect");


                    if (spriteEffects != null)
                    {
                        for (int i = 0; i < spriteEffects.Length; i++)
                        {
                            if (spriteEffects[i] != null)
                            {
                                Vector3 posEff = spriteEffects[i].transform.position;
                                float distance = Vector3.Distance(effPos, new Vector3(posEff.x, posEff.y, 0));
                                if (distance < 50.0f / scalePoints)
                                {
                                    isPaid = false;
                                    break;
                                }
                            }
                        }
                    }

                    if (!isPaid)
                    {
                        continue;
                    }

                    var cursorDriverObj = (GameObject)Instantiate(explosion.SpriteEffectPrefab, effPos, Quaternion.identity);
                    cursorDriverObj.isStatic = true;
                    var cursorDriver = cursorDriverObj.GetComponent<SpriteEffect>();
                    cursorDriverObj.transform.parent = transform;

                    cursorDriver.isAnimate = false;
                    cursorDriver.isRandomAngle = false;



                    cursorDriverObj.transform.eulerAngles = new Vector3(0, 0, angleGetT * 180.0f / M_PI);

                    // Path 0 uses the cursor image and the other paths use cursor3. The markers
                    // start with duration 0 and fade 3, and clearPathUnits later gives every
                    // SpriteEffect a duration of 4.
                    if (Path == 0)
                    {
                        cursorDriver.imageName = "cursor";
                    }
                    else
                    {
                        cursorDriver.imageName = "cursor3";
                        
                    }
                    

                    cursorDriver.duration = 0.0f;
                    cursorDriver.durationFade = 3.0f;


                }
            }
        }
    }


    void clearPathUnits()
    {

        // Gives every object tagged SpriteEffect a duration of 4, the path markers included. It
        // runs when the first wave starts.
        GameObject[] spriteEffects = GameObject.FindGameObjectsWithTag("SpriteEffect");
        if (spriteEffects != null)
            for (int i = 0; i < spriteEffects.Length; i++)
            {
                SpriteEffect EffSprite = spriteEffects[i].GetComponent<SpriteEffect>() as SpriteEffect;


                EffSprite.duration = 4.0f;

            }
    }

    void drawCursor(int PathNumber)
    {

        // Creates a DrawCursorPath at the origin for one path number, parented to the engine.
        var drawCursorPathObject = (GameObject)Instantiate(drawCursorPathPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        var drawCursorPath = drawCursorPathObject.GetComponent<DrawCursorPath>() as DrawCursorPath;


        drawCursorPath.PathNumber = PathNumber;

        drawCursorPathObject.transform.parent = transform;
    }
    /////////////////////////////////////////////////////////////////////////////////////////////////
    void RemoveAllElementsOnMap()
    {


        // Destroys every object tagged Tower, UnitEnemy or SpriteEffect. Unity's Destroy removes
        // them at the end of the frame.
        var tow = GameObject.FindGameObjectsWithTag("Tower");
        for (var i = 0; i < tow.Length; i++)
        {
            Destroy(tow[i]);
        }
        var units = GameObject.FindGameObjectsWithTag("UnitEnemy");
        for (var i = 0; i < units.Length; i++)
        {
            Destroy(units[i]);
        }
        var spriteEffects = GameObject.FindGameObjectsWithTag("SpriteEffect");
        for (var i = 0; i < spriteEffects.Length; i++)
        {
            Destroy(spriteEffects[i]);
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void gameStartNextLevel()
    {
        // Scores a won level and unlocks the next one. The time bonus is twice gameGlobalTimeMax
        // minus the ticks played (capped at that limit), divided by a factor that grows from 5 to
        // 10 as health is lost. The total is then scaled by the health fraction and never falls
        // below 1.
        isEndLevel = true;
        var procentHealth = (HealthCurrent * 1.0f) / (HealthFull * 1.0f);

        float gameCount = gameGlobalTime;

        float prx = (5.0f);

        prx += prx * (1.0f - procentHealth);

        float TimeMax = (levelData.gameGlobalTimeMax);
        TimeMax *= 2.0f;

        if (gameCount > TimeMax)
        {
            gameCount = TimeMax;
        }


        float procentTimer = (gameCount) / (TimeMax);

        // Example: health 15 of 20 gives 0.75 and prx 6.25. With TimeMax 6000 and 4000 ticks
        // played, Result is 960 - 640 = 320, and scores becomes 320 * 0.75 = 240.
        int Result = (int)(TimeMax / (prx) - gameCount / (prx));
        if (Result > 0)
        {
            scores += Result;
        }

        if (countRemoveBoss == 0)
        {
            if (levelData.Achievement_ID != 0)
            {
            }
        }

        if (HealthCurrent == levelData.Health)
        {
            float idealBonus = (dataManager.currentlevel + 1) * UNIT_TYPE_10;
        }


        scores = (int)(scores * procentHealth);

        if (scores < 1)
        {
            scores = 1;
        }


        int leaderboardID = 0;

        // The leaderboard is chosen by exact equality with the three difficulty constants.
        if (dataManager.levelDifficultyValue == DifficultyEasy)
        {
            leaderboardID = levelData.Leaderboards_ID_EASY;
        }
        if (dataManager.levelDifficultyValue == DifficultyHard)
        {
            leaderboardID = levelData.Leaderboards_ID_HARD;
        }
        if (dataManager.levelDifficultyValue == DifficultyMedium)
        {
            leaderboardID = levelData.Leaderboards_ID_MEDIUM;
        }

 
        // The best score per level is kept in dataManager.levelScore at index level - 1. Health is
        // stored alongside it only when the score improves.
        int hightScore = dataManager.levelScore[dataManager.currentlevel - 1];

        if (scores > hightScore)
        {
            dataManager.levelScore[dataManager.currentlevel - 1] = scores;
            dataManager.levelHealth[dataManager.currentlevel - 1] = HealthCurrent;
        }


        // Levels below 10 advance currentlevel. At level 10 (compared with UNIT_TYPE_10, whose
        // value is 10) all levels are flagged open instead. levelState is then set to 1 for
        // currentlevel, which after the increment is the next level.
        if (dataManager.currentlevel != UNIT_TYPE_10)
        {
            dataManager.currentlevel++;
        }
        else
        {
            dataManager.isAllOpenLevels = true;
        }
        dataManager.levelState[dataManager.currentlevel - 1] = 1;

        // The level's score is shown in the info label, and DataManager is asked to save the
        // updated tables.
        label_Info.text = "HighScore: " + scores; label_Info.Commit();
        dataManager.SendMessage("SaveUserData");

    }
    /////////////////////////////////////////////////////////////////////////////////////////////////
    bool checkSetTowerOnMap(Tower tower)
    {
        // Returns true when the tower can NOT be placed and false when it can, coloring the
        // tower's radius to match in most cases. A null or uninitialised tower is rejected without
        // coloring.
        if (tower == null) { return true; }
        if (!tower.isInitComplete) { return true; }
        // Two towers clash when their centers are no farther apart than the sum of their base
        // radii.
        for (int i = 0; i < arrayTower.Length; i++)
        {
            if (arrayTower[i] == null) { continue; }
            if (arrayTower[i] == tower) { continue; }
            float distance = Vector2.Distance(tower.centerFloat, arrayTower[i].centerFloat);
            if (distance <= tower.baseRadius + arrayTower[i].baseRadius)
            {
                tower.setTowerRadiusColor(tower.radarError);
                return true;
            }
        }
        //масштабируем точку
        int index = ((int)(tower.centerFloat.y / 2) * 1024) + (int)(tower.centerFloat.x / 2);
        // Each grid bit covers a 2 by 2 pixel cell, in rows of 1024. A center at (100, 50) gives
        // index 25 * 1024 + 50 = 25650, byte 3206, bit 2. An index outside the mask rejects the
        // spot.
        int ii = index / 8;
        if (ii >= bytesGrid.Length) { return true; }
        if (ii < 0) { return true; }
        byte bb = bytesGrid[ii];
        int pp = index % 8;
        int byteItem = bb & 1 << pp;

        if (byteItem == 0)
        {
            tower.setTowerRadiusColor(tower.radarError);
            return true;
        }


        // Eight points on the base circle, 45 degrees apart from angle 0, must also fall within
        // 1..2048 by 1..1536 and on set bits. A radius of 20 around (100, 100) samples (120, 100),
        // then about (114.1, 114.1), and so on.
        float angleStep = 0;
        int steps = 8;


        float x, y;
        bool isPaid = true;
        float circleR = tower.baseRadius;
        Vector2 centerFloat = tower.centerFloat;
        for (int i = 0; i < steps; i++)
        {


            x = centerFloat.x + circleR * Mathf.Cos(angleStep);
            y = centerFloat.y + circleR * Mathf.Sin(angleStep);


            if (x > 2048 || y > 1536 || x < 1 || y < 1)
            {
                tower.setTowerRadiusColor(tower.radarError);
                return true;
            }

            index = ((int)(y / 2) * 1024) + (int)(x / 2);
            ii = index / 8;

            if (ii >= bytesGrid.Length) { return true; }
            if (ii < 0) { return true; }

            bb = bytesGrid[ii];
            pp = index % 8;
            byteItem = bb & 1 << pp;

            if (byteItem == 0)
            {
                isPaid = false;
            }
            angleStep += (M_PI + M_PI) / steps;



        }
        // One sample off the buildable area rejects the spot; all eight on it accept it.
        if (isPaid)
        {
            tower.setTowerRadiusColor(tower.radarSuccess);
            return false;
        }
        else
        {
            tower.setTowerRadiusColor(tower.radarError);
            return true;
        }
    }

    private void playSound(AudioClip audioClip)
    {
        // Assigning the clip and calling Play cuts off whatever soundFx was playing. With no
        // dataManager, or sound turned off, nothing plays.
        if (dataManager == null) { return; }       
        if (dataManager.isSound)
        {
            soundFx.clip = audioClip;
            soundFx.Play();
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void playSound(AudioClip audioClip, float vol)
    {
        // PlayOneShot lets this sound overlap others at the given volume.
        if (dataManager == null) { return; }       
        if (dataManager.isSound)
        {
            soundFx.PlayOneShot(audioClip, vol);
        }
    }


    /////////////////////////////////////////////////////////////////////////////////////////////////
    //Голос не должен накладыватсья - но не должен и зациклится
    void playVoice(AudioClip audioClip)
    {
        // Replacing voiceFx's clip and calling Play restarts the voice source, so a new voice line
        // stops the previous one.
        if (dataManager == null) { return; } 

        if (dataManager.isSound)
        {
            voiceFx.clip = audioClip;
            voiceFx.Play();
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    public void rightPanelHide()
    {
        // Panel visibility is the Z value stored on autoResizePanel: 0 means hidden and 1.2 means
        // shown. UpdatePanel runs only when the value changes.
        if (autoResizePanel.Z_RIGHT_PANEL == 0) { return; }
        autoResizePanel.Z_RIGHT_PANEL = 0;
        autoResizePanel.UpdatePanel();
    }

    void rightPanelShow()
    {
        if (autoResizePanel.Z_RIGHT_PANEL == 1.2f) { return; }
        autoResizePanel.Z_RIGHT_PANEL = 1.2f;
        autoResizePanel.UpdatePanel();
    }

    void settingPanelHide()
    {
        if (autoResizePanel.Z_SETTING_PANEL == 0) { return; }
        autoResizePanel.Z_SETTING_PANEL = 0;
        autoResizePanel.UpdatePanel();
    }

    void settingPanelShow()
    {
        if (autoResizePanel.Z_SETTING_PANEL == 1.2f) { return; }
        autoResizePanel.Z_SETTING_PANEL = 1.2f;
        autoResizePanel.UpdatePanel();
    }

    bool rightPanelIsEnable()
    {
        // Any non-zero Z counts as shown.
        if (autoResizePanel.Z_RIGHT_PANEL == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }



    /////////////////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////////////////

    /////////////////////////////////////////////////////////////////////////////////////////////////
    /////GAME STATE//////GAME STATE//////GAME STATE//////GAME STATE//////GAME STATE//////GAME STATE/////
    /////////////////////////////////////////////////////////////////////////////////////////////////

    /////////////////////////////////////////////////////////////////////////////////////////////////
    void SaveGameState()
    {
        // Pauses for the duration of the save and restores the previous pause state afterwards. It
        // writes the player record, then replaces the numbered unit and tower records: old entries
        // 1..count and the count key are deleted before the live objects are written from 1
        // upward.
        bool is_Cursor_Path = isPause;
        isPause = true;
       
        string strKey = dataManager.GenerateKeySave();
        //сохраним юнитов

        string strPlayerData = PlayerDataToString();
        PlayerPrefs.SetString(strKey + STR_PLAYER_DATA, strPlayerData);


        int size = PlayerPrefs.GetInt(strKey + STR_UNIT_ENEMY_COUNT, -1);
        if (size != -1)
        {
            for (int i = 1; i <= size; i++)
            {
                PlayerPrefs.DeleteKey(strKey + STR_UNIT_ENEMY + i.ToString());
            }
            PlayerPrefs.DeleteKey(strKey + STR_UNIT_ENEMY_COUNT);

        }

        // Only live units are saved; deleted ones, removed ones and those with health at or below
        // EPSILON are skipped, and the numbering counts only the records written. The count key is
        // written only when at least one UnitEnemy object exists, so with none it stays deleted
        // and loading finds no units.
        int number = 0;
        GameObject[] unitEnemyObjects = GameObject.FindGameObjectsWithTag("UnitEnemy");
        if (unitEnemyObjects.Length > 0)
        {
            foreach (GameObject unitEnemyObject in unitEnemyObjects)
            {
                if (unitEnemyObject != null)
                {
                    UnitEnemy unitEnemy = unitEnemyObject.GetComponent<UnitEnemy>();

                    if (unitEnemy != null)
                    {
                        if (unitEnemy.isDelete) { continue; }
                        if (unitEnemy.isRemove) { continue; }
                        if (unitEnemy.HealthCurrent <= EPSILON) { continue; }
                        
                        string strUnit = UnitEnemyToString(unitEnemy);
                        if (strUnit.Length > 0)
                        {
                            number++;
                            PlayerPrefs.SetString(strKey + STR_UNIT_ENEMY + number, strUnit);
                        }
                    }
                }
            }

            PlayerPrefs.SetInt(strKey + STR_UNIT_ENEMY_COUNT, number);
        }


        //сохраним башни

        size = PlayerPrefs.GetInt(strKey + STR_TOWER_COUNT, -1);
        if (size != -1)
        {
            for (int i = 1; i <= size; i++)
            {
                PlayerPrefs.DeleteKey(strKey + STR_TOWER + i.ToString());
            }
            PlayerPrefs.DeleteKey(strKey + STR_TOWER_COUNT);

        }

        // Towers marked isDelete, and towers not yet enabled such as one still being dragged, are
        // left out.
        number = 0;
        GameObject[] towerObjects = GameObject.FindGameObjectsWithTag("Tower");
        if (towerObjects.Length > 0)
        {
            foreach (GameObject towerObject in towerObjects)
            {
                if (towerObject != null)
                {
                    Tower tower = towerObject.GetComponent<Tower>();
                    if (tower != null)
                    {
                        if (tower.isDelete) { continue; }
                        if (!tower.isEnable ) { continue; }
                        string strTower = TowerToString(tower);
                        if (strTower.Length > 0)
                        {
                            number++;
                            PlayerPrefs.SetString(strKey + STR_TOWER + number, strTower);
                        }
                    }
                }
            }

            PlayerPrefs.SetInt(strKey + STR_TOWER_COUNT, number);
        }

        isPause = is_Cursor_Path;

    }

    /////////////////////////////////////////////////////////////////////////////////////////////////
    bool LoadGameState()
    {
        // Pauses the tick and blocks the wave loop while restoring. With no player record, or one
        // that fails to parse or belongs to another level or difficulty, the level is restarted
        // and false is returned.
        isPause = true;

        gameLoopBusy = true;

        string strKey = dataManager.GenerateKeySave();
        string strPlayerData = PlayerPrefs.GetString(strKey + STR_PLAYER_DATA, string.Empty);
        if (strPlayerData.Length == 0)
        {
            //возможно данный уровень не завершен
            ButtonClick_RestartLevel();
            return false;
        }
        else
        {
            if (!PlayerDataFromString(strPlayerData))
            {
                ButtonClick_RestartLevel();
                return false;
            }
        }


      


        // Units and towers are recreated from their numbered records up to the stored count. A
        // missing count key means there are none.
        int size = PlayerPrefs.GetInt(strKey + STR_UNIT_ENEMY_COUNT, -1);
        if (size != -1)
        {
            for (int i = 1; i <= size; i++)
            {
                string strUnitEnemy = PlayerPrefs.GetString(strKey + STR_UNIT_ENEMY + i.ToString(), string.Empty);
                if (strUnitEnemy.Length > 0)
                {
                    UnitEnemy item = CreateUnitEnemyFromString(strUnitEnemy);
                    if (item != null)
                    {
                       
                    }
                }
            }
        }

        size = PlayerPrefs.GetInt(strKey + STR_TOWER_COUNT, -1);
        if (size != -1)
        {
            for (int i = 1; i <= size; i++)
            {
                string strTower = PlayerPrefs.GetString(strKey + STR_TOWER + i.ToString(), string.Empty);
                if (strTower.Length > 0)
                {
                    Tower item = CreateTowerFromString(strTower);
                    if (item != null)
                    {
                    }
                }
            }
        }
        // Ends with the game paused: isPause is cleared, then ButtonClick_PAUSE flips it back on
        // and sets the pause sprite.
        isPause = false;
        gameLoopBusy = false;

        ButtonClick_PAUSE();
        return true ;
    }
    /////////////////////////////////////////////////////////////////////////////////////////////////
    string UnitEnemyToString(UnitEnemy unitEnemy)
    {
        // Serialises a live unit as '|'-separated fields, the first being the field count. p
        // starts at 1 for the count itself and rises once per value, reaching 26, which
        // CreateUnitEnemyFromString requires. A dead or removed unit gives an empty string.
        if (unitEnemy.isDelete) { return string.Empty; }
        if (unitEnemy.isRemove) { return string.Empty; }
        if (unitEnemy.HealthCurrent <= EPSILON) { return string.Empty; }
        int p = 1;
        float centerFloatX = unitEnemy.centerFloat.x; p++;
        float centerFloatY = unitEnemy.centerFloat.y; p++;

        float cordX = unitEnemy.transform.position.x; p++;
        float cordY = unitEnemy.transform.position.y; p++;
        float cordZ = unitEnemy.transform.position.z; p++;

        int UnitType = unitEnemy.UnitType; p++;
        bool isAnimated = unitEnemy.isAnimated; p++;
        string imageName = unitEnemy.imageName; p++;
        int flameTimeCounter = unitEnemy.flameTimeCounter; p++;
        int flameTime = unitEnemy.flameTime; p++;
        float flameTimeDamage = unitEnemy.flameTimeDamage; p++;
        int delayCounter = unitEnemy.delayCounter; p++;
        float delayFactorCurrent = unitEnemy.delayFactorCurrent; p++;

        float Velosity = unitEnemy.Velosity; p++;
        int counterAir = unitEnemy.counterAir; p++;


        float TargetCoordinateFloatX = unitEnemy.TargetCoordinateFloat.x; p++;
        float TargetCoordinateFloatY = unitEnemy.TargetCoordinateFloat.y; p++;
        float MaxVelosity = unitEnemy.MaxVelosity; p++;
        int selectedPath = unitEnemy.selectedPath; p++;
        int selectedPathRandom = unitEnemy.selectedPathRandom; p++;
        bool isAir = unitEnemy.isAir; p++;
        int typeSourceUnit = unitEnemy.typeSourceUnit; p++;
        float direction = unitEnemy.direction; p++;
        float HealthCurrent = unitEnemy.HealthCurrent; p++;
        float HealthFull = unitEnemy.HealthFull; p++;


        // The field order here must match the indices read back in CreateUnitEnemyFromString. Text
        // values such as imageName must not contain '|', since an extra field breaks the count.
        string strData = string.Empty;
        strData += p.ToString(); strData += "|";
        strData += centerFloatX.ToString(); strData += "|";
        strData += centerFloatY.ToString(); strData += "|";
        strData += cordX.ToString(); strData += "|";
        strData += cordY.ToString(); strData += "|";
        strData += cordZ.ToString(); strData += "|";
        strData += UnitType.ToString(); strData += "|";
        strData += isAnimated.ToString(); strData += "|";
        strData += imageName; strData += "|";
        strData += flameTimeCounter.ToString(); strData += "|";
        strData += flameTime.ToString(); strData += "|";
        strData += flameTimeDamage.ToString(); strData += "|";
        strData += delayCounter.ToString(); strData += "|";
        strData += delayFactorCurrent.ToString(); strData += "|";
        strData += Velosity.ToString(); strData += "|";
        strData += counterAir.ToString(); strData += "|";

        strData += TargetCoordinateFloatX.ToString(); strData += "|";
        strData += TargetCoordinateFloatY.ToString(); strData += "|";
        strData += MaxVelosity.ToString(); strData += "|";

        strData += selectedPath.ToString(); strData += "|";
        strData += selectedPathRandom.ToString(); strData += "|";
        strData += isAir.ToString(); strData += "|";
        strData += typeSourceUnit.ToString(); strData += "|";
        strData += direction.ToString(); strData += "|";
        strData += HealthCurrent.ToString(); strData += "|";
        strData += HealthFull.ToString();

        return strData;

    }


    /////////////////////////////////////////////////////////////////////////////////////////////////
    UnitEnemy CreateUnitEnemyFromString(string strUnitEnemy)
    {
        // Rejects records whose first field does not equal the number of fields, and accepts only
        // the 26-field layout.
        if (strUnitEnemy.Length == 0) { return null; }

        string[] values = strUnitEnemy.Split('|');
        if (values.Length == 0) { return null; }

        bool isError = false;


        int itemCount = 0;
        // A first field that does not parse leaves itemCount at 0, which never equals the field
        // count, so null is returned.
        if (!int.TryParse(values[0], out itemCount))
        {
            isError = true;
        }
        if (itemCount != values.Length)
        {
            return null;
        }

        if (values.Length == 26)
        {
            float centerFloatX;
            float centerFloatY;

            float cordX;
            float cordY;
            float cordZ;



            int UnitType;
            bool isAnimated;
            string imageName;
            int flameTimeCounter;
            int flameTime;
            float flameTimeDamage;
            int delayCounter;
            float delayFactorCurrent;
            float Velosity;
            int counterAir;
            float TargetCoordinateFloatX;
            float TargetCoordinateFloatY;
            float MaxVelosity;
            int selectedPath;
            int selectedPathRandom;
            bool isAir;
            int typeSourceUnit;
            float direction;
            float HealthCurrent;
            float HealthFull;






            if (!float.TryParse(values[1], out centerFloatX))
            {
                isError = true;
            }
            if (!float.TryParse(values[2], out centerFloatY))
            {
                isError = true;
            }
            if (!float.TryParse(values[3], out cordX))
            {
                isError = true;
            }
            if (!float.TryParse(values[4], out cordY))
            {
                isError = true;
            }
            if (!float.TryParse(values[5], out cordZ))
            {
                isError = true;
            }



            if (!int.TryParse(values[6], out UnitType))
            {
                isError = true;
            }
            if (!bool.TryParse(values[7], out isAnimated))
            {
                isError = true;
            }
            imageName = values[8];
            if (!int.TryParse(values[9], out flameTimeCounter))
            {
                isError = true;
            }
            if (!int.TryParse(values[10], out flameTime))
            {
                isError = true;
            }
            if (!float.TryParse(values[11], out flameTimeDamage))
            {
                isError = true;
            }
            if (!int.TryParse(values[12], out delayCounter))
            {
                isError = true;
            }
            if (!float.TryParse(values[13], out delayFactorCurrent))
            {
                isError = true;
            }
            if (!float.TryParse(values[14], out Velosity))
            {
                isError = true;
            }
            if (!int.TryParse(values[15], out counterAir))
            {
                isError = true;
            }
            if (!float.TryParse(values[16], out TargetCoordinateFloatX))
            {
                isError = true;
            }
            if (!float.TryParse(values[17], out TargetCoordinateFloatY))
            {
                isError = true;
            }
            if (!float.TryParse(values[18], out MaxVelosity))
            {
                isError = true;
            }
            if (!int.TryParse(values[19], out selectedPath))
            {
                isError = true;
            }
            if (!int.TryParse(values[20], out selectedPathRandom))
            {
                isError = true;
            }
            if (!bool.TryParse(values[21], out isAir))
            {
                isError = true;
            }
            if (!int.TryParse(values[22], out typeSourceUnit))
            {
                isError = true;
            }
            if (!float.TryParse(values[23], out direction))
            {
                isError = true;
            }
            if (!float.TryParse(values[24], out HealthCurrent))
            {
                isError = true;
            }
            if (!float.TryParse(values[25], out HealthFull))
            {
                isError = true;
            }



            //создадим юнит из префаба
            var unitEnemy = createUnitEnemy(UnitType, selectedPath, selectedPathRandom );
            // The unit is created with its saved type and route, then its saved state overwrites
            // what Init set. Its rotation is the saved direction in degrees plus 180.
            unitEnemy.transform.eulerAngles = new Vector3(0,0,(direction * 180.0f / M_PI) + 180.0f);
            unitEnemy.centerFloat = new Vector2(centerFloatX, centerFloatY);


            unitEnemy.transform.position = new Vector3(cordX, cordY, cordZ);
            unitEnemy.UnitType = UnitType;
            unitEnemy.isAnimated = isAnimated;
            unitEnemy.imageName = imageName;
            unitEnemy.flameTimeCounter = flameTimeCounter;
            unitEnemy.flameTime = flameTime;
            unitEnemy.flameTimeDamage = flameTimeDamage;
            unitEnemy.delayCounter = delayCounter;
            unitEnemy.delayFactorCurrent = delayFactorCurrent;
            unitEnemy.Velosity = Velosity;
            unitEnemy.counterAir = counterAir;
            unitEnemy.TargetCoordinateFloat = new Vector2(TargetCoordinateFloatX, TargetCoordinateFloatY);
            unitEnemy.MaxVelosity = MaxVelosity;
            unitEnemy.selectedPath = selectedPath;
            unitEnemy.selectedPathRandom = selectedPathRandom;
            unitEnemy.isAir = isAir;
            unitEnemy.typeSourceUnit = typeSourceUnit;
            unitEnemy.direction = direction;
            unitEnemy.HealthCurrent = HealthCurrent;
            unitEnemy.HealthFull = HealthFull;
            setUnitEnemyArray(unitEnemy, unitEnemy.isAir);
            // flameTowerDamage, and animationICESprite when delayCounter is non-zero, run after
            // the fields are restored so they work from the loaded values.
            unitEnemy.flameTowerDamage();
            if (unitEnemy.delayCounter != 0)
            {
                unitEnemy.animationICESprite();
            }

            if (isError)
            {
                return null;
            }

            return unitEnemy;
        }

        return null;
    }



    /////////////////////////////////////////////////////////////////////////////////////////////////
    string TowerToString(Tower tower)
    {
        // Same layout rule as for units: p ends at 21, matching the 21 fields read back. The
        // upgrade label text must not contain '|'.
        if (tower.isDelete) { return string.Empty; }
        if (tower.isRemove) { return string.Empty; }


        int p = 1;

        int UpgradeStage = tower.UpgradeStage; p++;

        float centerFloatX = tower.centerFloat.x; p++;
        float centerFloatY = tower.centerFloat.y; p++;

        float cordX = tower.transform.position.x; p++;
        float cordY = tower.transform.position.y; p++;
        float cordZ = tower.transform.position.z; p++;

        int UnitType = tower.UnitType; p++;


        int counterUpdateProgress = tower.counterUpdateProgress; p++;
        int isUpgrade = tower.isUpgrade; p++;
        int maxUpdateProgress = tower.maxUpdateProgress; p++;

        bool isBusy = tower.isBusy; p++;
        bool isRotate = tower.isRotate; p++;

        int countTimer = tower.countTimer; p++;

        float direction = tower.direction; p++;
        float angleTower = tower.angleTower; p++;
        float spriteAngleTower = tower.spriteAngleTower; p++;

        int FireCounter = tower.FireCounter; p++;

        int currentPipe = tower.currentPipe; p++;

        string UpgradeStatus = tower.labelUpgradeStatus.text; p++;

        int typeSearchTarget = tower.typeSearchTarget; p++;



        // Values are appended through string concatenation in the order CreateTowerFromString
        // reads them, values[1] through values[20].
        string strData = string.Empty;
        strData += p.ToString(); strData += "|";
        strData += UpgradeStage; strData += "|";
        strData += centerFloatX; strData += "|";
        strData += centerFloatY; strData += "|";
        strData += cordX; strData += "|";
        strData += cordY; strData += "|";
        strData += cordZ; strData += "|";
        strData += UnitType; strData += "|";
        strData += counterUpdateProgress; strData += "|";
        strData += isUpgrade; strData += "|";
        strData += maxUpdateProgress; strData += "|";
        strData += isBusy; strData += "|";
        strData += isRotate; strData += "|";
        strData += countTimer; strData += "|";
        strData += direction; strData += "|";
        strData += angleTower; strData += "|";
        strData += spriteAngleTower; strData += "|";
        strData += FireCounter; strData += "|";
        strData += currentPipe; strData += "|";
        strData += UpgradeStatus; strData += "|";
        strData += typeSearchTarget;

        return strData;
    }


    /////////////////////////////////////////////////////////////////////////////////////////////////
    Tower CreateTowerFromString(string strTower)
    {
        // Rebuilds a tower from a 21-field record whose first field equals the field count.
        if (strTower.Length == 0) { return null; }

        string[] values = strTower.Split('|');
        if (strTower.Length == 0) { return null; }
      
        bool isError = false;




        int itemCount = 0;
        if (!int.TryParse(values[0], out itemCount))
        {
            isError = true;
        }
        if (itemCount != values.Length)
        {
            return null;
        }


        int UpgradeStage;
        float centerFloatX;
        float centerFloatY;
        float cordX;
        float cordY;
        float cordZ;
        int UnitType;
        int counterUpdateProgress;
        int isUpgrade;
        int maxUpdateProgress;
        bool isBusy;
        bool isRotate;
        int countTimer;
        float direction;
        float angleTower;
        float spriteAngleTower;
        int FireCounter;
        int currentPipe;
        string UpgradeStatus;
        int typeSearchTarget;






        if (!int.TryParse(values[1], out UpgradeStage))
        {
            isError = true;
        }
        if (!float.TryParse(values[2], out centerFloatX))
        {
            isError = true;
        }
        if (!float.TryParse(values[3], out centerFloatY))
        {
            isError = true;
        }
        if (!float.TryParse(values[4], out cordX))
        {
            isError = true;
        }
        if (!float.TryParse(values[5], out cordY))
        {
            isError = true;
        }
        if (!float.TryParse(values[6], out cordZ))
        {
            isError = true;
        }
        if (!int.TryParse(values[7], out UnitType))
        {
            isError = true;
        }
        if (!int.TryParse(values[8], out counterUpdateProgress))
        {
            isError = true;
        }
        if (!int.TryParse(values[9], out isUpgrade))
        {
            isError = true;
        }
        if (!int.TryParse(values[10], out maxUpdateProgress))
        {
            isError = true;
        }
        if (!bool.TryParse(values[11], out isBusy))
        {
            isError = true;
        }
        if (!bool.TryParse(values[12], out isRotate))
        {
            isError = true;
        }
        if (!int.TryParse(values[13], out countTimer))
        {
            isError = true;
        }
        if (!float.TryParse(values[14], out direction))
        {
            isError = true;
        }
        if (!float.TryParse(values[15], out angleTower))
        {
            isError = true;
        }
        if (!float.TryParse(values[16], out spriteAngleTower))
        {
            isError = true;
        }
        if (!int.TryParse(values[17], out FireCounter))
        {
            isError = true;
        }
        if (!int.TryParse(values[18], out currentPipe))
        {
            isError = true;
        }
        UpgradeStatus = values[19];
        if (!int.TryParse(values[20], out typeSearchTarget))
        {
            isError = true;
        }







        // создадим башню из префаба
        Vector3 cord = new Vector3(cordX, cordY, cordZ);
        // The prefab index again comes from the type code minus 101. Init runs before any saved
        // state is applied.
        var towerObj = (GameObject)Instantiate(TowerPrefab[UnitType - TOWER_TYPE_BASE - 1], cord, Quaternion.identity);
        towerObj.transform.parent = transform;
        var tower = towerObj.GetComponent<Tower>() as Tower;

        tower.UnitType = UnitType;
        tower.mountNumberPrefab = levelData.mountNumberPrefab;
        tower.centerFloat = new Vector2(centerFloatX, centerFloatY);
        tower.transform.position = cord;
        tower.Init();


        // Saved stages above MaxUpgradeValue are clamped. The do-while calls upgradeTower at least
        // once and repeats while the tower's stage is below the saved one, and UpgradeStage is
        // then set to the saved value.
        if (UpgradeStage > tower.MaxUpgradeValue)
        {
            UpgradeStage = tower.MaxUpgradeValue;
        }
        do
        {
            tower.upgradeTower();
        } while (UpgradeStage > tower.UpgradeStage);
        tower.UpgradeStage = UpgradeStage;
        tower.isEnable = true;
        tower.isShowRadius = false;
        // isUpgrade is set free while the radius visuals are rebuilt, then replaced by the saved
        // status together with the progress counters.
        tower.isUpgrade = UPGRADE_STATUS_FREE;
        tower.setTowerRadiusColor(tower.radarSuccess);
        tower.setTowerRadius();
        tower.setTowerBaseRadius();
        tower.counterUpdateProgress = counterUpdateProgress;
        tower.isUpgrade = isUpgrade;
        tower.maxUpdateProgress = maxUpdateProgress;
        tower.isBusy = isBusy;
        tower.isRotate = isRotate;
        tower.countTimer = countTimer;
        tower.currentPipe = currentPipe;

        tower.direction = direction;
        tower.angleTower = angleTower;
        tower.spriteAngleTower = spriteAngleTower;
        tower.FireCounter = FireCounter;
        tower.typeSearchTarget = typeSearchTarget;
        tower.myTransform.eulerAngles = new Vector3(0, 0, tower.spriteAngleTower);
        tower.labelUpgradeStatus.text = UpgradeStatus;
        tower.labelUpgradeStatus.Commit();
        // The tower joins arrayTower so placement checks take it into account.
        setTowerArray(tower);

        if (isError)
        {
            return null;
        }
        return tower;
    }




    /////////////////////////////////////////////////////////////////////////////////////////////////
    string PlayerDataToString()
    {

        // Serialises the level state as 24 '|'-separated fields, count first. The value written in
        // the CountWaves position is levelData.CountPathLevel. The seven RSI values hold
        // currentIndex of paths 0 to 6 in path order, so paths beyond 6 are not stored.
        int p = 1;
        float gameSpeedFloat = this.gameSpeedFloat; p++;
        int HealthCurrent = this.HealthCurrent; p++;
        int MoneyCount = this.MoneyCount; p++;
        int scores = this.scores; p++;
        int gameGlobalTime = this.gameGlobalTime; p++;
        int gameCounter = this.gameCounter; p++;
        int CountWaves = levelData.CountPathLevel; p++;
        int RSI_F = 0; p++;
        int RSI_U = 0; p++;
        int RSI_R = 0; p++;
        int RSI_L = 0; p++;
        int RSI_F_AIR = 0; p++;
        int RSI_U_AIR = 0; p++;
        int RSI_R_AIR = 0; p++;
        int loadedLevel = dataManager.currentlevel; p++;
        int CurrentWave = this.CurrentWave ; p++;
        float isDifficultyLevel = dataManager.levelDifficultyValue ; p++;
        bool isFirstWave = this.isFirstWave ; p++;
        bool isStartNextWave = this.isStartNextWave ; p++;
        bool gameLoopBusy = this.gameLoopBusy ; p++;
        int statusButtonWave = this.statusButtonWave ; p++;
        // The wave and info label texts are stored as they are shown, so neither may contain '|'.
        string wave = label_Wave.text; p++;
        string labelInfo = label_Info.text; p++;

        for (int i = 0; i < levelData.CountPathLevel; i++)
        {
            int currentIndex = levelData.arrayWaves[i].currentIndex;
            switch (i)
            {
                case 0:
                    RSI_F = currentIndex;
                    break;
                case 1:
                    RSI_F_AIR = currentIndex;
                    break;
                case 2:
                    RSI_U = currentIndex;
                    break;
                case 3:
                    RSI_U_AIR = currentIndex;
                    break;
                case 4:
                    RSI_R = currentIndex;
                    break;
                case 5:
                    RSI_R_AIR = currentIndex;
                    break;
                case 6:
                    RSI_L = currentIndex;
                    break;
            }
        }




        
        string strData = string.Empty;
        strData += p.ToString(); strData += "|";
        strData += gameSpeedFloat; strData += "|";
        strData += HealthCurrent; strData += "|";
        strData += MoneyCount; strData += "|";
        strData += scores; strData += "|";
        strData += gameGlobalTime; strData += "|";
        strData += gameCounter; strData += "|";
        strData += CountWaves; strData += "|";
        strData += RSI_F; strData += "|";
        strData += RSI_F_AIR; strData += "|";
        strData += RSI_U; strData += "|";
        strData += RSI_U_AIR; strData += "|";
        strData += RSI_R; strData += "|";
        strData += RSI_R_AIR; strData += "|";
        strData += RSI_L; strData += "|";
        strData += loadedLevel; strData += "|";
        strData += CurrentWave; strData += "|";
        strData += isDifficultyLevel; strData += "|";
        strData += isFirstWave; strData += "|";
        strData += isStartNextWave; strData += "|";
        strData += gameLoopBusy; strData += "|";
        strData += statusButtonWave; strData += "|";
        strData += wave; strData += "|";
        strData += labelInfo;


        return strData;

    }


    /////////////////////////////////////////////////////////////////////////////////////////////////
    bool PlayerDataFromString(string strPlayerData)
    {

        // Reads the 24-field layout; any other field count returns false. A record from another
        // level or difficulty, compared by exact equality, is rejected before anything is applied.
        if (strPlayerData.Length == 0) { return false; }

        string[] values = strPlayerData.Split('|');
        if (values.Length == 0) { return false; }

        bool isError = false;


        int itemCount = 0;
        if (!int.TryParse(values[0], out itemCount))
        {
            isError = true;
        }
        if (itemCount != values.Length)
        {
            return false;
        }

        int RSI_F = 0;
        int RSI_U = 0;
        int RSI_R = 0;
        int RSI_L = 0;
        int RSI_F_AIR = 0;
        int RSI_U_AIR = 0;
        int RSI_R_AIR = 0;

        if (values.Length == 24)
        {
            float gameSpeedFloat;
            int HealthCurrent;
            int MoneyCount;
            int scores;
            int gameGlobalTime;
            int gameCounter;

            int CountWaves;

            int loadedLevel;
            int CurrentWave;
            float isDifficultyLevel;
            bool isFirstWave;
            bool isStartNextWave;
            bool gameLoopBusy;
            int statusButtonWave;
            string wave;
            string labelInfo;




            if (!float.TryParse(values[1], out gameSpeedFloat))
            {
                isError = true;
            }
            if (!int.TryParse(values[2], out HealthCurrent))
            {
                isError = true;
            }
            if (!int.TryParse(values[3], out MoneyCount))
            {
                isError = true;
            }
            if (!int.TryParse(values[4], out scores))
            {
                isError = true;
            }
            if (!int.TryParse(values[5], out gameGlobalTime))
            {
                isError = true;
            }
            if (!int.TryParse(values[6], out gameCounter))
            {
                isError = true;
            }
            if (!int.TryParse(values[7], out CountWaves))
            {
                isError = true;
            }
            if (!int.TryParse(values[8], out RSI_F))
            {
                isError = true;
            }
            if (!int.TryParse(values[9], out RSI_F_AIR))
            {
                isError = true;
            }
            if (!int.TryParse(values[10], out RSI_U))
            {
                isError = true;
            }
            if (!int.TryParse(values[11], out RSI_U_AIR))
            {
                isError = true;
            }
            if (!int.TryParse(values[12], out RSI_R))
            {
                isError = true;
            }
            if (!int.TryParse(values[13], out RSI_R_AIR))
            {
                isError = true;
            }
            if (!int.TryParse(values[14], out RSI_L))
            {
                isError = true;
            }
            if (!int.TryParse(values[15], out loadedLevel))
            {
                isError = true;
            }
            if (!int.TryParse(values[16], out CurrentWave))
            {
                isError = true;
            }
            if (!float.TryParse(values[17], out isDifficultyLevel))
            {
                isError = true;
            }
            if (!bool.TryParse(values[18], out isFirstWave))
            {
                isError = true;
            }
            if (!bool.TryParse(values[19], out isStartNextWave))
            {
                isError = true;
            }
            if (!bool.TryParse(values[20], out gameLoopBusy))
            {
                isError = true;
            }
            if (!int.TryParse(values[21], out statusButtonWave))
            {
                isError = true;
            }

            wave = (values[22]);
            labelInfo = (values[23]);

            if (loadedLevel != dataManager.currentlevel)
            {
                return false;
            }

            if (isDifficultyLevel != dataManager.levelDifficultyValue)
            {
                return false;
            }



            // Restores currentIndex for paths 0 to 6 from the seven RSI fields, in path order.
            for (int i = 0; i < levelData.CountPathLevel; i++)
            {
                switch (i)
                {
                    case 0:
                        levelData.arrayWaves[i].currentIndex = RSI_F;
                        break;
                    case 1:
                        levelData.arrayWaves[i].currentIndex = RSI_F_AIR;
                        break;
                    case 2:
                        levelData.arrayWaves[i].currentIndex = RSI_U;
                        break;
                    case 3:
                        levelData.arrayWaves[i].currentIndex = RSI_U_AIR;
                        break;
                    case 4:
                        levelData.arrayWaves[i].currentIndex = RSI_R;
                        break;
                    case 5:
                        levelData.arrayWaves[i].currentIndex = RSI_R_AIR;
                        break;
                    case 6:
                        levelData.arrayWaves[i].currentIndex = RSI_L;
                        break;
                }
            }

            //speed
            this.gameSpeedFloat = gameSpeedFloat;
            // The saved speed restores both the button sprite and the fixed step: 0.040 s for 1,
            // and 0.020 s for any other value.
            if (this.gameSpeedFloat == 1.0f)
            {
                sprite_ButtonSpeed.spriteId = sprite_ButtonSpeed.GetSpriteIdByName("btn_speed");
                Time.fixedDeltaTime = 0.040f;
            }
            else
            {
                sprite_ButtonSpeed.spriteId = sprite_ButtonSpeed.GetSpriteIdByName("btn_speed_i");
                Time.fixedDeltaTime = 0.020f;
            }




            // Health, score, wave, timers and labels are applied here. The wave button is set
            // straight from statusButtonWave rather than through setButtonNextWave, so a stored
            // status other than 0 or 1 leaves the button as it was.
            this.HealthCurrent = HealthCurrent;
            label_Health.text = "Health " + this.HealthCurrent.ToString();
            label_Health.Commit();

            this.scores = scores;
            this.CurrentWave = CurrentWave;
            this.gameCounter = gameCounter;
            this.gameGlobalTime = gameGlobalTime;
            this.MoneyCount = MoneyCount;
            this.isFirstWave = isFirstWave;
            this.isStartNextWave = isStartNextWave;
           
            this.statusButtonWave = statusButtonWave;
            label_Wave.text = wave;
            label_Wave.Commit();
            label_Info.text = labelInfo;
            label_Info.Commit();

            sprite_ButtonWave.Stop();
            if (this.statusButtonWave == STATUS_BUTTON_WAVE_IS_NONE)
            {
                buttonWave.enabled = false;
                sprite_ButtonWave.spriteId = sprite_ButtonWave.GetSpriteIdByName("btn_wave_i");
            }
            if (this.statusButtonWave == STATUS_BUTTON_WAVE_IS_NEXT_WAVE)
            {
                buttonWave.enabled = true;
                sprite_ButtonWave.spriteId = sprite_ButtonWave.GetSpriteIdByName("btn_wave");
            }


            // Parse failures collected above make the result false, and LoadGameState then
            // restarts the level.
            if (isError)
            {
                return false;
            }


            return true;
        }

        return false;

    }





}
