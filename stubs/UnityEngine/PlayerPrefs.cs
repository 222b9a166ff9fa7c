// Stand-in for Unity's PlayerPrefs: ints, floats and strings kept in memory, read lazily from and written by Save()
// to the file named by the environment variable PLAYERPREFS_FILE (unset = memory only).
// File format: one line per key, "<type>\t<key>\t<value>" with type i, f or s; \, tab and newline escaped as \\ \t \n.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values == null)
				{
					s_values = new Dictionary<string, object>();
					string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
					if (!string.IsNullOrEmpty(file) && File.Exists(file))
						foreach (string line in File.ReadAllLines(file))
						{
							string[] p = line.Split('\t');
							if (p.Length != 3) continue;
							string key = Unescape(p[1]), v = Unescape(p[2]);
							if (p[0] == "i") s_values[key] = int.Parse(v, CultureInfo.InvariantCulture);
							else if (p[0] == "f") s_values[key] = float.Parse(v, CultureInfo.InvariantCulture);
							else s_values[key] = v;
						}
				}
				return s_values;
			}
		}

		/// <summary>Forgets memory; the file is read again at next use (Engine.Reset).</summary>
		internal static void Forget() { s_values = null; }

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is T t ? t : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }

		/// <summary>
		/// Only a call to Save writes the file here, whereas Unity also writes preferences to disk
		/// by itself when the application quits.
		/// </summary>
		public static void Save()
		{
			string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
			if (string.IsNullOrEmpty(file)) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			string tmp = file + ".tmp";
			File.WriteAllText(tmp, sb.ToString());
			File.Move(tmp, file, true);
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}
	}
}
