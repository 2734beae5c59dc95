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

	// Builds a machine gun at spot k and waits for its construction to finish.
	private static Play Built(Play play, int k = 0)
	{
		string[] xy = Spots[k].Split(' ');
		play.Build("Button_MachineGun", int.Parse(xy[0]), int.Parse(xy[1]));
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
		Assert.True(play.Music(2).isPlaying);
		Assert.Equal("MUSIC_FOREST", play.Music(2).clip.name);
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
		Assert.True(Units().All(u => u.isRemove));
		play.Run("click Button_Wave", "frames 3");
		Assert.Equal("Wave 2/6", play.Text("Label_Wave"));
		play.Until(() => play.Count("UnitEnemy") > 0, 200);
	}

	[Fact]
	public void TowersAreBuiltOnFreeGroundOnlyAndPaidFor()
	{
		var play = Level(1);
		play.Build("Button_MachineGun", 200, 485);
		Assert.Equal(1, play.Count("Tower"));
		Assert.Equal("80$", play.Text("Label_Money"));
		play.Build("Button_MachineGun", 225, 575).Build("Button_MachineGun", 205, 485).Build("Button_MachineGun", 5, 5).Run("frames 1");
		Assert.Equal(1, play.Count("Tower"));
		Assert.Equal("80$", play.Text("Label_Money"));
		play.Build("Button_MachineGun", 410, 505).Build("Button_MachineGun", 600, 335);
		Assert.Equal("40$", play.Text("Label_Money"));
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
	[InlineData(5, "Howitzer", 365, 445)]
	public void EachTowerHurtsTheUnitsItReaches(int level, string tower, int x, int y)
	{
		var play = Level(level);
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
		if (tower == "MachineGun") Assert.True(play.Engine.MoneyCount > 300 + 500 - 20);
	}
}
