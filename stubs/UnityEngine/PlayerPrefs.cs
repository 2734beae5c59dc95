// Stand-in for the Unity engine's PlayerPrefs: int, float and string values kept in memory and
// written by Save to the file named by the environment variable UNITY_PLAYERPREFS (by default
// PlayerPrefs.prefs in the working folder), one "key<TAB>type<TAB>value" line each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, KeyValuePair<char, string>> values;

		private static string FilePath
		{
			get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "PlayerPrefs.prefs"; }
		}

		// Drops what is in memory; the next call reads the file again.
		internal static void Reload()
		{
			values = null;
		}

		private static Dictionary<string, KeyValuePair<char, string>> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, KeyValuePair<char, string>>();
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] parts = line.Split('\t');
						if (parts.Length == 3 && parts[1].Length == 1) values[Unescape(parts[0])] = new KeyValuePair<char, string>(parts[1][0], Unescape(parts[2]));
					}
				}
				return values;
			}
		}

		public static void SetInt(string key, int value) { Values[key] = new KeyValuePair<char, string>('i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Values[key] = new KeyValuePair<char, string>('f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Values[key] = new KeyValuePair<char, string>('s', value ?? string.Empty); }

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			KeyValuePair<char, string> v;
			int result;
			if (Values.TryGetValue(key, out v) && v.Key == 'i' && int.TryParse(v.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) return result;
			return defaultValue;
		}

		/// <summary>
		/// Unity also has one-argument GetFloat and GetString overloads that default to 0 and an
		/// empty string; this stub lacks them.
		/// </summary>
		public static float GetFloat(string key, float defaultValue)
		{
			KeyValuePair<char, string> v;
			float result;
			if (Values.TryGetValue(key, out v) && v.Key == 'f' && float.TryParse(v.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result)) return result;
			return defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			KeyValuePair<char, string> v;
			if (Values.TryGetValue(key, out v) && v.Key == 's') return v.Value;
			return defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void Save()
		{
			var text = new StringBuilder();
			foreach (var pair in Values) text.Append(Escape(pair.Key)).Append('\t').Append(pair.Value.Key).Append('\t').Append(Escape(pair.Value.Value)).Append('\n');
			string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
			Directory.CreateDirectory(dir);
			File.WriteAllText(FilePath, text.ToString());
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
		}

		private static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
				}
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}
	}
}
