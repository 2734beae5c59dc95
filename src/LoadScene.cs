/*
 * Prepares and starts a level from a loading scene. It keeps the screen awake and finds the object
 * tagged DataManager, spawning it from a prefab if none exists. It then stretches the background
 * to the camera's view, shows a hint for the current level and requests the scene named after that
 * level. The level number from DataManager drives both the hint and the scene name, so DataManager
 * must be resolved before either is used.
 */
using System;
using UnityEngine;

public class LoadScene : MonoBehaviour
{

    /// <summary>
    /// Instantiated only when no object tagged DataManager is found in the scene.
    /// </summary>
    public GameObject DataManagerPrefab;
    DataManager dataManager;
    public AudioClip SOUND_BUTTON;

    tk2dTextMesh labelInfo;
    tk2dSprite bg;

    void Awake () {
        // Disable SleepTimeout entirely
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    // Use this for initialization
    void Start()
    {        
        labelInfo = GameObject.Find("labelInfo").GetComponent<tk2dTextMesh>();

        // Searching by tag first reuses an existing DataManager rather than creating a second one.
        GameObject dataManagerObject = GameObject.FindGameObjectWithTag("DataManager");

        if (dataManagerObject == null)
        {
            dataManagerObject = Instantiate(DataManagerPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        }

        if (dataManagerObject != null)
        {
            dataManager = dataManagerObject.GetComponent<DataManager>();
        }
        else
        {
            Debug.Log("ERROR: Dont create DataManager Object!");
            // Debug.Break pauses play in the editor so the missing object can be inspected.
            Debug.Break();
        }

        bg = GameObject.Find("BG").GetComponent<tk2dSprite>();
        float orthoHeight = Camera.main.orthographicSize;
        // Width is height times aspect; for example, orthographicSize 5 at aspect 1.6 gives width
        // 8, so the x scale is 8/1.5, about 5.33, and the y scale is 5.
        float orthoWidth = orthoHeight * Camera.main.aspect;                
        bg.scale = new Vector3(orthoWidth/1.5f, orthoHeight, Camera.main.orthographicSize);
        bg.gameObject.isStatic = true;

        string info;
        // Levels 1 to 10 each have a hint, and any other level shows a single space.
        switch (dataManager.currentlevel)
        {
            case 1: info = "Upgrade your turrets to improve their power and firing radius.\nEvery turret has 3 firing modes:\nattack nearest, strongest or weakest targets.";
                break;
            case 2:
                info = "Air raids are introduced in this level. Remember that\nonly the rocket launcher is effective against the air targets.\nTry the new Liquid Nitrogen turret to slow down the enemies.";
                break;
            case 3:
                info = "Try the new Lightning bolt turret to harm several\nenemies at once. This turret has a high shooting rate.";
                break;
            case 4:
                info = "Use the new Flamethrower to damage all enemies in\nthe stream of fire. The enemies will continue to\nlose health as long as they are burning.";
                break;
            case 5:
                info = "The shell of the Mortar has a large blast radius on impact,\nwhich compensates for its low rate of fire.";
                break;

            case 6:
                info = "If you slow down the enemy within the fire range\nof the Mortar, its effectiveness will improve greatly.";
                break;
            case 7:
                info = "Avoid putting the Flamethrower near the Liquid Nitrogen.\nThe Nitrogen will put out fires and\nthe Flamethrower will unfreeze the enemy."

;
                break;
            case 8:
                info = "Try changing your tactics against stronger opponents.";
                break;
            case 9:
                info = "Remember to upgrade your Flamethrower.";
                break;
            case 10:
                info = "All levels with all turrent types\nwill be unlocked after this mission.";
                break;
            default:
                info = " ";
                break;             
        }

        labelInfo.text = info;
        // Commit applies the new text to the tk2d mesh so the label shows it.
        labelInfo.Commit();


        // For example, level 3 loads "GameScene Level 3", so a scene with exactly that name must
        // be in the build.
        Application.LoadLevel("GameScene Level " + dataManager.currentlevel.ToString());
    }

    void Update()
    {
    }
}
