/*
 * Runs the main menu. Start finds or creates the data manager and the main-camera audio sources,
 * starts or stops music and sets the sound and music button sprites from the stored flags, then
 * fits the background to the camera. The button handlers only reset the speed and set
 * StatusButton. Each frame Update spins the ring and, by that state, slides the main panel and the
 * options panel: down to load the level scene, across to options, or back. Escape goes back from
 * options and otherwise saves and quits.
 */
using UnityEngine;

public class MenuScene : MonoBehaviour {
	/// <summary>
	/// Status codes held by StatusButton and currentStatusButton. Update's switch has no case for
	/// DEFAULT_STATUS, so in that state no panel moves.
	/// </summary>
	private const int DEFAULT_STATUS = 0;//обычное состояние
	private const int START_GAME_BUTTON = 1;//нажали на старт
	private const int OPTIONS_BUTTON = 2;//нажали на настройки
	private const int BACK_BUTTON = 3;//нажали на назад
	/// <summary>
	/// Starting speed that every button handler sets before its slide begins.
	/// </summary>
	private const float MaxVelosity = 0.15f;//максимально возможная скорость для анимации главного окна
	
	public static bool IS_DEMO_APP = false;//является ли приложение - демо-версией

	public GameObject DataManagerPrefab;//используется для создания менеджера данных
	DataManager dataManager;//ссылка на менеджер данных
	Transform myTransform;//ссылка на трансформацию для ускорения обращения

	public AudioClip SOUND_BUTTON;//звук при нажатии на кнопку

	//ссылка на кольцо, по которому бежит горящий круг
	tk2dSprite spriteRing;
	GameObject optionsMenu;
	//состояние кнопки: нажата или нет
	int StatusButton;
	//состояние кнопки: в какое окно была нажата кнопка
	int currentStatusButton;
	
	/// <summary>
	/// Units moved per frame. In a slide it starts at 0.15 and Acceleration adds 0.01 each frame,
	/// so the first frame moves 0.16 and frame n moves 0.15 + 0.01n.
	/// </summary>
	float Velosity = 0f;//скорость меню
	float Acceleration = 0.01f;//ускорение меню
	
	tk2dSprite bg;//ссылка на текстуру фона
	
	AudioSource[] audioSourceArray;
	/// <summary>
	/// Drops 0.5 degrees each frame and wraps from 0 back to 360, so one full turn takes 720
	/// frames, about 12 seconds at 60 fps.
	/// </summary>
	float angleI = 360f;//текущий угол поворота кольца
	public static string ITUNES_LINK = "https://play.google.com/store/apps/details?id=com.example.towergame";
	public static string DZ2_ITUNES_LINK = "https://play.google.com/store/apps/details?id=com.example.towergame2";
	
	void Awake()
	{
		// Cached here because Update reads and moves this transform every frame.
		myTransform = this.transform;
		
		Application.targetFrameRate = 60;
		
		Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
	}
	
	// Use this for initialization
	void Start () {
		StatusButton = currentStatusButton = DEFAULT_STATUS;
		Velosity = MaxVelosity;
		Velosity = 0.5f;
		
		spriteRing = GameObject.Find ("Ring").GetComponent<tk2dSprite> ();
		
		optionsMenu = GameObject.Find("OptionsMenu");

		// A DataManager found by its tag is reused. One is made from the prefab only when none is
		// found.
		GameObject dataManagerGameObject = GameObject.FindGameObjectWithTag("DataManager");
		
		if(dataManagerGameObject == null)
		{
			dataManagerGameObject = Instantiate(DataManagerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		}
		
		if(dataManagerGameObject != null)
		{
			dataManager = dataManagerGameObject.GetComponent<DataManager>();
		}
		else
		{
			Debug.Log("ERROR: Dont create DataManager Object!");
			Debug.Break();
		}
		
		// Index 1 of the main camera's sources is the background music, so the camera needs at
		// least two AudioSource components.
		audioSourceArray = Camera.main.GetComponents<AudioSource>();
		
		if(dataManager.isMusic == false)
		{
			audioSourceArray[1].Stop();
		}
		else
		{
			audioSourceArray[1].Play();
		}
		
		dataManager.CheckSound();
		
		
		bg = GameObject.Find("BG").GetComponent<tk2dSprite>();
		
		// orthographicSize is half the view height, so the width is half the height times aspect.
		// For example, size 5 and aspect 1.6 give width 8 and a background x scale of 8/1.5, about
		// 5.33.
		float panelHeight = Camera.main.orthographicSize;
		float panelWidth = panelHeight * Camera.main.aspect;
		
		bg.scale = new Vector3(panelWidth/1.5f, panelHeight, Camera.main.orthographicSize);
		
		bg.gameObject.isStatic = true;
		
		GameObject.Find ("PlateRing").isStatic = true;
		
		// The sprite names come from the stored flag. Commit applies them to the button, and
		// setting spriteId changes the image shown now.
		tk2dButton soundButton = GameObject.Find("Sound_Button").GetComponent<tk2dButton>();
		tk2dSprite spriteSound =  GameObject.Find("Sound_Button").GetComponent<tk2dSprite>();
		if(dataManager.isSound == true)
		{
			soundButton.buttonDownSprite = "sound_on_but_press";
			soundButton.buttonUpSprite = "sound_on_but";
			soundButton.buttonPressedSprite = "sound_on_but";
			
			soundButton.Commit();
			
			spriteSound.spriteId = spriteSound.GetSpriteIdByName("sound_on_but");
		}
		else
		{
			soundButton.buttonDownSprite = "sound_off_but_press";
			soundButton.buttonUpSprite = "sound_off_but";
			soundButton.buttonPressedSprite = "sound_off_but";
			
			soundButton.Commit();
			
			spriteSound.spriteId = spriteSound.GetSpriteIdByName("sound_off_but");
		}
		
		tk2dButton musicButton = GameObject.Find("Music_Button").GetComponent<tk2dButton>();
		tk2dSprite spriteMusic =  GameObject.Find("Music_Button").GetComponent<tk2dSprite>();
		if(dataManager.isMusic == true)
		{
			musicButton.buttonDownSprite = "music_on_but_press";
			musicButton.buttonUpSprite = "music_on_but";
			musicButton.buttonPressedSprite = "music_on_but";
			
			musicButton.Commit();
			
			spriteMusic.spriteId = spriteMusic.GetSpriteIdByName("music_on_but");
		}
		else
		{
			musicButton.buttonDownSprite = "music_off_but_press";
			musicButton.buttonUpSprite = "music_off_but";
			musicButton.buttonPressedSprite = "music_off_but";
			
			musicButton.Commit();
			
			spriteMusic.spriteId = spriteMusic.GetSpriteIdByName("music_off_but");
		}
	}
	
	void Update () {
		if(Input.GetKeyUp(KeyCode.Escape) == true)
		{
			if(currentStatusButton == OPTIONS_BUTTON)
			{
				ButtonClick_Back();
			}
			else
			{
				ButtonClick_ExitGame();
			}
		}
		
		// Runs every frame so the background follows the camera if its size or aspect changes.
		bg = GameObject.Find("BG").GetComponent<tk2dSprite>();
		
		float panelHeight = Camera.main.orthographicSize;
		float panelWidth = panelHeight * Camera.main.aspect;
		
		bg.scale = new Vector3(panelWidth/1.5f, panelHeight, Camera.main.orthographicSize);
				
		{
			angleI -= 0.5f;
			if(angleI <= 0f)
			{
				angleI = 360;
			}
			
			spriteRing.transform.eulerAngles = new Vector3(0,0,angleI);
		}
		
		switch(StatusButton)
		{
		case START_GAME_BUTTON:
			currentStatusButton = START_GAME_BUTTON;
			
			// The main panel slides down, faster each frame, until its local y is 18 or more from
			// zero. Then the state resets and the level scene loads.
			if(Mathf.Abs(myTransform.localPosition.y) < 18f)
			{
				Velosity += Acceleration;
				myTransform.Translate(new Vector3(0f,-Velosity,0f));
			}
			else
			{
				StatusButton = DEFAULT_STATUS;
				Application.LoadLevel("LevelScene");
			}
			break;
			
		case OPTIONS_BUTTON:
			
			currentStatusButton = OPTIONS_BUTTON;
			
			if(Mathf.Abs(myTransform.localPosition.y) < 18f)
			{
				Velosity += Acceleration;
				myTransform.Translate(new Vector3(0,-Velosity,0));
			}
			else
			{
				// With the main panel out of view, the options panel rises while the speed drops
				// by 0.01 a frame. It stops once its local y reaches 0.
				Velosity -= Acceleration;
				optionsMenu.transform.Translate(new Vector3(0,Velosity,0));
				
				if(optionsMenu.transform.localPosition.y >= 0)
				{
					StatusButton = DEFAULT_STATUS;
				}
			}
			
			break;
			
		case BACK_BUTTON:
			
			currentStatusButton = BACK_BUTTON;
			
			// The reverse of the options slide: the options panel leaves first, then the main
			// panel rises until its local y reaches 0.
			if(Mathf.Abs(optionsMenu.transform.localPosition.y) < 18f)
			{
				Velosity += Acceleration;
				optionsMenu.transform.Translate(new Vector3(0f,-Velosity,0f));
			}
			else
			{
				Velosity -= Acceleration;
				myTransform.Translate(new Vector3(0f,Velosity,0f));
				
				if(myTransform.localPosition.y >= 0)
				{
					StatusButton = DEFAULT_STATUS;
				}
			}
			
			break;
		}
	}
	
	void ButtonClick_ExitGame()
	{
		// Saved first, because Application.Quit ends the app.
		dataManager.SaveUserData();
		
		Application.Quit();
	}
	
	/// <summary>
	/// Flips the music flag and the button sprites to the other state and stops or plays audio
	/// source 1. CheckSound runs after the flag changes.
	/// </summary>
	void ButtonClick_Music(GameObject spriteObject)
	{
		tk2dButton buttonMusic = spriteObject.GetComponent<tk2dButton>();
		if(dataManager.isMusic == true)
		{
			buttonMusic.buttonDownSprite = "music_off_but_press";
			buttonMusic.buttonUpSprite = "music_off_but";
			buttonMusic.buttonPressedSprite = "music_off_but";
			
			buttonMusic.Commit();
			
			dataManager.isMusic = false;
			audioSourceArray[1].Stop();
		}
		else
		{
			buttonMusic.buttonDownSprite = "music_on_but_press";
			buttonMusic.buttonUpSprite = "music_on_but";
			buttonMusic.buttonPressedSprite = "music_on_but";
			
			buttonMusic.Commit();
			
			dataManager.isMusic = true;
			audioSourceArray[1].Play();
		}
		dataManager.CheckSound();
	}
	
	/// <summary>
	/// Works like the music toggle but changes only the flag and the sprites, with no audio source
	/// touched here.
	/// </summary>
	void ButtonClick_Sound(GameObject spriteObject)
	{
		tk2dButton buttonSound = spriteObject.GetComponent<tk2dButton>();
		
		if(dataManager.isSound == true)
		{
			buttonSound.buttonDownSprite = "sound_off_but_press";
			buttonSound.buttonUpSprite = "sound_off_but";
			buttonSound.buttonPressedSprite = "sound_off_but";
			
			buttonSound.Commit();
			
			dataManager.isSound = false;
		}
		else
		{
			buttonSound.buttonDownSprite = "sound_on_but_press";
			buttonSound.buttonUpSprite = "sound_on_but";
			buttonSound.buttonPressedSprite = "sound_on_but";
			
			buttonSound.Commit();
			
			dataManager.isSound = true;
		}
		dataManager.CheckSound();
	}
	
	/// <summary>
	/// The options slide starts with speed 0.15, and Update does the moving.
	/// </summary>
	void ButtonClick_Options()
	{
		Velosity = MaxVelosity;
		
		StatusButton = OPTIONS_BUTTON;
	}
	
	void ButtonClick_Back()
	{
		Velosity = MaxVelosity;
		
		StatusButton = BACK_BUTTON;
	}
	
	void ButtonClick_MoreLevels()
	{
		// An analytics custom event records the link before the store page opens.
		string eventName = "ButtonClick_MoreLevels";
		
		var eventData = new System.Collections.Generic.Dictionary<string, object>();
		
		eventData.Add("OpenURL", ITUNES_LINK);
		
		UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent(eventName, eventData);

		Application.OpenURL(ITUNES_LINK);
	}
	
	void ButtonClick_About()
	{
		GameObject aboutGameObject = GameObject.FindGameObjectWithTag("About");
		
		// The About object's z toggles: 0 becomes 0.5, and any other z becomes 0.
		if(aboutGameObject.transform.position.z == 0)
		{
			aboutGameObject.transform.position = new Vector3(aboutGameObject.transform.position.x,aboutGameObject.transform.position.y,0.5f);
		}
		else
		{
			aboutGameObject.transform.position = new Vector3(aboutGameObject.transform.position.x,aboutGameObject.transform.position.y,0.0f);
		}
	}
	
	/// <summary>
	/// Like options, the start slide begins at speed 0.15 and ends in Update with the level load.
	/// </summary>
	void ButtonClick_StartGame()
	{
		Velosity = MaxVelosity;
		
		StatusButton = START_GAME_BUTTON;
	}
	
	void ButtonClick_DZ2()
	{
		// Same flow as ButtonClick_MoreLevels, but with the second store link.
		string eventName = "ButtonClick_DZ2";
		
		var eventData = new System.Collections.Generic.Dictionary<string, object>();
		
		eventData.Add("OpenURL", DZ2_ITUNES_LINK);
		
		UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent(eventName, eventData);

		Application.OpenURL(DZ2_ITUNES_LINK);
	}
}
