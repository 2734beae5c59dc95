// The host example: does the engine's part for the game. It registers the scenes, starts in
// MenuScene and reads one command a line from standard input, turning it into taps, keys, mouse
// moves and frames, and prints what the game shows. GAME_SEED (or the first argument) seeds
// Random; UNITY_PLAYERPREFS says where the preferences are kept.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string seed = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SEED");
		if (seed != null) UnityEngine.Random.InitState(int.Parse(seed, CultureInfo.InvariantCulture));
		Scenes.Register();
		Host.LoadScene("MenuScene");
		Host.Frame();
		Commands commands = new Commands();
		string line;
		while (!Host.HasQuit && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			try
			{
				commands.Run(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("error " + line + ": " + e.Message);
			}
		}
		if (!Host.HasQuit) PlayerPrefs.Save();
		return 0;
	}
}

public class Commands
{
	public void Run(string line)
	{
		string[] w = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
		case "click":
		case "press":
			tk2dButton button = Find(w, false).GetComponent<tk2dButton>();
			if (button == null) throw new ArgumentException(w[1] + " is not a button");
			if (!button.Press()) Console.WriteLine("disabled " + w[1]);
			Input.SetMouse(w[0] == "press");
			Host.Frame();
			break;
		case "mouse":
			Input.SetMouse(true, new Vector3(Number(w[1]), Number(w[2]), 0f));
			Host.Frame();
			break;
		case "release":
			Input.SetMouse(false);
			Host.Frame();
			break;
		case "key":
			Input.ReleaseKey(Key(w[1]));
			Host.Frame();
			break;
		case "hold":
			var keys = new List<KeyCode>();
			for (int i = 1; i < w.Length; i++) keys.Add(Key(w[i]));
			Input.HoldKeys(keys.ToArray());
			Host.Frame();
			Input.HoldKeys();
			break;
		case "touches":
			var fingers = new Touch[int.Parse(w[1], CultureInfo.InvariantCulture)];
			for (int i = 0; i < fingers.Length; i++) fingers[i].phase = TouchPhase.Began;
			Input.SetTouches(fingers);
			Host.Frame();
			break;
		case "frames":
			int count = int.Parse(w[1], CultureInfo.InvariantCulture);
			for (int i = 0; i < count && !Host.HasQuit; i++) Host.Frame();
			break;
		case "show":
			Console.WriteLine(Show(Find(w, true)));
			break;
		case "count":
			Console.WriteLine("count " + w[1] + " " + GameObject.FindGameObjectsWithTag(w[1]).Length);
			break;
		case "ad":
			UnityAdsHelper.SetReady(UnityAdsHelper.IdRewardedVideoZone);
			break;
		case "pause":
			Host.ApplicationPause(true);
			Host.Frame();
			break;
		default:
			throw new ArgumentException("unknown command");
		}
	}

	private static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	private static KeyCode Key(string name)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), name);
	}

	// The K-th (from 1) object of that name, active or not.
	private static GameObject Find(string[] w, bool includeInactive)
	{
		int k = w.Length > 2 ? int.Parse(w[2], CultureInfo.InvariantCulture) : 1;
		foreach (GameObject go in Host.LiveObjects(includeInactive))
		{
			if (go.name == w[1] && --k == 0) return go;
		}
		throw new ArgumentException("no " + (includeInactive ? "" : "active ") + "object " + w[1]);
	}

	public static string Show(GameObject go)
	{
		string line = "show " + go.name;
		tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();
		if (text != null) line += " text=\"" + text.text.Replace("\n", "\\n") + "\"";
		tk2dSprite sprite = go.GetComponent<tk2dSprite>();
		if (sprite != null) line += " sprite=" + sprite.spriteName;
		line += " active=" + go.activeInHierarchy + " world=" + go.transform.position;
		Camera camera = Camera.main;
		if (camera != null)
		{
			Vector3 p = camera.WorldToScreenPoint(go.transform.position);
			line += " screen=(" + Math.Round(p.x) + ", " + Math.Round(p.y) + ")";
		}
		return line;
	}
}
