// Stand-in for the Unity engine (UnityEngine.Object): the engine cannot run here, so this is a
// plain in-memory version of its object model. A destroyed object compares equal to null and
// converts to false; Instantiate clones a GameObject tree; Destroy takes effect at the end of the
// frame, or after the given seconds.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		private string objectName = string.Empty;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b)) return true;
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull) return aNull && bNull;
			return false;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			if (other is Object) return this == (Object)other;
			return other == null && IsNull(this);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Unlike Unity, which also clones a lone component and applies the rotation, only a
		/// GameObject can be cloned here and the rotation argument is ignored.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject;
			if (source == null) throw new ArgumentException("Only a GameObject can be instantiated here");
			var map = new Dictionary<Object, Object>();
			var clones = new List<GameObject>();
			GameObject clone = CloneTree(source, map, clones);
			foreach (var pair in map)
			{
				Component from = pair.Key as Component;
				if (from != null && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			}
			clone.name = source.name + "(Clone)";
			clone.transform.position = position;
			Host.Awaken(clones);
			return clone;
		}

		private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<GameObject> clones)
		{
			GameObject go = new GameObject(source.name);
			clones.Add(go);
			go.tag = source.tag;
			go.isStatic = source.isStatic;
			go.activeSelf = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.eulerAngles = source.transform.eulerAngles;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childClone = CloneTree(child.gameObject, map, clones);
				childClone.transform.SetParentLocal(go.transform);
			}
			return go;
		}

		// Scripts keep their public fields; the stand-in's own components keep all of theirs.
		private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			Behaviour b = from as Behaviour;
			if (b != null) ((Behaviour)to).enabled = b.enabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				BindingFlags flags = BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.Public;
				if (t.Assembly == typeof(Object).Assembly) flags |= BindingFlags.NonPublic;
				foreach (FieldInfo f in t.GetFields(flags))
				{
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			Object mapped;
			if (!ReferenceEquals(o, null)) return map.TryGetValue(o, out mapped) ? mapped : o;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				if (typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			return value;
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Host.ScheduleDestroy(obj, Time.time + t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}
	}
}
