/*
 * Drives the level-select scene through the Play helper. Each test stores progress in preferences,
 * clicks from the menu into LevelScene, then acts with clicks, drags, keys or touches. It then
 * checks labels, sprites, DataManager fields or the next scene. LevelSelect is the shared entry,
 * and every inspection waits until it returns.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelSelectTests
{
	/// <summary>
	/// The arrange action may be null, because Play skips a null one. It writes preferences before
	/// the menu scene loads. The asserts that follow read the screen only after LevelScene is
	/// current and two further frames have run.
	/// </summary>
	private static Play LevelSelect(System.Action arrange)
	{
		var play = new Play(arrange).Run("click ButtonClick_StartGame");
		return play.Until(() => Host.CurrentScene == "LevelScene").Run("frames 2");
	}

	/// <summary>
	/// True when any object from Host.LiveObjects has this exact name. The tests use it to check
	/// whether the continue button is present.
	/// </summary>
	private static bool Shown(string name)
	{
		return Host.LiveObjects().Any(g => g.name == name);
	}

	[Fact]
	public void IconsShowClosedOpenOrTheHighScoreAndHealthLeft()
	{
		// Progress opens levels 1, 2 and 4 through keys lSt0, lSt1 and lSt3, so level 3 stays
		// closed. The score and health keys ending in 3 show up on the 04 labels, which is the
		// same zero-based index that Progress uses.
		var play = LevelSelect(() => { Play.Progress(1, 0.8f, 1, 2, 4)(); PlayerPrefs.SetInt("lSc3", 150); PlayerPrefs.SetInt("lHe3", 17); });
		Assert.Equal("OPEN", play.Text("labelHighScore02"));
		Assert.Equal("CLOSE", play.Text("labelHighScore03"));
		Assert.Equal("lock_icon", play.Sprite("SpriteIcon03"));
		// The award sprite sits at z 1 on the locked third level and at z 0 on the fourth, which
		// has a stored score.
		Assert.Equal(1f, play.Find("SpriteAward03").transform.localPosition.z);
		Assert.Equal("150", play.Text("labelHighScore04"));
		Assert.Equal("17", play.Text("labelHealth04"));
		Assert.Equal(0f, play.Find("SpriteAward04").transform.localPosition.z);
	}

	[Fact]
	public void DifficultyButtonsPressStoreAndShowContinueOnlyForASavedGame()
	{
		// The stored difficulty of 0.8 selects Medium at start. The save is stored under a key for
		// easy and level 1, so Continue stays hidden until Easy is pressed.
		var play = LevelSelect(() => { Play.Progress(1, 0.8f, 1)(); PlayerPrefs.SetString("_easy_1PD_1", "saved"); });
		Assert.Equal("medium_but_press", play.Sprite("Medium_Button"));
		Assert.False(Shown("ButttonClick_Continue"));
		play.Run("click Easy_Button");
		// Easy stores 0.6 and Hard stores 1. Only the pressed button shows its press sprite.
		Assert.Equal(0.6f, play.Data.levelDifficultyValue);
		Assert.Equal("easy_but_press", play.Sprite("Easy_Button"));
		Assert.Equal("medium_but", play.Sprite("Medium_Button"));
		Assert.True(Shown("ButttonClick_Continue"));
		play.Run("click Hard_Button");
		Assert.Equal(1f, play.Data.levelDifficultyValue);
		Assert.Equal("hard_but_press", play.Sprite("Hard_Button"));
		Assert.False(Shown("ButttonClick_Continue"));
	}

	[Fact]
	public void DraggingTheStripSnapsToTheNearestLevelAndSelectsIt()
	{
		// Four 20-pixel moves from x 512 to 432 drag the strip 80 pixels left before release.
		var play = LevelSelect(null).Run("mouse 512 384", "mouse 492 384", "mouse 472 384", "mouse 452 384", "mouse 432 384", "release");
		Transform strip = play.Find("Levels").transform;
		// Waits up to 600 frames for the strip to rest at exactly x -18, the position that selects
		// level 2. With an exact float compare, any other resting value times out.
		play.Until(() => strip.localPosition.x == -18f, 600);
		Assert.Equal(2, play.Data.currentlevel);
	}

	[Theory]
	[InlineData("touches 4")]
	[InlineData("hold Alpha1 Alpha2 Alpha3 Alpha4")]
	public void FourFingersOrKeysOneToFourOpenTheCentredLockedLevel(string gesture)
	{
		// Level 4 is centred but only level 1 is open. Both gestures, four touches or holding keys
		// 1 to 4, must open it and set levelState[3] to 1.
		var play = LevelSelect(Play.Progress(4, 0.8f, 1));
		Assert.Equal("CLOSE", play.Text("labelHighScore04"));
		play.Run(gesture);
		Assert.Equal("OPEN", play.Text("labelHighScore04"));
		Assert.Equal(1, play.Data.levelState[3]);
	}

	[Fact]
	public void PlayOnAnOpenLevelSavesStopsTheMusicAndLoadsItsGame()
	{
		// Level 4 is locked here, so Play leaves the scene at LevelScene even after five frames.
		var locked = LevelSelect(Play.Progress(4, 0.8f, 1)).Run("click ButtonClick_PlayGame", "frames 5");
		Assert.Equal("LevelScene", Host.CurrentScene);
		var play = LevelSelect(Play.Progress(2, 0.8f, 1, 2));
		// Audio(1) is the second AudioSource on the main camera, which these tests treat as the
		// music.
		AudioSource music = play.Audio(1);
		play.Run("click ButtonClick_PlayGame");
		Assert.False(music.isPlaying);
		// The preferences file must hold current level 2 as key, type tag i and value, separated
		// by tabs. This line is written at the click, before the scene changes.
		Assert.Contains("clvl\ti\t2", File.ReadAllText(play.Prefs));
		play.Until(() => Host.CurrentScene == "GameScene Level 2", 5);
	}

	[Fact]
	public void ContinueResumesTheGameSavedForThatLevelAndDifficulty()
	{
		// Level 1 at difficulty 0.8 runs a wave for 60 frames. Adding 7 money and pausing must
		// later show up as 107$ and isPause after Continue.
		var play = new Play(Play.Progress(1, 0.8f, 1)).StartLevel().Run("click Button_Wave", "frames 60");
		play.Engine.SendMessage("AddMoneyCount", 7);
		Host.ApplicationPause(true);
		// Easy shows no Continue, because the save belongs to the medium difficulty. Switching
		// back to Medium brings it back.
		play.Run("click ButtonExitGame").Until(() => Host.CurrentScene == "LevelScene").Run("frames 2", "click Easy_Button");
		Assert.False(Shown("ButttonClick_Continue"));
		play.Run("click Medium_Button", "click ButttonClick_Continue").Until(() => Host.CurrentScene == "GameScene Level 1").Run("frames 2");
		Assert.Equal("107$", play.Text("Label_Money"));
		Assert.True(play.Engine.isPause);
	}

	[Fact]
	public void EscapeReturnsToTheMenu()
	{
		// Escape must reach MenuScene within two frames.
		var play = LevelSelect(null).Run("key Escape");
		play.Until(() => Host.CurrentScene == "MenuScene", 2);
	}

	[Fact]
	public void LoadScreenShowsTheLevelsTipAndLoadsItsGame()
	{
		// Clicking Play on open level 3 goes to LoadScene first. Its tip label is read after one
		// frame, by which time the level 3 game scene is already current.
		var play = LevelSelect(Play.Progress(3, 0.8f, 1, 2, 3)).Run("click ButtonClick_PlayGame");
		Assert.Equal("LoadScene", Host.CurrentScene);
		tk2dTextMesh tip = play.Get<tk2dTextMesh>("labelInfo");
		Host.Frame();
		Assert.StartsWith("Try the new Lightning bolt turret", tip.text);
		Assert.Equal("GameScene Level 3", Host.CurrentScene);
	}
}
