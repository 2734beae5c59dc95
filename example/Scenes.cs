// The host's part of the engine: builds in code the scenes that the game's scripts load by name,
// with exactly the objects, components and prefabs the scripts look up. Clips and art are blank
// placeholders.
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	public const int LEVEL_COUNT = 10;
	private const float HALF_WIDTH = 32f;
	private const float HALF_HEIGHT = 24f;

	public static void Register()
	{
		Host.RegisterScene("MenuScene", BuildMenu);
		Host.RegisterScene("LevelScene", BuildLevelSelect);
		Host.RegisterScene("LoadScene", BuildLoad);
		for (int level = 1; level <= LEVEL_COUNT; level++)
		{
			int number = level;
			Host.RegisterScene("GameScene Level " + level, () => BuildGame(number));
		}
	}

	private static GameObject Obj(string name, GameObject parent, float x, float y, float z)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	private static GameObject Tagged(GameObject go, string tag)
	{
		go.tag = tag;
		return go;
	}

	private static tk2dSprite Sprite(GameObject go, string spriteName)
	{
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		sprite.spriteId = sprite.GetSpriteIdByName(spriteName);
		return sprite;
	}

	private static tk2dAnimatedSprite Animated(GameObject go, string spriteName)
	{
		tk2dAnimatedSprite sprite = go.AddComponent<tk2dAnimatedSprite>();
		sprite.spriteId = sprite.GetSpriteIdByName(spriteName);
		return sprite;
	}

	private static tk2dTextMesh Text(GameObject parent, string name, float x, float y, string text)
	{
		tk2dTextMesh mesh = Obj(name, parent, x, y, 0f).AddComponent<tk2dTextMesh>();
		mesh.text = text;
		return mesh;
	}

	// A button whose sprite is spriteName and whose tap sends message to target; withObject sends
	// the button's own GameObject along (messageNameEx).
	private static GameObject Button(string name, GameObject parent, float x, float y, GameObject target, string message, bool withObject, bool animated)
	{
		GameObject go = Obj(name, parent, x, y, 0f);
		if (animated) Animated(go, name);
		else Sprite(go, name);
		go.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 0f);
		tk2dButton button = go.AddComponent<tk2dButton>();
		button.targetObject = target;
		if (withObject) button.messageNameEx = message;
		else button.messageName = message;
		button.viewCamera = Camera.main;
		return go;
	}

	private static GameObject Button(string message, GameObject parent, float x, float y, GameObject target)
	{
		return Button(message, parent, x, y, target, message, false, false);
	}

	// Every public AudioClip field gets a blank clip named after it; music loops are long, the
	// final tune plays for three seconds.
	private static void FillClips(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (f.FieldType != typeof(AudioClip)) continue;
			float length = f.Name == "MUSIC_FINAL" ? 3f : (f.Name.StartsWith("MUSIC") ? 120f : 1f);
			f.SetValue(c, new AudioClip(f.Name, length));
		}
	}

	private static Camera MainCamera(float x, float y, float size, int audioSources, bool musicLoop)
	{
		GameObject go = Tagged(Obj("Main Camera", null, x, y, -10f), "MainCamera");
		Camera camera = go.AddComponent<Camera>();
		camera.orthographicSize = size;
		camera.aspect = Screen.width / (float)Screen.height;
		for (int i = 0; i < audioSources; i++) go.AddComponent<AudioSource>();
		if (musicLoop)
		{
			AudioSource music = go.GetComponents<AudioSource>()[1];
			music.clip = new AudioClip("MUSIC_MENU", 120f);
			music.loop = true;
		}
		return camera;
	}

	private static GameObject DataManagerPrefab()
	{
		GameObject go = Tagged(new GameObject("DataManager"), "DataManager");
		go.AddComponent<DataManager>();
		return Host.Prefab(go);
	}

	private static void Background()
	{
		Sprite(Obj("BG", null, 0f, 0f, 2f), "bg");
	}

	private static void BuildMenu()
	{
		MainCamera(0f, 0f, 10f, 2, true);
		Background();
		GameObject menu = Obj("MainMenu", null, 0f, 0f, 0f);
		MenuScene menuScene = menu.AddComponent<MenuScene>();
		menuScene.DataManagerPrefab = DataManagerPrefab();
		FillClips(menuScene);
		Sprite(Obj("PlateRing", menu, 0f, 2f, 0.1f), "plate_ring");
		Sprite(Obj("Ring", menu, 0f, 2f, 0f), "ring");
		Button("ButtonClick_StartGame", menu, 0f, 2f, menu);
		Button("ButtonClick_Options", menu, -4f, -4f, menu);
		Button("ButtonClick_About", menu, -1.5f, -4f, menu);
		Button("ButtonClick_MoreLevels", menu, 1.5f, -4f, menu);
		Button("ButtonClick_DZ2", menu, 4f, -4f, menu);
		Button("ButtonClick_ExitGame", menu, 6.5f, -4f, menu);
		GameObject options = Obj("OptionsMenu", null, 0f, -18f, 0f);
		Button("Music_Button", options, -2f, 0f, menu, "ButtonClick_Music", true, false);
		Button("Sound_Button", options, 2f, 0f, menu, "ButtonClick_Sound", true, false);
		Button("ButtonClick_Back", options, 0f, -4f, menu);
		Sprite(Tagged(Obj("AboutPanel", null, 0f, 0f, 0.5f), "About"), "about");
		UnityAnalyticsIntegration analytics = Obj("Analytics", null, 0f, 0f, 0f).AddComponent<UnityAnalyticsIntegration>();
		analytics.ProductName = "Tower Defence";
		analytics.ProductVersion = "1.0";
	}

	private static void BuildLevelSelect()
	{
		MainCamera(0f, 0f, 10f, 2, true);
		Background();
		GameObject list = Obj("LevelList", null, 0f, 0f, 0f);
		GameObject strip = Obj("Levels", list, 0f, 0f, 0f);
		LevelScene levelScene = strip.AddComponent<LevelScene>();
		// The strip's fling slows by this much a frame after the finger lets go.
		levelScene.Acceleration = 0.1f;
		levelScene.DataManagerPrefab = DataManagerPrefab();
		FillClips(levelScene);
		for (int i = 1; i <= LEVEL_COUNT; i++)
		{
			string n = i.ToString("00");
			GameObject icon = Obj("Level" + n + "_Button", strip, (i - 1) * 18f, 0f, 0f);
			icon.AddComponent<BoxCollider>().size = new Vector3(12f, 12f, 1f);
			Sprite(Obj("SpriteIcon" + n, icon, 0f, 0f, 0f), "map_border");
			Text(icon, "labelHighScore" + n, 0f, -5f, string.Empty);
			GameObject award = Obj("SpriteAward" + n, icon, 0f, 0f, 0f);
			Sprite(award, "award");
			Text(award, "labelHealth" + n, 0f, 0f, string.Empty);
		}
		Button("Easy_Button", null, -5f, -8f, strip, "ButtonClick_Easy", false, false);
		Button("Medium_Button", null, 0f, -8f, strip, "ButtonClick_Medium", false, false);
		Button("Hard_Button", null, 5f, -8f, strip, "ButtonClick_Hard", false, false);
		Tagged(Button("ButtonClick_PlayGame", null, 10f, -8f, strip), "PlayButton");
		Tagged(Button("ButttonClick_Continue", null, 10f, -5f, strip), "ContinueButton");
		Button("ButtonClick_ExitGame", null, -10f, 8f, strip);
	}

	private static void BuildLoad()
	{
		MainCamera(0f, 0f, 10f, 2, false);
		Background();
		Text(null, "labelInfo", 0f, 0f, string.Empty);
		LoadScene loadScene = Obj("LoadScene", null, 0f, 0f, 0f).AddComponent<LoadScene>();
		loadScene.DataManagerPrefab = DataManagerPrefab();
		FillClips(loadScene);
	}

	// The map is 2048 x 1536 points, 64 x 48 world units; the camera shows all of it, so screen
	// pixel (x, y) of the 1024 x 768 screen is map point (2x, 2y).
	private static void BuildGame(int level)
	{
		GameObject engineObject = Obj("gameEngine", null, 0f, 0f, 0f);
		gameEngine engine = engineObject.AddComponent<gameEngine>();
		engineObject.AddComponent<LevelData>();
		Explosion explosion = engineObject.AddComponent<Explosion>();
		Sprite(Tagged(Obj("Map", null, HALF_WIDTH, HALF_HEIGHT, 1f), "Map"), "map_level" + level);
		Sprite(Tagged(Obj("MapGrid", null, HALF_WIDTH, HALF_HEIGHT, 0.5f), "MapGrid"), "map_grid");
		Obj("Panels", null, HALF_WIDTH, HALF_HEIGHT, -9.5f);
		Camera camera = MainCamera(HALF_WIDTH, HALF_HEIGHT, HALF_HEIGHT, 4, false);
		camera.gameObject.AddComponent<AutoResizePanel>();

		FillClips(engine);
		engine.DataManagerPrefab = DataManagerPrefab();
		engine.PanelDownPrefab = PanelDown(engineObject);
		engine.PanelUpPrefab = PanelUp();
		engine.PanelSettingPrefab = PanelSetting(engineObject);
		engine.PanelRightPrefab = PanelRight(engineObject);
		explosion.SpriteEffectPrefab = Effect("SpriteEffect", "SpriteEffect");
		engine.drawCursorPathPrefab = Effect("DrawCursorPath", "CursorPath");
		engine.unitEnemyPrefab = UnitPrefab();
		GameObject radar = new GameObject("RadarTrail");
		radar.AddComponent<TrailRenderer>();
		engine.RadarTowerPrefab = Host.Prefab(radar);
		GameObject radarLine = new GameObject("RadarLine");
		radarLine.AddComponent<LineRenderer>();
		engine.RadarLineTowerPrefab = Host.Prefab(radarLine);
		engine.TowerPrefab = TowerPrefabs();
	}

	// gameEngine puts each panel at an offset from "Panels" (the camera centre); an anchor inside
	// the panel takes the offset back, so that AutoResizePanel's places are relative to the centre.
	private static GameObject Anchor(GameObject panel, float x, float y)
	{
		return Obj("Anchor", panel, x, y, 0f);
	}

	private static GameObject PanelDown(GameObject engine)
	{
		GameObject root = new GameObject("PanelDown");
		GameObject panel = Anchor(root, 0f, 9.135037f);
		Sprite(Obj("downBorder", panel, 0f, 0f, 0f), "down_border");
		Obj("ColliderDownPanel", panel, 0f, 0f, 0f).AddComponent<BoxCollider>();
		// The button rows move themselves by the same amounts (TowerButtonsAutoResize,
		// DownMenuButtonsAutoResize), so each sits in an anchor that takes that back too.
		GameObject towers = Obj("TowerButtons", Anchor(panel, HALF_WIDTH * 2f / 30f * 13.5f, 0f), 0f, 0f, 0f);
		towers.AddComponent<TowerButtonsAutoResize>();
		string[] names = { "MachineGun", "RocketLauncher", "Nitrogen", "Lightning", "Flamethrower", "Howitzer" };
		string[] messages = { "TOWER_MACHINE_GUN", "TOWER_ROCKET_LAUNCHER", "TOWER_NITROGEN", "TOWER_LIGHTNING", "TOWER_FLAMETHROWER", "TOWER_HOWITZER" };
		string[] prices = { "20$", "50$", "30$", "60$", "120$", "200$" };
		for (int i = 0; i < names.Length; i++)
		{
			Button("Button_" + names[i], towers, 0f, 0f, engine, "ButtonClick_" + messages[i], false, false);
			Text(towers, "label_" + names[i], 0f, 0f, prices[i]);
		}
		GameObject menu = Obj("DownMenuButtons", Anchor(panel, 8.5f - HALF_WIDTH, 0f), 0f, 0f, 0f);
		menu.AddComponent<DownMenuButtonsAutoResize>();
		Button("Button_Options", menu, 0f, 0f, engine, "ButtonClick_OPTIONS", false, true);
		Button("Button_Speed", menu, 0f, 0f, engine, "ButtonClick_SPEED", false, false);
		Button("Button_Pause", menu, 0f, 0f, engine, "ButtonClick_PAUSE", false, false);
		Button("Button_Wave", menu, 0f, 0f, engine, "ButtonClick_WAVE", false, true);
		return Host.Prefab(root);
	}

	private static GameObject PanelUp()
	{
		GameObject root = new GameObject("PanelUp");
		GameObject panel = Anchor(root, 0f, -8.918777f);
		Sprite(Obj("UpPanel", panel, 0f, 0f, 0f), "up_panel");
		Obj("ColliderUpPanel", panel, 0f, 0f, 0f).AddComponent<BoxCollider>();
		Text(panel, "Label_Health", 0f, 0f, string.Empty);
		Text(panel, "Label_Info", 0f, 0f, string.Empty);
		Text(panel, "Label_Money", 0f, 0f, string.Empty);
		Text(panel, "Label_Wave", 0f, 0f, string.Empty);
		return Host.Prefab(root);
	}

	private static GameObject PanelSetting(GameObject engine)
	{
		GameObject panel = new GameObject("PanelSetting");
		Sprite(Obj("SettingPanel", panel, 0f, 0f, 0f), "setting_panel");
		Button("ButtonGetMoney", panel, 0f, 0f, engine, "ButtonClick_GetMoney", false, false);
		Button("ButtonGetHealth", panel, 0f, 0f, engine, "ButtonClick_GetHealth", false, false);
		Button("ButtonResumeGame", panel, 0f, 0f, engine, "ButtonClick_OPTIONS", false, false);
		Button("ButtonRestartLevel", panel, 0f, 0f, engine, "ButtonClick_RestartLevel", false, false);
		Button("Music_Button", panel, 0f, 0f, engine, "ButtonClick_Music", false, false);
		Button("Sound_Button", panel, 0f, 0f, engine, "ButtonClick_Sound", false, false);
		Button("ButtonExitGame", panel, 0f, 0f, engine, "ButtonClick_ExitGame", false, false);
		Button("ButtonExitGameSave", panel, 0f, 0f, engine, "ButtonClick_ExitGameSave", false, false);
		Text(panel, "labelGetMoney", 0f, 0f, "Get money");
		Text(panel, "labelGetHealth", 0f, 0f, "Get health");
		Text(panel, "labelResumeGame", 0f, 0f, "Resume");
		Text(panel, "labelRestartLevel", 0f, 0f, "Restart");
		Text(panel, "labelMusic", 0f, 0f, string.Empty);
		Text(panel, "labelSound", 0f, 0f, string.Empty);
		Text(panel, "labelExitGame", 0f, 0f, "Exit");
		Text(panel, "labelExitGameSave", 0f, 0f, "Exit and save");
		return Host.Prefab(panel);
	}

	private static GameObject PanelRight(GameObject engine)
	{
		GameObject root = new GameObject("PanelRight");
		GameObject panel = Anchor(root, 3.2f - HALF_WIDTH, -4.661053f);
		Sprite(Obj("RightBackground", panel, 0f, 0f, 0f), "right_background");
		Button("Button_Upgrade", panel, 0f, 0f, engine, "ButtonClick_Upgrade", false, false);
		Button("Button_Sale", panel, 0f, 0f, engine, "ButtonClick_Sale", false, false);
		Button("Button_Nearest", panel, 0f, 0f, engine, "ButtonClick_Nearest", false, false);
		Button("Button_Strong", panel, 0f, 0f, engine, "ButtonClick_Strong", false, false);
		Button("Button_Weak", panel, 0f, 0f, engine, "ButtonClick_Weak", false, false);
		Sprite(Obj("Plate", panel, 0f, 0f, 0f), "plate");
		Sprite(Obj("progressUpgrade", panel, 0f, 0f, 0f), "progressbarUpgrade1");
		Sprite(Obj("progressUpgradeBorder", panel, 0f, 0f, 0f), "progressbarUpgradeBorder");
		Text(panel, "labelTowerInfo", 0f, 0f, string.Empty);
		Text(panel, "labelTowerName", 0f, 0f, string.Empty);
		Text(panel, "labelUpgrade", 0f, 0f, string.Empty);
		Text(panel, "labelSale", 0f, 0f, string.Empty);
		Text(panel, "labelNearest", 0f, 0f, "Nearest");
		Text(panel, "labelStrong", 0f, 0f, "Strong");
		Text(panel, "labelWeak", 0f, 0f, "Weak");
		Obj("ColliderRightPanel", panel, 0f, 0f, 0f).AddComponent<BoxCollider>();
		return Host.Prefab(root);
	}

	private static GameObject Effect(string name, string tag)
	{
		GameObject go = Tagged(new GameObject(name), tag);
		go.AddComponent<tk2dAnimatedSprite>();
		if (tag == "SpriteEffect") go.AddComponent<SpriteEffect>();
		else go.AddComponent<DrawCursorPath>();
		return Host.Prefab(go);
	}

	private static ParticleEmitter Emitter(GameObject parent, string name, float maxEnergy)
	{
		ParticleEmitter emitter = Obj(name, parent, 0f, 0f, 0f).AddComponent<ParticleEmitter>();
		emitter.emit = false;
		emitter.maxEnergy = maxEnergy;
		return emitter;
	}

	private static GameObject Track(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<ParticleEmitter>().maxEnergy = 1f;
		return Host.Prefab(go);
	}

	private static SoundExplosion Sound(GameObject parent)
	{
		GameObject go = Obj("SoundExplosion", parent, 0f, 0f, 0f);
		go.AddComponent<AudioSource>();
		SoundExplosion sound = go.AddComponent<SoundExplosion>();
		FillClips(sound);
		return sound;
	}

	// Children in the order UnitEnemy.Init expects: the shadow sprite before the body, then the
	// flame and smoke emitters, the health bar and the explosion sound.
	private static GameObject UnitPrefab()
	{
		GameObject unit = Tagged(new GameObject("UnitEnemy"), "UnitEnemy");
		UnitEnemy unitEnemy = unit.AddComponent<UnitEnemy>();
		Sprite(Obj("shadow", unit, 0f, 0f, 0f), "shadow");
		Animated(Obj("body", unit, 0f, 0f, 0f), "unit");
		Emitter(unit, "flame", 0.5f);
		Emitter(unit, "smoke", 1.5f);
		GameObject bar = Obj("ProgressBarHealth", unit, 0f, 1.2f, -0.5f);
		bar.AddComponent<ProgressBarHealth>();
		Sprite(Obj("bar", bar, 0f, 0f, 0f), "progress_health");
		Sound(unit);
		unitEnemy.StreakTrackPrefab = Track("StreakTrack");
		unitEnemy.StreakTrackTankPrefab = Track("StreakTrackTank");
		unitEnemy.StreakTrackAirPrefab = Track("StreakTrackAir");
		unitEnemy.BloodTrackPrefab = Track("BloodTrack");
		return Host.Prefab(unit);
	}

	private static GameObject WeaponPrefab(string name)
	{
		GameObject weapon = new GameObject(name);
		FillClips(weapon.AddComponent<Weapon>());
		weapon.AddComponent<AudioSource>();
		Sprite(Obj("sprite", weapon, 0f, 0f, 0f), name);
		Emitter(weapon, "flame", 0.3f);
		Emitter(weapon, "smoke", 1f);
		Sound(weapon);
		return Host.Prefab(weapon);
	}

	private static LineRenderer Line(GameObject parent, string name, int vertices)
	{
		LineRenderer line = Obj(name, parent, 0f, 0f, 0f).AddComponent<LineRenderer>();
		line.SetVertexCount(vertices);
		return line;
	}

	// The six towers in TowerPrefab order, each with the children Tower.Init takes for its kind:
	// line renderers (the first is not a trace), emitters, spark sprites before the body sprite,
	// and the upgrade label.
	private static GameObject[] TowerPrefabs()
	{
		GameObject[] mounts = new GameObject[3];
		string[] themes = { "Forest", "Winter", "Desert" };
		for (int i = 0; i < mounts.Length; i++)
		{
			GameObject mount = new GameObject("Mount_" + themes[i]);
			Sprite(mount, "mount_" + themes[i].ToLower());
			mounts[i] = Host.Prefab(mount);
		}
		GameObject rocket = WeaponPrefab("rocket");
		GameObject shell = WeaponPrefab("howitzer_weapon");
		string[] names = { "MachineGun", "RocketLauncher", "Nitrogen", "Lightning", "Flamethrower", "Howitzer" };
		int[] traces = { 2, 0, 0, 6, 0, 0 };
		int[] sparks = { 2, 0, 0, 5, 0, 0 };
		GameObject[] towers = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			GameObject tower = Tagged(new GameObject("Tower_" + names[i]), "Tower");
			Tower component = tower.AddComponent<Tower>();
			FillClips(component);
			component.mountPrefab = mounts;
			component.weaponPrefab = i == 1 ? rocket : (i == 5 ? shell : null);
			tower.AddComponent<AudioSource>();
			tower.AddComponent<AudioSource>();
			if (traces[i] > 0)
			{
				Line(tower, "baseLine", 2);
				for (int t = 1; t <= traces[i]; t++) Line(tower, "trace" + t, i == 3 ? 65 : 2);
			}
			if (i == 2) Emitter(tower, "nitrogen", 0.5f);
			if (i == 4)
			{
				Emitter(tower, "flame", 0.6f);
				Emitter(tower, "smoke", 1.2f);
			}
			for (int s = 1; s <= sparks[i]; s++) Animated(Obj("spark" + s, tower, 0f, 0f, -2f), "sparks");
			Animated(Obj("TowerBody", tower, 0f, 0f, 0f), "tower");
			Text(tower, "labelUpgradeStatus", 0f, 1.5f, string.Empty);
			towers[i] = Host.Prefab(tower);
		}
		return towers;
	}
}
