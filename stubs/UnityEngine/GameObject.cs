// Stand-in for the Unity engine's GameObject: a named, tagged node that holds components and
// children. Find looks at active objects only; SendMessage calls the named method on every
// component, private ones included.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// GameObject keeps its components in the order they were attached, with its Transform first,
	/// and registers itself with Host when constructed. Activation and AddComponent hand the object
	/// to Host so its behaviours get Awake, and lookups and messages walk the component list.
	/// </summary>
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public bool isStatic;
		internal bool activeSelf = true;
		internal bool isPrefab;
		internal bool keepOnLoad;
		internal readonly List<Component> components = new List<Component>();
		private readonly Transform myTransform;

		public GameObject(string name)
		{
			this.name = name;
			myTransform = new Transform();
			Attach(myTransform);
			Host.objects.Add(this);
		}

		public Transform transform
		{
			get { return myTransform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = myTransform; t != null; t = t.parent)
				{
					if (!t.gameObject.activeSelf) return false;
				}
				return true;
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
			if (value && activeInHierarchy) Host.Awaken(new List<GameObject> { this });
		}

		public void SetActiveRecursively(bool value)
		{
			activeSelf = value;
			foreach (Transform child in myTransform.children.ToArray()) child.gameObject.SetActiveRecursively(value);
			if (value && activeInHierarchy) Host.Awaken(new List<GameObject> { this });
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (!isPrefab && activeInHierarchy) Host.Awaken(new List<GameObject> { this });
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T) return (T)(object)c;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
			{
				if (c is T) list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		// Depth first, this object first; inactive children are left out.
		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}

		private static void Collect<T>(GameObject go, List<T> list)
		{
			foreach (Component c in go.components)
			{
				if (c is T) list.Add((T)(object)c);
			}
			foreach (Transform child in go.transform.children)
			{
				if (child.gameObject.activeSelf) Collect(child.gameObject, list);
			}
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public void SendMessage(string methodName)
		{
			Deliver(methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Deliver(methodName, null, false, options);
		}

		public void SendMessage(string methodName, object value)
		{
			Deliver(methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Deliver(methodName, value, true, options);
		}

		private void Deliver(string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (!destroyed && activeInHierarchy)
			{
				foreach (Component c in components.ToArray())
				{
					MethodInfo m = FindReceiver(c.GetType(), methodName, value, hasValue);
					if (m == null) continue;
					received = true;
					ParameterInfo[] ps = m.GetParameters();
					object[] args = ps.Length == 0 ? null : new object[] { hasValue ? value : DefaultOf(ps[0].ParameterType) };
					try
					{
						m.Invoke(c, args);
					}
					catch (TargetInvocationException e)
					{
						System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
				}
			}
			// Unity only logs an error when no component receives the message, but this stub
			// throws a MissingMethodException to the caller.
			if (!received && options == SendMessageOptions.RequireReceiver)
				throw new MissingMethodException("SendMessage " + methodName + " has no receiver on " + name);
		}

		private static object DefaultOf(Type t)
		{
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}

		internal static MethodInfo FindReceiver(Type type, string methodName, object value, bool hasValue)
		{
			MethodInfo withoutArg = null;
			MethodInfo withArg = null;
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 && withoutArg == null) withoutArg = m;
					if (ps.Length == 1 && withArg == null && (value == null ? !ps[0].ParameterType.IsValueType || !hasValue : ps[0].ParameterType.IsInstanceOfType(value))) withArg = m;
				}
			}
			if (hasValue) return withArg ?? withoutArg;
			return withoutArg ?? withArg;
		}

		/// <summary>
		/// Matches the whole name only, while Unity's Find also takes a path with slashes through
		/// the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.objects)
			{
				if (go.name == name && Host.IsLive(go)) return go;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Host.objects)
			{
				if (go.tag == tag && Host.IsLive(go)) return go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject go in Host.objects)
			{
				if (go.tag == tag && Host.IsLive(go)) list.Add(go);
			}
			return list.ToArray();
		}
	}
}
