/*
 * Holds player settings and per-level progress for 20 levels, persists them in PlayerPrefs, and
 * stays alive across scene loads. Awake sets defaults and then either writes them as the first
 * save or loads the stored values, using the presence of the difficulty key as the marker.
 * LoadUserData and SaveUserData read and write one key per setting plus three numbered keys per
 * level. A pipe-and-dash string format encodes and decodes the same data. A key built from
 * difficulty and current level identifies a saved game state in PlayerPrefs.
 */
using UnityEngine;
using System;

public class DataManager : MonoBehaviour {
	
	//--------------------------
	private const char STR_SPLIT_A = '-';
	private const char STR_SPLIT_B = '_';
	private const string STR_EStartUp = "EStartUp";
	//--------------------------

	//----------------------------
	private const string STR_PLAYER_DATA_GPS = "PD_1_GPS";
	private const string STR_PLAYER_DATA = "PD_1";
	
	private string OldPathFileData;
	private string PathFileData = "/UserData.bin";
	private string PathFileGameStateData = "/GameSaveData.bin";

	//---------------------------------
	private const string STR_isAllOpenLevels = "isAOL";
	private const string STR_levelDifficultyValue = "lDV";
	private const string STR_isMusic = "isM";
	private const string STR_isSound = "isS";
	private const string STR_isGPS = "isGPS";
	private const string STR_currentlevel = "clvl";
	private const string STR_languageDataIndex = "lDI";

	private const string STR_levelState = "lSt";
	private const string STR_levelScore = "lSc";
	private const string STR_levelHealth = "lHe";

	private const string STR_levelScoreEasy = "lScE";
	private const string STR_levelScoreMedium = "lScM";
	private const string STR_levelScoreHard = "lScH";

	private const string STR_levelHealthEasy = "lHeE";
	private const string STR_levelHealthMedium = "lHeM";
	private const string STR_levelHealthHard = "lHeH";

	private const string STR_levelAwardEasy = "lAwE";
	private const string STR_levelAwardMedium = "lAwM";
	private const string STR_levelAwardHard = "lAwH";
	//-------------------------------------

	private const string STR_gameTimeEasy = "gTimeE";
	private const string STR_gameTimeMedium = "gTimeM";
	private const string STR_gameTimeHard = "gTimeH";

	
	public const int MAX_TOWERS = 100;
	private const int MAX_COUNT_LEVELS_IN_GAME = 20;
	
	/// <summary>
	/// Difficulty is stored as one of these multipliers, and GenerateKeySave compares against them
	/// exactly.
	/// </summary>
	private const float DifficultyEasy = 0.6f;
	private const float DifficultyMedium = 0.8f;
	private const float DifficultyHard = 1f;
	
	public bool isAllOpenLevels;
	public float levelDifficultyValue;
	public bool isMusic;
	public bool isSound;
	
	public bool isHD;
	
	public int currentlevel;
	
	//------------------
	public int[] levelState;
	public int[] levelScore;
	public int[] levelHealth;
	//-------------------------
	
	
	public bool isLoadGame;
	
	
	void Awake()
	{
		currentlevel = 1;

		isHD = true;
		
		isMusic = true;
		isSound = true;
		levelDifficultyValue = DifficultyMedium;
		isAllOpenLevels = false;

		levelState = new int[MAX_COUNT_LEVELS_IN_GAME];
		levelScore = new int[MAX_COUNT_LEVELS_IN_GAME];
		levelHealth = new int[MAX_COUNT_LEVELS_IN_GAME];
		for(int i=0; i<MAX_COUNT_LEVELS_IN_GAME; i++)
		{
			levelState[i] = 0;
			levelScore[i] = 0;
			levelHealth[i] = 0;
		}

		// Index 0 is always unlocked, and indexes 1 and 2 as well outside the demo; LoadUserData
		// later replaces every entry with its stored value or 0.
		levelState[0] = 1;
		if(!MenuScene.IS_DEMO_APP)
		{
			levelState[1] = 1;
			levelState[2] = 1;
		}

		// The difficulty key marks an earlier save: on the first run the defaults are written, and
		// on later runs they are read back.
		if(!PlayerPrefs.HasKey(STR_levelDifficultyValue))
		{
			SaveUserData();
		}
		else
		{
			LoadUserData();
		}
		
		Application.targetFrameRate = 60;
		
		// A 40 ms physics step, which is 25 fixed updates per second.
		Time.fixedDeltaTime = 0.040f;
		
		
		// Kept across scene loads, so one instance carries the settings between scenes.
		DontDestroyOnLoad(gameObject);
	}//End OnAwake()
	/// <summary>
	/// Applies the settings to what the main camera is playing: its looped sources are the music,
	/// the others the effects and voices.
	/// </summary>
	public void CheckSound()
	{
		foreach(AudioSource source in Camera.main.GetComponents<AudioSource>())
		{
			// Looped sources stop when music is off and all others stop when sound is off; this
			// method never calls Play.
			if(source.loop ? !isMusic : !isSound)
				source.Stop();
		}
	}
		
	public void LoadUserData()
	{

		// Missing keys fall back to the same defaults that Awake sets.
		levelDifficultyValue = PlayerPrefs.GetFloat(STR_levelDifficultyValue, DifficultyMedium);
		currentlevel = PlayerPrefs.GetInt(STR_currentlevel, 1);
		
		if(PlayerPrefs.GetInt(STR_isAllOpenLevels, 0) == 1)
			isAllOpenLevels = true;
		else
			isAllOpenLevels = false;
		
		if(PlayerPrefs.GetInt(STR_isMusic, 1) == 1)
			isMusic = true;
		else
			isMusic = false;

		if(PlayerPrefs.GetInt(STR_isSound, 1) == 1)
			isSound = true;
		else
			isSound = false;


		//-------------------------------
				
		for(int i=0; i<MAX_COUNT_LEVELS_IN_GAME; i++)
		{
			// Per-level keys are the prefix plus the index, for example lSt0 through lSt19.
			levelState[i] = PlayerPrefs.GetInt(STR_levelState + i.ToString(), 0);
			levelScore[i] = PlayerPrefs.GetInt(STR_levelScore + i.ToString(), 0);
			levelHealth[i] = PlayerPrefs.GetInt(STR_levelHealth + i.ToString(), 0);
		}
		//------------------------

		
	}//End LoadUserData()
	
	public void SaveUserData()
	{
		
		PlayerPrefs.SetFloat(STR_levelDifficultyValue, levelDifficultyValue);
		PlayerPrefs.SetInt(STR_currentlevel, currentlevel);
		
		if(isAllOpenLevels)
			PlayerPrefs.SetInt(STR_isAllOpenLevels, 1);
		else
			PlayerPrefs.SetInt(STR_isAllOpenLevels, 0);

		if(isMusic)
			PlayerPrefs.SetInt(STR_isMusic, 1);
		else
			PlayerPrefs.SetInt(STR_isMusic, 0);
		
		if(isSound)
			PlayerPrefs.SetInt(STR_isSound, 1);
		else
			PlayerPrefs.SetInt(STR_isSound, 0);
		
		
		
		//--------------
		
		for(int i=0; i<MAX_COUNT_LEVELS_IN_GAME; i++)
		{
			PlayerPrefs.SetInt(STR_levelState + i.ToString(), levelState[i]);
			PlayerPrefs.SetInt(STR_levelScore + i.ToString(), levelScore[i]);
			PlayerPrefs.SetInt(STR_levelHealth + i.ToString(), levelHealth[i]);
		}
		//------------------------

		
		PlayerPrefs.Save(); //сохраянет настройки пользователя
	}//End SaveUserData()


	/// <summary>
	/// The leading counter always ends at 5. The output looks like "5|False|0.8|True|True|1|", then
	/// '-', then 20 '|'-joined states, '_', the scores, '_' and the healths.
	/// </summary>
	private string UserDataToString()
	{
		int iASave = 1;
		
		bool isAOL = isAllOpenLevels;
		iASave++;
		float lDV = levelDifficultyValue;
		bool isMx = isMusic;
		iASave++;
		bool isSx = isSound;
		iASave++;
		int clvl = currentlevel;
		iASave++;
		
		string sData = string.Empty;
		sData += iASave.ToString() + "|";
		sData += isAOL + "|";
		sData += lDV + "|";
		sData += isMx + "|";
		sData += isSx + "|";
		sData += clvl + "|";
		

		string sSt = string.Empty;
		string sSc = string.Empty;
		string sHe = string.Empty;

		for(int i=0; i<MAX_COUNT_LEVELS_IN_GAME; i++)
		{
			sSt += levelState[i].ToString();
			if(i<(MAX_COUNT_LEVELS_IN_GAME-1)) sSt += "|";
			sSc += levelScore[i].ToString();
			if(i<(MAX_COUNT_LEVELS_IN_GAME-1)) sSc += "|";
			sHe += levelHealth[i].ToString();
			if(i<(MAX_COUNT_LEVELS_IN_GAME-1)) sHe += "|";
		}
		
		sData += STR_SPLIT_A;
		sData += sSt;
		sData += STR_SPLIT_B;
		sData += sSc;
		sData += STR_SPLIT_B;
		sData += sHe;
		
		return sData;
	}//End of UserDataToString()



	private void UserDataFromString(string sData)
	{
		// The '-' split separates the settings from the level data; with fewer than two parts,
		// nothing changes.
		string[] splitSD = sData.Split(STR_SPLIT_A);
		if(splitSD.Length < 2)
		{
			return;
		}
		
		int iq = 0;
		float fq = 0;
		
		bool bq = false;
		
		// Field 0, the counter, is skipped. Fields 1 to 5 are the open-levels flag, difficulty,
		// music, sound and current level, each applied only if it parses, so this part must have
		// at least six fields.
		string[] splitPD = splitSD[0].Split('|');
		if(splitPD.Length == 0)
		{
			return;
		}
		if(bool.TryParse(splitPD[ 1], out bq)) { isAllOpenLevels = bq; }
		//-----------
		if(bool.TryParse(splitPD[3], out bq)) { isMusic = bq; }
		if(bool.TryParse(splitPD[4], out bq)) { isSound = bq; }
		//----------
		if(float.TryParse(splitPD[2], out fq)) { levelDifficultyValue = fq; }
		if(int.TryParse(splitPD[5], out iq)) { currentlevel = iq; }
		//-------
		
		string[] splitLD = splitSD[1].Split(STR_SPLIT_B);
		if(splitLD.Length < 2)
		{
			return;
		}


		// k selects the array: 0 for state, 1 for score and 2 for health, while further groups
		// fall through the switch. A group of more than 20 values is skipped whole, and an
		// unparsable value is written as 0.
		for(int k=0; k<splitLD.Length; k++)
		{
			string[] splitTSD = splitLD[k].Split('|');
			if(splitTSD.Length == 0) { continue; }
			if(splitTSD.Length > MAX_COUNT_LEVELS_IN_GAME) {  continue;  }

			for(int i = 0; i < splitTSD.Length; i++)
			{
				int val_iq = 0;
				int.TryParse(splitTSD[i], out val_iq);

				switch(k){
				case 0:	levelState[i] = val_iq; break;
				case 1:	levelScore[i] = val_iq; break;
				case 2:	levelHealth[i] = val_iq; break;
				}
			}
		}
		
	}//End of UserDataFromString()



	/// <summary>
	/// Flushes PlayerPrefs whenever Unity sends the pause message, on pausing or on resuming.
	/// </summary>
	void OnApplicationPause()
	{
		PlayerPrefs.Save(); //сохраянет настройки пользователя при выходе
	}



	public bool checkSaveStateData()
	{
		string sKey = GenerateKeySave ();

		// A saved state exists when the key for the current difficulty and level, with PD_1
		// appended, is present.
		return PlayerPrefs.HasKey(sKey + STR_PLAYER_DATA);
	}

	public void deleteSaveStateData()
	{
		string sKey = GenerateKeySave ();
		PlayerPrefs.DeleteKey (sKey + STR_PLAYER_DATA);
	}

	public string GenerateKeySave()
	{
		// An exact float comparison; a value matching none of the three constants maps to "easy".
		// For example, difficulty 0.8 with level 3 gives "_medium_3".
		string sDifficulty = "easy";
		if (levelDifficultyValue == DataManager.DifficultyEasy) {
			sDifficulty = "easy";
		}
		if (levelDifficultyValue == DataManager.DifficultyMedium) {
			sDifficulty = "medium";
		}
		if (levelDifficultyValue == DataManager.DifficultyHard) {
			sDifficulty = "hard";
		}
		string sKey = "_" + sDifficulty + "_" + currentlevel.ToString ();
		return sKey ;
	}
	
}//End class DataManager
