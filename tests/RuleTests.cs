/*
 * Checks gameplay rules: the data of every level, wave restart, tower upgrade and sale money, and
 * how difficulty scales enemy health. The data test loads levels 1 to 10 into a LevelData added
 * beside a fresh Play and asserts its tables level by level. The other tests play level 1 and
 * watch enemies, labels and tower state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
	/// <summary>
	/// Expected mountNumberPrefab for levels 1 to 10 in order.
	/// </summary>
	private static readonly int[] MusicTheme = { 0, 1, 2, 2, 0, 1, 0, 1, 2, 0 };
	/// <summary>
	/// How many leading IsTowers entries are not -1, for each level. The count is six from level 5
	/// on.
	/// </summary>
	private static readonly int[] TowersOpen = { 2, 3, 4, 5, 6, 6, 6, 6, 6, 6 };

	/// <summary>
	/// A point counts as on the edge when a coordinate equals exactly 0, 2048 (x) or 1536 (y).
	/// </summary>
	private static bool OnEdge(Vector2 p)
	{
		return p.x == 0f || p.y == 0f || p.x == 2048f || p.y == 1536f;
	}

	[Fact]
	public void EveryLevelsDataKeepsTheRulesTheGameRestsOn()
	{
		new Play();
		var data = new GameObject("levelData").AddComponent<LevelData>();
		DataManager dataManager = GameObject.FindGameObjectWithTag("DataManager").GetComponent<DataManager>();
		data.InitUnitEnemyData();
		Assert.Equal(18, data.unitEnemyData.Length);
		for (int level = 1; level <= 10; level++)
		{
			dataManager.currentlevel = level;
			data.LoadLevel();
			// Each level has between 2 and 7 paths, each with four routes. Every route has at
			// least two points, and both its ends lie on the edge.
			Assert.InRange(data.CountPathLevel, 2, 7);
			Assert.Equal(MusicTheme[level - 1], data.mountNumberPrefab);
			Assert.Equal(TowersOpen[level - 1], data.IsTowers.Count(t => t != -1));
			Assert.All(data.IsTowers.Take(TowersOpen[level - 1]), t => Assert.NotEqual(-1, t));
			for (int path = 0; path < data.CountPathLevel; path++)
			{
				for (int route = 0; route < 4; route++)
				{
					Vector2[] points = data.PathMap[path, route].PointsPath;
					Assert.True(points.Length >= 2 && OnEdge(points[0]) && OnEdge(points[points.Length - 1]));
					// Path 0 skips the grid check. On other paths, every inner point must fall on
					// a clear cell.
					if (path == 0) continue;
					foreach (Vector2 p in points.Skip(1).Take(points.Length - 2))
					{
						// The grid is 1024 cells wide at 2 pixels per cell, with one bit per cell.
						// For example, point (100, 50) gives cell 25*1024+50 = 25650, which is
						// byte 3206, bit 2.
						int index = (int)(p.y / 2) * 1024 + (int)(p.x / 2);
						Assert.Equal(0, data.bytesGrid[index / 8] & 1 << index % 8);
					}
				}
				int[] types = data.arrayWaves[path].UnitType;
				// A path's UnitType holds one 0 for each wave that uses it. Its other types lie
				// from 11 to 15 exactly when the path is 0.
				int waves = Enumerable.Range(0, data.countWaves).Count(w => data.THE_WAVES_PATH[w, path] != 0);
				Assert.Equal(waves, types.Count(t => t == 0));
				Assert.All(types.Where(t => t != 0), t => Assert.Equal(path == 0, t >= 11 && t <= 15));
			}
			// Every wave uses some path. The first wave never uses path 0, and a later wave uses
			// it with value 1 only from level 2 on.
			Assert.All(Enumerable.Range(0, data.countWaves), w => Assert.Contains(Enumerable.Range(0, data.CountPathLevel), p => data.THE_WAVES_PATH[w, p] != 0));
			Assert.Equal(0, data.THE_WAVES_PATH[0, 0]);
			Assert.Equal(level > 1, Enumerable.Range(0, data.countWaves).Any(w => data.THE_WAVES_PATH[w, 0] == 1));
		}
	}

	[Fact]
	public void RestartingALevelSpawnsItsFirstWaveAgainInFull()
	{
		var play = new Play(Play.Progress(1, 0.8f, 1)).StartLevel().Run("click Button_Wave");
		// After three enemies appear, Escape and restart begin the level again. Once path 1
		// reaches its 0 entry, ten enemies must be present.
		play.Until(() => play.Count("UnitEnemy") >= 3).Run("key Escape", "click ButtonRestartLevel", "frames 2", "click Button_Wave");
		LevelData.WavesPath path = play.Get<LevelData>("gameEngine").arrayWaves[1];
		play.Until(() => path.UnitType[path.currentIndex] == 0);
		Assert.Equal(10, play.Count("UnitEnemy"));
	}

	[Fact]
	public void ATowerUpgradesThreeTimesAtDoublingPricesAndSellsForSeventyPercentOfAll()
	{
		// Builds a machine gun at pixel (200, 485) and adds 500 money.
		var play = new Play(Play.Progress(1, 0.8f, 1)).StartLevel().Build("Button_MachineGun", 200, 485);
		play.Engine.SendMessage("AddMoneyCount", 500);
		Tower tower = GameObject.FindGameObjectWithTag("Tower").GetComponent<Tower>();
		for (int stage = 1; stage <= 3; stage++)
		{
			// Each stage waits up to 1500 frames for the previous upgrade to finish before it
			// selects the tower and upgrades again.
			play.Until(() => tower.isUpgrade == 0, 1500).Run("click TowerBody", "click Button_Upgrade");
		}
		play.Until(() => tower.isUpgrade == 0 && tower.UpgradeStage == 3, 1500).Run("click TowerBody");
		// After three upgrades 440$ remains and the upgrade button is disabled. Selling then
		// raises the money to 552$.
		Assert.Equal("440$", play.Text("Label_Money"));
		Assert.EndsWith("Upgrade full", play.Text("labelTowerInfo"));
		Assert.False(play.Engine.button_Upgrade.enabled);
		play.Run("click Button_Sale");
		Assert.Equal("552$", play.Text("Label_Money"));
	}

	[Theory]
	[InlineData(0.6f)]
	[InlineData(0.8f)]
	[InlineData(1f)]
	public void DifficultyScalesUnitHealth(float difficulty)
	{
		var play = new Play(Play.Progress(1, difficulty, 1)).StartLevel().Run("click Button_Wave");
		play.Until(() => play.Count("UnitEnemy") > 0);
		// Full health must equal 100 times the stored difficulty, that is 60, 80 or 100, to three
		// decimal places.
		Assert.Equal(100f * difficulty, GameObject.FindGameObjectWithTag("UnitEnemy").GetComponent<UnitEnemy>().HealthFull, 3);
	}
}
