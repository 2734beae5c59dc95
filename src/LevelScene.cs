/*
 * Drives a level-select screen whose ten level icons sit 18 units apart in a list that scrolls
 * sideways, together with difficulty, play and continue buttons. Start finds or spawns the shared
 * DataManager and caches scene objects by name or tag. It shows each icon as locked, open or
 * scored from DataManager's levelState and levelScore arrays, then scrolls to the stored
 * currentlevel. Each frame, Update lets a press that lands on an icon drag the list; after release
 * it glides and snaps to the icon nearest the parent's origin and writes that index back to
 * currentlevel. The play, continue and difficulty handlers read and write the same DataManager
 * before the next scene is loaded.
 */
using System;

using UnityEngine;

public class LevelScene : MonoBehaviour
{
    /// <summary>
    /// The three difficulty values are written to dataManager.levelDifficultyValue by the button
    /// handlers, and Start compares the stored value against them to decide which button is shown
    /// pressed.
    /// </summary>
    private const float DifficultyEasy		= 0.6f;
    private const float DifficultyMedium	= 0.8f;
    private const float DifficultyHard		= 1.0f;
    
    /// <summary>
    /// speedTouche scales the per-frame touch delta and speedMouse scales the mouse axis; Start
    /// overwrites both inspector values, setting 0.07 for touch and the 0.8 medium value for the
    /// mouse.
    /// </summary>
    public float speedTouche;
	public float speedMouse;

	public GameObject DataManagerPrefab;
	private DataManager dataManager;
	private Transform myTransform;
	public Vector3 newPos;
	public GameObject[] arrIconObject;
	public Vector3[] truePosList;
	/// <summary>
	/// Subtracted from the glide step each frame while the step is larger than Velosity, so a fast
	/// release slows down gradually.
	/// </summary>
	public float Acceleration = 0.0001f;
	/// <summary>
	/// Minimum glide step after release, and also the tolerance for snapping: the list snaps when
	/// it is within 0.5 units of the target icon.
	/// </summary>
	private float Velosity;
	/// <summary>
	/// Set by every press, whether or not it hits an icon, and cleared only when the list snaps
	/// onto an icon.
	/// </summary>
	private bool isMoved;


	private tk2dSprite buttonSpriteEasy;
	private tk2dSprite buttonSpriteMedium;
	private tk2dSprite buttonSpriteHard;
	public  AudioClip SOUND_BUTTON;
	/// <summary>
	/// Index of the icon nearest the centre, recomputed every frame after release; -1 while the
	/// button is held.
	/// </summary>
	public int iObject = -1;
	private tk2dSprite bg;
	private tk2dSprite[] levelsIconSprite;
	private tk2dTextMesh[] levelsIconLabel;
	private tk2dButton playButton;
	private tk2dSprite playButtonSprite;
	private tk2dButton continueButton;
	private GameObject[] levelsAward;
	private AudioSource[] audioSourceArray;

    int[] LeaderBoard_EASY = { 1003306, 1003336, 1003386, 1003416, 1003446, 1003476, 1003506, 1003576, 1003606, 1003646 };
    int[] LeaderBoard_HARD = { 1003326, 1003376, 1003406, 1003436, 1003466, 1003496, 1003566, 1003596, 1003636, 1003666 };
    int[] LeaderBoard_MEDIUM = { 1003316, 1003356, 1003396, 1003426, 1003456, 1003486, 1003546, 1003586, 1003616, 1003656 };
    /// <summary>
    /// Becomes true once a held press has hit an icon collider, which stops the raycast being
    /// repeated; it is reset on any frame without the button held.
    /// </summary>
    private bool isClickIcon;
    /// <summary>
    /// List position at the moment the drag started; after release its sign relative to the current
    /// position chooses the glide direction.
    /// </summary>
    private Vector3 startLevelList;

	// Use this for initialization
	void Awake()
	{
		myTransform = transform;
		isMoved = false;
		Application.targetFrameRate = 60;
		// -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen on while this scene runs.
		Screen.sleepTimeout = -1;
	}

	void Start()
	{
		myTransform = transform;
        speedMouse = DifficultyMedium;
        speedTouche = 0.07f;
		speedTouche = 0.07f;
		
		// A DataManager that already exists under its tag is reused, so state carried from earlier
		// scenes survives; the prefab is instantiated only when no such object is found.
		GameObject dataManagerObj = GameObject.FindGameObjectWithTag("DataManager");
		
		if(dataManagerObj == null)
		{
			dataManagerObj = Instantiate(DataManagerPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
		}
		
		if(dataManagerObj != null)
		{
			dataManager = (DataManager) dataManagerObj.GetComponent(typeof(DataManager));
		}
		else
		{
			UnityEngine.Debug.Log("ERROR: Dont create DataManager Object!");
			Debug.Break();
		}

		// The music is taken to be the second AudioSource on the main camera, so the camera needs
		// at least two of them.
		audioSourceArray = Camera.main.GetComponents<AudioSource>();
		if(!dataManager.isMusic)
		{
			audioSourceArray[1].Stop();
		}else{
			audioSourceArray[1].Play();
		}
		
		dataManager.CheckSound();

		Velosity = 0.5f;

		GameObject gm;
        gm = GameObject.Find("Easy_Button");
        buttonSpriteEasy = gm.GetComponent<tk2dSprite>();

		gm = GameObject.Find("Medium_Button");
		buttonSpriteMedium = gm.GetComponent<tk2dSprite>();

		gm = GameObject.Find("Hard_Button");
		buttonSpriteHard = gm.GetComponent<tk2dSprite>();

		gm = GameObject.FindGameObjectWithTag("PlayButton");
		playButton = gm.GetComponent<tk2dButton>();
		playButtonSprite = gm.GetComponent<tk2dSprite>();

		gm = GameObject.FindGameObjectWithTag("ContinueButton");
		continueButton = gm.GetComponent<tk2dButton>();

		levelsAward = new GameObject[10];
		levelsAward[0] = GameObject.Find("SpriteAward01");
		levelsAward[1] = GameObject.Find("SpriteAward02");
		levelsAward[2] = GameObject.Find("SpriteAward03");
		levelsAward[3] = GameObject.Find("SpriteAward04");
		levelsAward[4] = GameObject.Find("SpriteAward05");
		levelsAward[5] = GameObject.Find("SpriteAward06");
		levelsAward[6] = GameObject.Find("SpriteAward07");
		levelsAward[7] = GameObject.Find("SpriteAward08");
		levelsAward[8] = GameObject.Find("SpriteAward09");
		levelsAward[9] = GameObject.Find("SpriteAward10");

		
		arrIconObject = new GameObject[10];
		arrIconObject[0] = GameObject.Find("Level01_Button");
		arrIconObject[1] = GameObject.Find("Level02_Button");
		arrIconObject[2] = GameObject.Find("Level03_Button");
		arrIconObject[3] = GameObject.Find("Level04_Button");
		arrIconObject[4] = GameObject.Find("Level05_Button");
		arrIconObject[5] = GameObject.Find("Level06_Button");
		arrIconObject[6] = GameObject.Find("Level07_Button");
		arrIconObject[7] = GameObject.Find("Level08_Button");
		arrIconObject[8] = GameObject.Find("Level09_Button");
		arrIconObject[9] = GameObject.Find("Level10_Button");

		levelsIconSprite = new tk2dSprite[10];
		levelsIconSprite[0] = GameObject.Find("SpriteIcon01").GetComponent<tk2dSprite>();
		levelsIconSprite[1] = GameObject.Find("SpriteIcon02").GetComponent<tk2dSprite>();
		levelsIconSprite[2] = GameObject.Find("SpriteIcon03").GetComponent<tk2dSprite>();
		levelsIconSprite[3] = GameObject.Find("SpriteIcon04").GetComponent<tk2dSprite>();
		levelsIconSprite[4] = GameObject.Find("SpriteIcon05").GetComponent<tk2dSprite>();
		levelsIconSprite[5] = GameObject.Find("SpriteIcon06").GetComponent<tk2dSprite>();
		levelsIconSprite[6] = GameObject.Find("SpriteIcon07").GetComponent<tk2dSprite>();
		levelsIconSprite[7] = GameObject.Find("SpriteIcon08").GetComponent<tk2dSprite>();
		levelsIconSprite[8] = GameObject.Find("SpriteIcon09").GetComponent<tk2dSprite>();
		levelsIconSprite[9] = GameObject.Find("SpriteIcon10").GetComponent<tk2dSprite>();

		levelsIconLabel = new tk2dTextMesh[10];
		levelsIconLabel[0] = GameObject.Find("labelHighScore01").GetComponent<tk2dTextMesh>();
		levelsIconLabel[1] = GameObject.Find("labelHighScore02").GetComponent<tk2dTextMesh>();
		levelsIconLabel[2] = GameObject.Find("labelHighScore03").GetComponent<tk2dTextMesh>();
		levelsIconLabel[3] = GameObject.Find("labelHighScore04").GetComponent<tk2dTextMesh>();
		levelsIconLabel[4] = GameObject.Find("labelHighScore05").GetComponent<tk2dTextMesh>();
		levelsIconLabel[5] = GameObject.Find("labelHighScore06").GetComponent<tk2dTextMesh>();
		levelsIconLabel[6] = GameObject.Find("labelHighScore07").GetComponent<tk2dTextMesh>();
		levelsIconLabel[7] = GameObject.Find("labelHighScore08").GetComponent<tk2dTextMesh>();
		levelsIconLabel[8] = GameObject.Find("labelHighScore09").GetComponent<tk2dTextMesh>();
		levelsIconLabel[9] = GameObject.Find("labelHighScore10").GetComponent<tk2dTextMesh>();

        // Level 1 is forced open before the loop runs, so the first icon is never shown as locked.
        dataManager.levelState[0] = 1;
		// A locked state shows the lock sprite with "CLOSE". An open level with a non-zero score
		// shows the score and puts levelHealth in the award label. An open level with a zero score
		// shows "OPEN".
		for(int i = 0; i < levelsIconSprite.Length; i++)
		{
			if(dataManager.levelState[i] == 0)
			{
				levelsIconSprite[i].spriteId = levelsIconSprite[i].GetSpriteIdByName("lock_icon");

				levelsIconLabel[i].text = "CLOSE";
				
				// Locked and unscored levels have their award object moved to local (0, 0, 1)
				// instead of staying where it was placed in the scene.
				levelsAward[i].transform.localPosition = new Vector3(0, 0, 1);
			}else{
				levelsIconSprite[i].spriteId = levelsIconSprite[i].GetSpriteIdByName("map_border");
				if(dataManager.levelScore[i] != 0)
				{
					levelsIconLabel[i].text = dataManager.levelScore[i].ToString();
					
					tk2dTextMesh tmp = levelsAward[i].GetComponentInChildren<tk2dTextMesh>();
					if(tmp != null)
					{
						tmp.text = dataManager.levelHealth[i].ToString();
						tmp.Commit();
					}
				}else{

					levelsIconLabel[i].text = "OPEN";
					
					levelsAward[i].transform.localPosition = new Vector3(0, 0, 1);
				}

			}
			
			levelsIconLabel[i].Commit();

		}
		

		truePosList = new Vector3[10];
		
		bg = GameObject.Find("BG").GetComponent<tk2dSprite>();

		// Half the view height and width of the orthographic camera; for example, a size of 5 at a
		// 16:9 aspect gives w ≈ 8.89, so the background gets an x scale of about 5.93.
		float h = Camera.main.orthographicSize;
		float w = h * Camera.main.aspect;
	
		bg.scale = new Vector3(w/1.5f, h, Camera.main.orthographicSize);
		bg.gameObject.isStatic = true;

	    // The float.Epsilon comparisons only match values stored exactly as these constants; only
	    // one branch can match, and if none does, no button is highlighted.
	    if(Math.Abs(dataManager.levelDifficultyValue - DifficultyEasy) < float.Epsilon)
	    {
	    	ButtonClick_Easy();
	    }

        if (Math.Abs(dataManager.levelDifficultyValue - DifficultyHard) < float.Epsilon)
	    {
	    	ButtonClick_Hard();
	    }

        if (Math.Abs(dataManager.levelDifficultyValue - DifficultyMedium) < float.Epsilon)
	    {
	    	ButtonClick_Medium();
	    }

		startLevelList = new Vector3(0,0,0);

		// Icons are 18 units apart, so level 1 puts the list at x 0 and level 10 puts it at x
		// -162.
		myTransform.localPosition = new Vector3(-((dataManager.currentlevel-1) * 18), 0f, myTransform.localPosition.z);

        setPlayButton(dataManager.checkSaveStateData());
	}

	/// <summary>
	/// Shows the continue button only when DataManager reports saved state data.
	/// </summary>
	private void setPlayButton(bool isContinute)
	{
		if(isContinute == false)
		{
			continueButton.gameObject.SetActive(false);
		}else{
			continueButton.gameObject.SetActive(true);
		}
	}


	private void Update()
	{
		// Escape leaves for the menu scene before any other input is processed that frame.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			ButtonClick_ExitGame();
			return;
		}
		bool tmpCapturFlag = false;
		
		// With exactly four touches, any one that began this frame unlocks the current level if it
		// is locked. Holding keys 1 to 4 together below does the same.
		if(Input.touchCount == 4)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Began)
			{
				tmpCapturFlag = true;
			}

			if(Input.GetTouch(1).phase == TouchPhase.Began)
			{
				tmpCapturFlag = true;
			}

			if(Input.GetTouch(2).phase == TouchPhase.Began)
			{
				tmpCapturFlag = true;
			}

			if(Input.GetTouch(3).phase == TouchPhase.Began)
			{
				tmpCapturFlag = true;
			}
			
			if(tmpCapturFlag && dataManager.levelState[dataManager.currentlevel - 1] == 0 )
			{
				dataManager.levelState[dataManager.currentlevel - 1] = 1;
				levelsIconSprite[dataManager.currentlevel - 1].spriteId = levelsIconSprite[dataManager.currentlevel - 1].GetSpriteIdByName("map_border");
				
				levelsIconLabel[dataManager.currentlevel-1].text = ("OPEN");
				
				levelsIconLabel[dataManager.currentlevel-1].Commit();
			}
		}

		if(Input.GetKey(KeyCode.Alpha1) && Input.GetKey(KeyCode.Alpha2) && Input.GetKey(KeyCode.Alpha3) && Input.GetKey(KeyCode.Alpha4))
		{
			tmpCapturFlag = true;
		}
		
		if(tmpCapturFlag && dataManager.levelState[dataManager.currentlevel - 1] == 0 )
		{
			dataManager.levelState[dataManager.currentlevel - 1] = 1;
			levelsIconSprite[dataManager.currentlevel - 1].spriteId = levelsIconSprite[dataManager.currentlevel - 1].GetSpriteIdByName("map_border");
			
			levelsIconLabel[dataManager.currentlevel-1].text = ("OPEN");
			levelsIconLabel[dataManager.currentlevel-1].Commit();
		}


		// While the button is held, the list follows the drag horizontally; newPos is cleared
		// first so a frame with no movement leaves a step of zero.
		if(Input.GetMouseButton(0))
		{
		    newPos = new Vector3(0, 0, 0);
            isMoved = true;
            iObject = -1;
			// Drag speed is scaled for screens wider than 800 pixels: 1600 px gives 0.5. Narrower
			// screens, or a width of zero that gives infinity, fall back to 1.
			float scale = 800f/Screen.width;
			
			if(float.IsNaN(scale) || float.IsInfinity(scale))
			{
				scale = 1;
			}
			if(scale > 1)
			{
				scale = 1;
			}
			
			// Until a press hits an icon, each held frame raycasts against every icon collider and
			// records the list position as the drag start; a press that misses every icon never
			// drags.
			if(!isClickIcon)
			{
				for(int i = 0; i < arrIconObject.Length; i++)
				{
					BoxCollider collider = arrIconObject[i].GetComponent<BoxCollider>();
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;
					isClickIcon = collider.Raycast(ray, out hit, 10e7f);
					if(isClickIcon)
					{
						break;
					}
				}

				startLevelList = myTransform.localPosition;
			}

			if(!isClickIcon)
			{
				return;
			}

			// A single moving touch uses the frame-normalised touch delta, more than one touch
			// ignores the frame, and no touches means mouse input through the "Mouse X" axis.
			if(Input.touchCount == 1)
			{
				if(Input.touchCount > 0)
				{
					if(Input.GetTouch(0).phase == TouchPhase.Moved)
					{
						Vector2 tempDelta = FixTouchDelta(Input.GetTouch(0));
						newPos = new Vector3(tempDelta.x, tempDelta.y, 0) * speedTouche * scale; 
					}
				}
			}else if(Input.touchCount > 1)
			{
				return;
			}else{
				newPos = new Vector3(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"), 0) * speedMouse * scale;
			}
			
			// Each icon sits half a spacing inside these limits, -162 - 9 = -171 and 0 + 9 = 9, so
			// a step that would reach either limit is dropped.
			if(myTransform.localPosition.x + newPos.x <= -171 || myTransform.localPosition.x + newPos.x >= 9)
			{
			    newPos.x = 0;
			}

			myTransform.Translate(newPos.x, 0, 0);
		}else{
            isClickIcon = false;
			// On release, or when no step is pending, a glide slower than Velosity is raised to
			// 0.5 in the direction of the drag. Ending left of the start gives -0.5.
			if(Input.GetMouseButtonUp(0) || newPos.x == 0)
			{
				float tmp = myTransform.localPosition.x - startLevelList.x; 

				float newPosAbs = Mathf.Abs(newPos.x);
				if(newPosAbs < Velosity)
				{
					if(tmp < 0)
					{
						newPos.x = -1*Velosity;
					}else{
						newPos.x = Velosity;
					}
				}
			}


			// The nearest icon is recomputed every gliding frame and stored as currentlevel, so
			// the level shown as selected follows the list while it moves.
			if(isMoved == true)
			{
                iObject = GetNumberObjectCenterIcon();
				dataManager.currentlevel = iObject+1;
				
				// A step that would cross either end limit is replaced by +Velosity.
				if(myTransform.localPosition.x + newPos.x <= -171)
				{
					newPos.x = Velosity;
				}
				
			    if(myTransform.localPosition.x + newPos.x >= 9)
				{
					newPos.x = Velosity;
				}

                // Above Velosity, the step shrinks toward zero by Acceleration per frame; once it
                // is at or below Velosity, the snapping branch takes over.
                if (Mathf.Abs(newPos.x) > Velosity)
                {
                    if (newPos.x < 0)
                    {
                        newPos.x += Acceleration;
                    }
                    else
                    {
                        newPos.x -= Acceleration;
                    }

                    myTransform.Translate(newPos.x, 0, 0);
                }
                else
                {
                    // Target offset of the nearest icon. For example, releasing at x -40 with a
                    // step of -0.5 targets index 2 at 36; the list keeps stepping left until index
                    // 3 becomes nearest once it passes -45, then snaps to -54 when |x| falls
                    // between 53.5 and 54.5.
                    float nomberIconCustomer = iObject*18;
                    float a = Mathf.Abs(myTransform.localPosition.x);
					
                    // The snap sets the exact position, ends the motion and refreshes the continue
                    // button.
                    if (a > nomberIconCustomer - Velosity && a < nomberIconCustomer + Velosity)
                    {
                        myTransform.localPosition = new Vector3(-1*iObject*18, 0, myTransform.localPosition.z);
                        isMoved = false;
                        setPlayButton(dataManager.checkSaveStateData());
                    }
                    else if (myTransform.localPosition.x + newPos.x <= -171)
                    {
                        myTransform.Translate(-newPos.x, 0, 0);
                    }
                    else if (myTransform.localPosition.x + newPos.x > 0)
                    {
                        newPos.x = Mathf.Abs(newPos.x);
                        myTransform.Translate(-newPos.x, 0, 0);
                    }
                    else
                    {
                        myTransform.Translate(newPos.x, 0, 0);
                    }
                }
			}
		}
	}

	/// <summary>
	/// Fixes the touch delta so that the input is platform independent.
	/// </summary>
	/// <returns>The touch delta.</returns>
	/// <param name="aT">Touch input.</param>
	public static Vector2 FixTouchDelta(Touch aT)
	{
		// Rescales the touch movement to the length of this frame. A 1/60 s frame with a touch
		// delta time of 1/30 s gives 0.5. A zero touch time gives infinity or NaN, and the factor
		// falls back to 1.
		float inv = Time.deltaTime / aT.deltaTime;
		
		if(float.IsNaN(inv) || float.IsInfinity(inv))
		{
			inv = 1;
		}
		
		return aT.deltaPosition * inv;
	}

    /// <summary>
    /// Measures each icon's world x offset from this object's parent and returns the index with the
    /// smallest absolute offset. Offsets are kept in truePosList. If no icon is within 172 units,
    /// it returns -1, which makes currentlevel 0.
    /// </summary>
    private int GetNumberObjectCenterIcon()
    {
        float deltaX = 172f;
        int iMin = -1;
        for (int i = 0; i < arrIconObject.Length; i++)
        {
            Vector3 position = arrIconObject[i].transform.position - this.transform.parent.position;
            truePosList[i] = position;
            if (Mathf.Abs(deltaX) > Mathf.Abs(position.x))
            {
                iMin = i;
                deltaX = position.x;
            }
        }
        return iMin;
    }

	private void ButtonClick_ExitGame()
	{
		Application.LoadLevel("MenuScene");
	}
	
	private void ButtonClick_PlayGame()
	{
		dataManager.isLoadGame = false;
		LoadGame();
	}
	
	/// <summary>
	/// Locked levels do nothing. Otherwise user data is saved through SendMessage, the music is
	/// stopped when the camera has exactly two sources, and the loading scene is opened.
	/// </summary>
	private void LoadGame()
	{
		// In the demo build, choosing level 3 or above opens the store link and quits instead of
		// loading.
		if(MenuScene.IS_DEMO_APP)
		{
			if(dataManager.currentlevel > 2)
			{
				Application.OpenURL(MenuScene.ITUNES_LINK);
				Application.Quit();
				return;
			}
			if(dataManager.levelState[dataManager.currentlevel - 1] != 0)
			{
				 dataManager.SendMessage ("SaveUserData");
				AudioSource[] tmpSoundList = GameObject.FindGameObjectWithTag("MainCamera").GetComponents<AudioSource>();
				
				if(tmpSoundList != null && tmpSoundList.Length == 2)
					tmpSoundList[1].Stop();
				
				Application.LoadLevel("LoadScene");
			}
			
		}else{
			if(dataManager.levelState[dataManager.currentlevel - 1] != 0)
			{
				 dataManager.SendMessage ("SaveUserData");
				AudioSource[] tmpSoundList = GameObject.FindGameObjectWithTag("MainCamera").GetComponents<AudioSource>();
				
				if(tmpSoundList != null && tmpSoundList.Length == 2)
					tmpSoundList[1].Stop();
				
				Application.LoadLevel("LoadScene");
			}
		}
	}
	
	/// <summary>
	/// Sets isLoadGame to true, which marks the load as a resume, but only when saved state exists;
	/// otherwise the click does nothing.
	/// </summary>
	private void ButttonClick_Continue()
	{
		if(dataManager.checkSaveStateData())
		{
			dataManager.isLoadGame = true;
			LoadGame();
		}
	}
	
    /// <summary>
    /// Each difficulty handler stores its value, shows its own button pressed and the other two
    /// released, then checks the saved state again to update the continue button.
    /// </summary>
    private void ButtonClick_Easy()
    {
        dataManager.levelDifficultyValue = DifficultyEasy;

        buttonSpriteEasy.spriteId = buttonSpriteEasy.GetSpriteIdByName("easy_but_press");
        buttonSpriteMedium.spriteId = buttonSpriteMedium.GetSpriteIdByName("medium_but");
        buttonSpriteHard.spriteId = buttonSpriteHard.GetSpriteIdByName("hard_but");

        setPlayButton(dataManager.checkSaveStateData());
    }

    private void ButtonClick_Medium()
    {
        dataManager.levelDifficultyValue = DifficultyMedium;

        buttonSpriteEasy.spriteId = buttonSpriteEasy.GetSpriteIdByName("easy_but");
        buttonSpriteMedium.spriteId = buttonSpriteMedium.GetSpriteIdByName("medium_but_press");
        buttonSpriteHard.spriteId = buttonSpriteHard.GetSpriteIdByName("hard_but");

        setPlayButton(dataManager.checkSaveStateData());
    }

    private void ButtonClick_Hard()
    {
        dataManager.levelDifficultyValue = DifficultyHard;

        buttonSpriteEasy.spriteId = buttonSpriteEasy.GetSpriteIdByName("easy_but");
        buttonSpriteMedium.spriteId = buttonSpriteMedium.GetSpriteIdByName("medium_but");
        buttonSpriteHard.spriteId = buttonSpriteHard.GetSpriteIdByName("hard_but_press");
        setPlayButton(dataManager.checkSaveStateData());
    }
}
