using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as the host example starts it: the example's scenes, the stand-in's frame loop, a
// preferences file of the test's own and a seeded Random.
public class Play
{
	public readonly StringWriter Out = new StringWriter();
	public readonly string Prefs;
	private readonly Commands commands = new Commands();
	private static readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "td-tests-" + Environment.ProcessId)).FullName;

	static Play()
	{
		AppDomain.CurrentDomain.ProcessExit += (s, e) => Directory.Delete(Folder, true);
	}

	// arrange runs on the fresh preferences before the first scene loads.
	public Play(Action arrange = null, string prefs = null, int seed = 1)
	{
		Prefs = prefs ?? Path.Combine(Folder, Guid.NewGuid().ToString("N") + ".prefs");
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Prefs);
		Host.Reset();
		Host.Out = Out;
		UnityEngine.Random.InitState(seed);
		Scenes.Register();
		if (arrange != null) arrange();
		Host.LoadScene("MenuScene");
		Host.Frame();
	}

	// Stored progress: the level shown first, the open levels, and the difficulty.
	public static Action Progress(int currentLevel, float difficulty, params int[] openLevels)
	{
		return () =>
		{
			PlayerPrefs.SetFloat("lDV", difficulty);
			PlayerPrefs.SetInt("clvl", currentLevel);
			foreach (int level in openLevels) PlayerPrefs.SetInt("lSt" + (level - 1), 1);
		};
	}

	public Play Run(params string[] lines)
	{
		foreach (string line in lines) commands.Run(line);
		return this;
	}

	public GameObject Find(string name, int k = 1)
	{
		return Host.LiveObjects().Where(g => g.name == name).ElementAt(k - 1);
	}

	public T Get<T>(string name) { return Find(name).GetComponent<T>(); }
	public string Text(string name) { return Get<tk2dTextMesh>(name).text; }
	public string Sprite(string name) { return Get<tk2dSprite>(name).spriteName; }
	public DataManager Data { get { return GameObject.FindGameObjectWithTag("DataManager").GetComponent<DataManager>(); } }
	public gameEngine Engine { get { return Get<gameEngine>("gameEngine"); } }
	public AudioSource Audio(int index) { return Camera.main.GetComponents<AudioSource>()[index]; }
	public int Count(string tag) { return GameObject.FindGameObjectsWithTag(tag).Length; }

	// Runs frames until the condition holds; fails after max frames.
	public Play Until(Func<bool> condition, int max = 20000)
	{
		for (int i = 0; !condition(); i++)
		{
			Assert.True(i < max, "the game did not get there in " + max + " frames");
			Host.Frame();
		}
		return this;
	}

	// From the menu through level select and the load screen into the level's game scene.
	public Play StartLevel()
	{
		Run("click ButtonClick_StartGame");
		Until(() => Host.CurrentScene == "LevelScene").Run("frames 2", "click ButtonClick_PlayGame");
		return Until(() => Host.CurrentScene.StartsWith("GameScene")).Run("frames 2");
	}

	// Drags a tower from its button to screen pixel (x, y) and lets go.
	public Play Build(string button, int x, int y)
	{
		return Run("press " + button, "mouse " + x + " " + y, "release");
	}
}
