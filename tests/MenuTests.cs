/*
 * Checks the main menu scene: stored sound settings, the slides to level select and options, the
 * about panel, store links, Escape handling and the analytics sent at startup. Several tests pass
 * one Play's preferences file to a new Play, so settings and sent flags must survive a restart.
 * Analytics and URL lines are searched for in the text written to Play.Out.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Xunit;

public class MenuTests
{
	[Fact]
	public void MenuShowsStoredSoundSettingsAndPlaysMusicToMatch()
	{
		// Storing isM as 0 alone turns music off. The music button shows off, sound keeps its
		// default on, and Audio(1) is silent.
		var play = new Play(() => { Play.Progress(1, 0.8f)(); PlayerPrefs.SetInt("isM", 0); });
		Assert.Equal("music_off_but", play.Sprite("Music_Button"));
		Assert.Equal("sound_on_but", play.Sprite("Sound_Button"));
		Assert.False(play.Audio(1).isPlaying);
		// A Play with empty preferences starts with music playing.
		Assert.True(new Play().Audio(1).isPlaying);
	}

	[Fact]
	public void StartSlidesTheMenuAwayAndLoadsLevelSelect()
	{
		// After ten frames the menu has moved below y 0 while MenuScene is still current.
		// LevelScene must follow within 60 more frames.
		var play = new Play().Run("click ButtonClick_StartGame", "frames 10");
		Assert.True(play.Find("MainMenu").transform.localPosition.y < 0f);
		Assert.Equal("MenuScene", Host.CurrentScene);
		play.Until(() => Host.CurrentScene == "LevelScene", 60);
	}

	[Fact]
	public void OptionsSlidesInAndBackSlidesItOut()
	{
		var play = new Play().Run("click ButtonClick_Options");
		Transform menu = play.Find("MainMenu").transform;
		Transform options = play.Find("OptionsMenu").transform;
		// Once the options panel reaches y 0, the main menu is at least 18 units away. Back swaps
		// the two roles.
		play.Until(() => options.localPosition.y >= 0f, 200);
		Assert.True(Mathf.Abs(menu.localPosition.y) >= 18f);
		play.Run("click ButtonClick_Back").Until(() => menu.localPosition.y >= 0f, 200);
		Assert.True(Mathf.Abs(options.localPosition.y) >= 18f);
	}

	[Fact]
	public void MusicAndSoundTogglesChangeTheButtonsAndLastAfterARestart()
	{
		// Both toggles flip from their default on to off, and music stops at once.
		var play = new Play().Run("click Music_Button", "click Sound_Button");
		Assert.Equal("music_off_but", play.Sprite("Music_Button"));
		Assert.Equal("sound_off_but", play.Sprite("Sound_Button"));
		Assert.False(play.Audio(1).isPlaying);
		// Exit sets Host.HasQuit. A new Play over the same file then reads both settings as false
		// and keeps music silent.
		play.Run("click ButtonClick_ExitGame");
		Assert.True(Host.HasQuit);
		var again = new Play(prefs: play.Prefs);
		Assert.False(again.Data.isMusic || again.Data.isSound);
		Assert.Equal("music_off_but", again.Sprite("Music_Button"));
		Assert.False(again.Audio(1).isPlaying);
	}

	[Fact]
	public void AboutShowsAndHidesItsPanel()
	{
		var play = new Play();
		// The About object is found by tag before the click. Its z goes to 0 on the first click
		// and to 0.5 on the second.
		Transform about = GameObject.FindGameObjectWithTag("About").transform;
		play.Run("click ButtonClick_About");
		Assert.Equal(0f, about.position.z);
		play.Run("click ButtonClick_About");
		Assert.Equal(0.5f, about.position.z);
	}

	[Theory]
	[InlineData("ButtonClick_MoreLevels")]
	[InlineData("ButtonClick_DZ2")]
	public void StoreLinksSendTheirEventAndOpenTheirAddress(string button)
	{
		var play = new Play().Run("click " + button);
		// ButtonClick_DZ2 uses its own link constant and the other button uses ITUNES_LINK. Each
		// click writes one analytics line naming the button and one url line to Out, both ending
		// in a newline.
		string link = button == "ButtonClick_DZ2" ? MenuScene.DZ2_ITUNES_LINK : MenuScene.ITUNES_LINK;
		Assert.Contains("analytics " + button + " OpenURL=" + link + "\n", play.Out.ToString());
		Assert.Contains("url " + link + "\n", play.Out.ToString());
	}

	[Fact]
	public void EscapeGoesBackFromOptionsAndElsewhereSavesAndQuits()
	{
		// After 120 frames in options and a sound toggle, the first Escape only slides back to the
		// main menu. The second quits with isS saved as 0.
		var play = new Play().Run("click ButtonClick_Options", "frames 120", "click Sound_Button", "key Escape");
		play.Until(() => play.Find("MainMenu").transform.localPosition.y >= 0f, 200);
		Assert.False(Host.HasQuit);
		play.Run("key Escape");
		Assert.True(Host.HasQuit);
		Assert.Contains("isS\ti\t0", File.ReadAllText(play.Prefs));
	}

	[Fact]
	public void AnalyticsSendsDeviceAndProductOnceAndRetriesAfterAFailedSend()
	{
		var failing = new Play();
		// Analytics writes into a disposed StringWriter, so the first run's sends throw. The retry
		// over the same file sends Device and Product again, and a third run sends neither.
		var closed = new StringWriter();
		closed.Dispose();
		UnityAnalytics.Output = closed;
		failing.Run("frames 660", "click ButtonClick_ExitGame");
		var retry = new Play(prefs: failing.Prefs).Run("frames 660", "click ButtonClick_ExitGame");
		Assert.Contains("analytics Device deviceModel=", retry.Out.ToString());
		Assert.Contains("analytics Product Name=Tower Defence Version=1.0", retry.Out.ToString());
		var later = new Play(prefs: failing.Prefs).Run("frames 660");
		Assert.DoesNotContain("analytics Device", later.Out.ToString());
		Assert.DoesNotContain("analytics Product", later.Out.ToString());
	}
}
