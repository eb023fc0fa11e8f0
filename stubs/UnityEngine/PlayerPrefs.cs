// Stand-in for UnityEngine.PlayerPrefs (Unity engine, not rebuilt): key/value settings kept as plain JSON in the file named by env PREFS_FILE.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static string path;

		static Dictionary<string, object> D { get { if (data == null) Use(path); return data; } }

		internal static void Use(string file)
		{
			string env = Environment.GetEnvironmentVariable("PREFS_FILE");
			path = file ?? (string.IsNullOrEmpty(env) ? "playerprefs.json" : env);
			data = new Dictionary<string, object>();
			if (!File.Exists(path)) return;
			foreach (var kv in JObject.Parse(File.ReadAllText(path)))
				data[kv.Key] = kv.Value.Type == JTokenType.Integer ? (object)(int)kv.Value
					: kv.Value.Type == JTokenType.Float ? (object)(float)kv.Value : (string)kv.Value;
		}

		public static int GetInt(string key, int defaultValue = 0) { object v; return D.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { object v; return D.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return D.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { D[key] = value; }
		public static void SetFloat(string key, float value) { D[key] = value; }
		public static void SetString(string key, string value) { D[key] = value ?? ""; }
		public static bool HasKey(string key) { return D.ContainsKey(key); }
		public static void DeleteKey(string key) { D.Remove(key); }

		/// <summary>
		/// Nothing is written unless Save is called; Unity also saves on quitting.
		/// </summary>
		public static void Save()
		{
			if (data == null) return;
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(dir);
			File.WriteAllText(path, JsonConvert.SerializeObject(data, Formatting.Indented));
		}
	}
}
