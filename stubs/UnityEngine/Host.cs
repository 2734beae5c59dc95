// Stand-in for the Unity engine's player loop. A host program registers the scenes it builds in
// code, loads one, and runs frames: each frame starts new behaviours, runs as many FixedUpdates as
// Time.fixedDeltaTime fits into the time passed, then Update, coroutines, due destroys and a
// scene load asked for during the frame. What the engine would show (scene loads, opened
// addresses, analytics events, quitting) is written as lines to Host.Out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	/// <summary>
	/// Host owns the object list, the registered scene builders, the destroy queue and the running
	/// coroutines. LoadScene destroys every object whose root is not kept on load and runs the
	/// builder with Awake held back. It then wakes only the objects the builder added. Frame drives
	/// one step of the loop, scaled by Time.timeScale.
	/// </summary>
	public static class Host
	{
		public static TextWriter Out = Console.Out;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static bool building;
		internal static string pendingScene;

		public static string CurrentScene { get; private set; }
		public static bool HasQuit { get; internal set; }

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		// Forgets every object, the clock, the input and the stored preferences read so far.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			pendingScene = null;
			CurrentScene = null;
			HasQuit = false;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
			UnityEngine.Cloud.Analytics.UnityAnalytics.Reset();
			UnityAdsHelper.Reset();
		}

		// Marks an object built for a scene as a prefab: it is not in the scene, gets no Awake, and
		// is only there to be instantiated.
		public static GameObject Prefab(GameObject go)
		{
			go.isPrefab = true;
			foreach (Transform child in go.transform.children) Prefab(child.gameObject);
			return go;
		}

		internal static bool IsLive(GameObject go)
		{
			return !go.destroyed && !go.isPrefab && go.activeInHierarchy;
		}

		// The scene's objects: the active ones, or all of them.
		public static IEnumerable<GameObject> LiveObjects(bool includeInactive = false)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (IsLive(go) || includeInactive && !go.destroyed && !go.isPrefab) yield return go;
			}
		}

		public static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) throw new InvalidOperationException("No scene is registered as " + name);
			pendingScene = null;
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && !go.transform.root.gameObject.keepOnLoad) DestroyNow(go);
			}
			destroyQueue.RemoveAll(e => e.Key.destroyed);
			coroutines.RemoveAll(c => c.owner.destroyed);
			int first = objects.Count;
			building = true;
			try
			{
				build();
			}
			finally
			{
				building = false;
			}
			CurrentScene = name;
			Out.WriteLine("scene " + name);
			Awaken(objects.GetRange(first, objects.Count - first));
		}

		internal static void Awaken(List<GameObject> list)
		{
			if (building) return;
			foreach (GameObject go in list) AwakenTree(go);
		}

		private static void AwakenTree(GameObject go)
		{
			if (go.destroyed || go.isPrefab || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.awoken || mb.destroyed) continue;
				mb.awoken = true;
				Call(mb, "Awake", null);
			}
			foreach (Transform child in go.transform.children.ToArray()) AwakenTree(child.gameObject);
		}

		private static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
			{
				if (!IsLive(go)) continue;
				foreach (Component c in go.components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.awoken) list.Add(mb);
				}
			}
			return list;
		}

		private static bool Runs(MonoBehaviour mb)
		{
			return mb.enabled && !mb.destroyed && IsLive(mb.gameObject);
		}

		// One frame of 1/60 s.
		public static void Frame()
		{
			Input.BeginFrame();
			Time.deltaTime = Time.timeScale / 60f;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.started || !Runs(mb)) continue;
				mb.started = true;
				Call(mb, "Start", null);
			}
			float frameDelta = Time.deltaTime;
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 0.0001f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Behaviours())
				{
					if (mb.started && Runs(mb)) Call(mb, "FixedUpdate", null);
				}
			}
			Time.deltaTime = frameDelta;
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.started && Runs(mb)) Call(mb, "Update", null);
			}
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.owner.destroyed) coroutines.Remove(c);
				else if (Runs(c.owner) && Time.time >= c.resumeAt) Step(c);
			}
			for (int i = 0; i < destroyQueue.Count; i++)
			{
				if (destroyQueue[i].Value > Time.time) continue;
				Object o = destroyQueue[i].Key;
				destroyQueue.RemoveAt(i--);
				DestroyNow(o);
			}
			Input.EndFrame();
			if (pendingScene != null) LoadScene(pendingScene);
		}

		// The app goes to the background (true) or comes back (false).
		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (Runs(mb)) Call(mb, "OnApplicationPause", paused);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			if (Step(c)) coroutines.Add(c);
			return c;
		}

		private static bool Step(Coroutine c)
		{
			if (!c.routine.MoveNext())
			{
				coroutines.Remove(c);
				return false;
			}
			// Any yielded value other than WaitForSeconds, null or a Coroutine included, resumes
			// once Time.time has moved on; Unity waits for a yielded Coroutine to finish.
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			c.resumeAt = Time.time + (wait != null ? wait.seconds : 0.0001f);
			return true;
		}

		internal static void ScheduleDestroy(Object o, float at)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(o, at));
		}

		/// <summary>
		/// Unity calls OnDestroy on each awoken MonoBehaviour it destroys, but this removal calls
		/// no message on the behaviours.
		/// </summary>
		private static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			Component c = o as Component;
			if (c != null)
			{
				if (c is Transform)
				{
					DestroyNow(c.gameObject);
					return;
				}
				c.owner.components.Remove(c);
				c.destroyed = true;
				return;
			}
			GameObject go = (GameObject)o;
			foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
			go.transform.SetParentLocal(null);
			foreach (Component part in go.components) part.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		private static void Call(MonoBehaviour mb, string methodName, object value)
		{
			string key = mb.GetType().FullName + "." + methodName;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				m = GameObject.FindReceiver(mb.GetType(), methodName, value, value != null);
				methods[key] = m;
			}
			if (m == null) return;
			try
			{
				m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}
}
