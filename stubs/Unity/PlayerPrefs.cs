// Stand-in for Unity's PlayerPrefs: the values live in one plain text file, a line a key (key, type
// letter, value, split by tabs), at the path in the environment variable PLAYERPREFS_FILE, by default
// .playerprefs in the user's home.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath
		{
			get
			{
				return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs");
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return values;
				foreach (string line in File.ReadAllLines(FilePath))
				{
					string[] parts = line.Split('\t');
					if (parts[1] == "i") values[parts[0]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
					else if (parts[1] == "f") values[parts[0]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
					else values[parts[0]] = parts[2];
				}
				return values;
			}
		}

		internal static void Reload()
		{
			values = null;
		}

		/// <summary>
		/// Writes the file only when called. Unity's PlayerPrefs also writes to disk when the
		/// application quits, which this stub never does on its own.
		/// </summary>
		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(v => v.Key + "\t" + (v.Value is int ? "i" : v.Value is float ? "f" : "s") + "\t" + Convert.ToString(v.Value, CultureInfo.InvariantCulture)));
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0)
		{
			return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}
	}
}
