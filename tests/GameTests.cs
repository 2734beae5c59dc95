using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
	// Machine-gun spots beside level 1's road, in screen pixels (map points / 2).
	private static readonly string[] Spots = { "200 485", "410 505", "600 335", "810 355" };

	private static Play Level(int level)
	{
		// Levels 1 to level are all passed as open.
		var open = Enumerable.Range(1, level).ToArray();
		return new Play(Play.Progress(level, 0.8f, open)).StartLevel();
	}

	private static UnitEnemy[] Units()
	{
		return GameObject.FindGameObjectsWithTag("UnitEnemy").Select(g => g.GetComponent<UnitEnemy>()).ToArray();
	}

	private static Tower Tower(int k = 0)
	{
		return GameObject.FindGameObjectsWithTag("Tower")[k].GetComponent<Tower>();
	}

	// How far map point p lies from the route through points.
	private static float FromRoute(Vector2 p, Vector2[] points)
	{
		float nearest = float.MaxValue;
		for (int i = 0; i + 1 < points.Length; i++)
		{
			Vector2 leg = points[i + 1] - points[i];
			// The floor of 1 keeps a zero-length leg from dividing by zero; t is then 0, and the
			// distance is to that leg's start point.
			float t = Mathf.Clamp01(((p.x - points[i].x) * leg.x + (p.y - points[i].y) * leg.y) / Math.Max(leg.x * leg.x + leg.y * leg.y, 1f));
			nearest = Math.Min(nearest, Vector2.Distance(p, points[i] + leg * t));
		}
		return nearest;
	}

	// Builds a machine gun at spot k and waits for its construction to finish.
	private static Play Built(Play play, int k = 0)
	{
		string[] xy = Spots[k].Split(' ');
		play.Build("Button_MachineGun", int.Parse(xy[0]), int.Parse(xy[1]));
		// An UpgradeStage of 0 is what this helper treats as a finished build.
		return play.Until(() => Tower(k).UpgradeStage == 0, 300);
	}

	[Fact]
	public void LevelStartsWithItsMoneyHealthWaveTowerButtonsMarkersAndMusic()
	{
		var play = Level(1);
		Assert.Equal("100$", play.Text("Label_Money"));
		Assert.Equal("Health 20", play.Text("Label_Health"));
		Assert.Equal("Wave 1/5", play.Text("Label_Wave"));
		Assert.Equal("tower1_icon_active", play.Sprite("Button_MachineGun"));
		Assert.True(play.Get<tk2dButton>("Button_RocketLauncher").enabled);
		Assert.Equal("tower_button_lock", play.Sprite("Button_Nitrogen"));
		Assert.False(play.Get<tk2dButton>("Button_Howitzer").enabled);
		Assert.Equal("", play.Text("label_Howitzer"));
		Assert.True(play.Count("SpriteEffect") > 5);
		Vector2[] road = play.Get<LevelData>("gameEngine").PathMap[1, 0].PointsPath;
		// Marker positions are world units scaled by 32 to map points, so each marker must lie
		// within 48 points (1.5 units) of the road.
		Assert.All(GameObject.FindGameObjectsWithTag("SpriteEffect"), m => Assert.True(FromRoute(m.transform.position * 32f, road) < 48f));
		Assert.True(play.Audio(2).isPlaying);
		Assert.Equal("MUSIC_FOREST", play.Audio(2).clip.name);
	}

	[Fact]
	public void WavesWalkThePathsCountDownAnnounceAirRaidsAndCanBeCalledEarly()
	{
		var play = Level(2);
		Assert.True(play.Engine.buttonWave.enabled);
		play.Run("click Button_Wave").Until(() => play.Text("Label_Info") == "AIR raid in 2 waves", 10);
		play.Until(() => play.Count("UnitEnemy") > 0);
		UnitEnemy unit = Units()[0];
		Vector2 start = unit.centerFloat;
		play.Run("frames 30");
		Assert.True(Vector2.Distance(start, unit.centerFloat) > 10f);
		play.Until(() => play.Text("Label_Info").StartsWith("Next wave in "));
		// Once the countdown to the next wave shows, every unit of the first wave has been
		// removed.
		Assert.True(Units().All(u => u.isRemove));
		play.Run("click Button_Wave", "frames 3");
		// Calling a wave early goes straight to wave 2 of level 2's six.
		Assert.Equal("Wave 2/6", play.Text("Label_Wave"));
		play.Until(() => play.Count("UnitEnemy") > 0, 200);

		var level1 = Level(1).Run("click Button_Wave");
		LevelData data = level1.Get<LevelData>("gameEngine");
		level1.Until(() =>
		{
			// centerFloat is compared to PointsPath with no scaling, so it is in map points. Each
			// live unit must stay within 0.5 of its own route on every step until 10 of the 20
			// health is gone.
			Assert.All(Units().Where(u => !u.isRemove), u => Assert.True(FromRoute(u.centerFloat, data.PathMap[u.selectedPath, u.selectedPathRandom].PointsPath) < 0.5f, "unit off its road at " + u.centerFloat));
			return level1.Engine.HealthCurrent == 10;
		});
	}

	[Fact]
	public void TowersAreBuiltOnFreeGroundOnlyAndPaidFor()
	{
		var play = Level(1);
		// This is Spots[0]. A machine gun costs 20, so money goes from 100 to 80.
		play.Build("Button_MachineGun", 200, 485);
		Assert.Equal(1, play.Count("Tower"));
		Assert.Equal("80$", play.Text("Label_Money"));
		// None of these three is built or charged; the second lies only 5 pixels from the first
		// tower.
		play.Build("Button_MachineGun", 225, 575).Build("Button_MachineGun", 205, 485).Build("Button_MachineGun", 5, 5).Run("frames 1");
		Assert.Equal(1, play.Count("Tower"));
		Assert.Equal("80$", play.Text("Label_Money"));
		play.Build("Button_MachineGun", 410, 505).Build("Button_MachineGun", 600, 335);
		// Three guns at 20 each leave 100 - 60 = 40.
		Assert.Equal("40$", play.Text("Label_Money"));
		// 40$ is too little for a rocket launcher, so its button is inactive and pressing it
		// selects nothing.
		Assert.Equal("tower2_icon_noactive", play.Sprite("Button_RocketLauncher"));
		play.Run("press Button_RocketLauncher");
		Assert.Equal(0, play.Engine.selectNumberTower);
	}

	[Theory]
	[InlineData(5, "MachineGun", 365, 445)]
	[InlineData(2, "RocketLauncher", 330, 330)]
	[InlineData(5, "Nitrogen", 365, 445)]
	[InlineData(5, "Lightning", 365, 445)]
	[InlineData(5, "Flamethrower", 365, 445)]
	[InlineData(5, "Howitzer", 600, 575)]
	public void EachTowerHurtsTheUnitsItReaches(int level, string tower, int x, int y)
	{
		var play = Level(level);
		// The extra 500 makes every tower affordable at its level.
		play.Engine.SendMessage("AddMoneyCount", 500);
		play.Build("Button_" + tower, x, y);
		Tower built = Tower();
		var damaged = new HashSet<int>();
		bool splash = false;
		Func<bool> effect = () =>
		{
			if (play.Engine.buttonWave.enabled) play.Run("click Button_Wave");
			UnitEnemy[] units = Units();
			int before = damaged.Count;
			foreach (UnitEnemy u in units) if (u.HealthCurrent < u.HealthFull) damaged.Add(u.unitNumber);
			// A check in which at least two more units are hurt counts as splash damage, which is
			// the Howitzer's proof.
			splash |= damaged.Count >= before + 2;
			switch (tower)
			{
			case "MachineGun": return play.Engine.scores > 0 && units.Any(u => u.UnitType == 1);
			case "RocketLauncher": return units.Any(u => u.isAir && u.HealthCurrent < u.HealthFull);
			case "Nitrogen": return units.Any(u => u.delayFactorCurrent < 1f);
			case "Lightning": return built.lineTrace3.gameObject.active;
			case "Flamethrower": return units.Any(u => u.flameTimeCounter > 0);
			default: return splash;
			}
		};
		play.Until(effect);
		if (tower != "MachineGun") return;
		// The threshold is 300 + 500 - 20 = 780, which only kill rewards can exceed.
		Assert.True(play.Engine.MoneyCount > 300 + 500 - 20);
		Assert.All(Units().Where(u => u.UnitType == 1), u => Assert.True(u.HealthCurrent < u.HealthFull));
	}

	[Fact]
	public void TappingATowerOpensItsPanelAndTheModeButtonsChangeItsTarget()
	{
		var play = Built(Level(1)).Run("click TowerBody");
		Assert.Equal("Minigun", play.Text("labelTowerName"));
		Assert.Equal("Power 100 > 200\nFire range 480 > 528\nUpgrade time 4 sec", play.Text("labelTowerInfo"));
		Assert.Equal("Upgrade 20 $", play.Text("labelUpgrade"));
		Assert.Equal("Seil 14 $", play.Text("labelSale"));
		play.Run("click Button_Strong");
		Assert.Equal(2, Tower().typeSearchTarget);
		play.Run("click Button_Weak");
		Assert.Equal(3, Tower().typeSearchTarget);
		play.Run("click Button_Nearest");
		Assert.Equal(1, Tower().typeSearchTarget);
	}

	[Fact]
	public void UpgradeTakesThePriceAndMakesTheTowerStrongerWhenItsTimeIsUp()
	{
		var play = Built(Level(1)).Run("click TowerBody", "click Button_Upgrade");
		Tower tower = Tower();
		Assert.Equal("60$", play.Text("Label_Money"));
		play.Run("frames 60");
		Assert.Equal(0, tower.UpgradeStage);
		play.Until(() => tower.isUpgrade == 0, 400);
		Assert.Equal(1, tower.UpgradeStage);
		Assert.Equal(22.4f, tower.PowerCurrent, 3);
		Assert.Equal(528f, tower.FireRadius, 3);
	}

	[Fact]
	public void SaleGivesBackSeventyPercentOfWhatTheTowerCost()
	{
		var play = Built(Level(1)).Run("click TowerBody", "click Button_Sale", "frames 30");
		// 80 + 14 = 94, and 14 is 70% of the gun's 20.
		Assert.Equal("94$", play.Text("Label_Money"));
		Assert.Equal(0, play.Count("Tower"));
	}

	[Fact]
	public void UnitsAtTheExitTakeHealthAndAtZeroTheLevelIsLost()
	{
		// With no towers built, every unit reaches the exit until health runs out.
		var play = Level(1).Run("click Button_Speed", "click Button_Wave");
		play.Until(() => play.Engine.HealthCurrent < 20);
		Assert.Equal("Health " + play.Engine.HealthCurrent, play.Text("Label_Health"));
		// One more frame lets the label show the final 0.
		play.Until(() => play.Engine.isEndLevel, 60000).Run("frames 1");
		Assert.Equal("Health 0", play.Text("Label_Health"));
		Assert.True(play.Engine.isOptions);
		Assert.Equal(0, play.Count("UnitEnemy"));
		Assert.Contains("analytics GameOver currentlevel=1", play.Out.ToString());
	}

	[Fact]
	public void SurvivingTheLastWaveScoresOpensTheNextLevelAndReturnsToLevelSelect()
	{
		var play = Level(1);
		// Four guns at 20 each spend all 100 of the start money.
		for (int k = 0; k < Spots.Length; k++) Built(play, k);
		play.Run("click Button_Speed", "click Button_Wave").Until(() => play.Engine.isEndLevel, 60000);
		Assert.StartsWith("HighScore: ", play.Text("Label_Info"));
		play.Until(() => Host.CurrentScene == "LevelScene", 600).Run("frames 2");
		Assert.True(play.Data.levelScore[0] > 0);
		Assert.Equal(20, play.Data.levelHealth[0]);
		Assert.Equal(2, play.Data.currentlevel);
		// The prefs file holds one "key<TAB>type<TAB>value" line per entry.
		Assert.Contains("lSt1\ti\t1", System.IO.File.ReadAllText(play.Prefs));
		Assert.Equal(play.Data.levelScore[0].ToString(), play.Text("labelHighScore01"));
		Assert.Contains("analytics Victory currentlevel=2", play.Out.ToString());
	}

	[Fact]
	public void SpeedPauseAndOptionsWithMusicSoundRestartAndExit()
	{
		var play = Level(1).Run("click Button_Speed");
		// One click leaves the step at 0.02; the second click below doubles it to 0.04.
		Assert.Equal(0.02f, Time.fixedDeltaTime);
		Assert.Equal("btn_speed_i", play.Sprite("Button_Speed"));
		play.Run("click Button_Speed", "click Button_Wave").Until(() => play.Count("UnitEnemy") > 0);
		Assert.Equal(0.04f, Time.fixedDeltaTime);
		UnitEnemy unit = Units()[0];
		play.Run("click Button_Pause");
		Vector2 paused = unit.centerFloat;
		play.Run("frames 30");
		// While paused, a unit does not move at all in 30 frames.
		Assert.Equal(paused, unit.centerFloat);
		play.Run("click Button_Pause", "key Escape");
		Assert.True(play.Engine.isOptions);
		Assert.True(play.Audio(1).isPlaying);
		play.Run("click Music_Button", "click Sound_Button");
		Assert.False(play.Audio(1).isPlaying);
		Assert.Equal("Music OFF", play.Text("labelMusic"));
		Assert.Equal("Sound OFF", play.Text("labelSound"));
		Assert.False(play.Audio(2).isPlaying);
		play.Run("click ButtonRestartLevel", "frames 2");
		Assert.False(play.Engine.isOptions);
		Assert.Equal(0, play.Count("UnitEnemy"));
		Assert.True(play.Engine.isFirstWave);
		Assert.Equal("100$", play.Text("Label_Money"));
		// Restarting closed the options panel, so Escape opens it again before exiting.
		play.Run("key Escape", "click ButtonExitGame").Until(() => Host.CurrentScene == "LevelScene", 2);
	}

	[Fact]
	public void ExitAndSaveKeepsTheGameForContinueWhichRestoresItPaused()
	{
		var play = Built(Level(1)).Run("click Button_Wave").Until(() => Units().Length >= 3);
		play.Run("frames 200", "key Escape", "click ButtonExitGameSave");
		gameEngine saved = play.Engine;
		// Only units still walking and alive are expected back after Continue.
		int units = Units().Count(u => !u.isRemove && u.HealthCurrent > 0);
		string money = play.Text("Label_Money"), health = play.Text("Label_Health");
		play.Run("key Escape", "click ButtonExitGame").Until(() => Host.CurrentScene == "LevelScene").Run("frames 2", "click ButttonClick_Continue");
		play.Until(() => Host.CurrentScene == "GameScene Level 1").Run("frames 2");
		Assert.True(play.Engine.isPause);
		Assert.Equal(money, play.Text("Label_Money"));
		Assert.Equal(health, play.Text("Label_Health"));
		Assert.Equal(saved.CurrentWave, play.Engine.CurrentWave);
		Assert.Equal(units, play.Count("UnitEnemy"));
		Assert.Equal(1, play.Count("Tower"));
		Assert.Equal(0, Tower().UpgradeStage);
	}

	[Fact]
	public void RewardedVideosGiveMoneyAndHealthAndWithoutOneTheButtonsOnlyCloseOptions()
	{
		var play = new Play(() => { Play.Progress(1, 0.8f, 1)(); UnityAdsHelper.SetReady(UnityAdsHelper.IdRewardedVideoZone); }).StartLevel();
		play.Run("key Escape", "click ButtonGetMoney");
		Assert.Equal("150$", play.Text("Label_Money"));
		Assert.True(play.Engine.isOptions);
		// The money reward used up the video, so this press only closes options and health stays
		// 20.
		play.Run("click ButtonGetHealth");
		Assert.Equal("Health 20", play.Text("Label_Health"));
		Assert.False(play.Engine.isOptions);
		UnityAdsHelper.SetReady(UnityAdsHelper.IdRewardedVideoZone);
		play.Run("key Escape", "key Escape", "click ButtonGetHealth");
		Assert.Equal("Health 25", play.Text("Label_Health"));
	}

	[Fact]
	public void PanelsAndButtonRowsAreLaidOutForTheCameraAndRewardButtonsNeedAVideo()
	{
		var play = Level(1);
		float h = Camera.main.orthographicSize, w = h * Camera.main.aspect;
		Assert.Equal(new Vector3(-w + 1.5f, -0.91f * h, 1f), play.Find("Button_MachineGun").transform.localPosition);
		Assert.Equal(new Vector3(w - 9.5f, -0.91f * h, 1f), play.Find("Button_Wave").transform.localPosition);
		// For example, h = 10 with a 4:3 aspect gives w = 13.33 and x = -12.
		Assert.Equal(2f * w / 30f * -13.5f, play.Find("TowerButtons").transform.localPosition.x, 3);
		Assert.Equal(w - 8.5f, play.Find("DownMenuButtons").transform.localPosition.x, 3);
		Assert.Equal(new Vector3(h, h, h), play.Get<tk2dTextMesh>("Label_Money").scale);
		Assert.Equal(new Vector3(2f * w, h / 10f * 1.8f, 0f), play.Get<BoxCollider>("ColliderDownPanel").size);
		// Without a ready video the reward button does not exist, and Find throws.
		Assert.Throws<ArgumentOutOfRangeException>(() => play.Find("ButtonGetMoney"));
		UnityAdsHelper.SetReady(UnityAdsHelper.IdRewardedVideoZone);
		play.Run("key Escape", "key Escape");
		Assert.Equal(0.7f * h, play.Find("ButtonGetMoney").transform.localPosition.y, 3);
		Assert.Equal(0.7f * h, play.Find("labelGetMoney").transform.localPosition.y, 3);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	[InlineData(5)]
	[InlineData(6)]
	[InlineData(7)]
	[InlineData(8)]
	[InlineData(9)]
	[InlineData(10)]
	public void EveryLevelLoadsAndStarts(int level)
	{
		var play = Level(level);
		Assert.Equal("GameScene Level " + level, Host.CurrentScene);
		// The wave count differs per level, so it is read from the engine.
		Assert.Equal("Wave 1/" + play.Engine.CountWaves, play.Text("Label_Wave"));
		play.Run("click Button_Wave").Until(() => play.Count("UnitEnemy") > 0, 400);
	}
}
