// Stand-in for the store SDK's key-value storage (Soomla.KeyValueStorage, not rebuilt), and the storage under all
// store data: strings in UnityEngine.PlayerPrefs under the prefix "soomla.", saved at once like the SDK's own storage.
using UnityEngine;

namespace Soomla
{
	public static class KeyValueStorage
	{
		public static string GetValue(string key) { return StoredData.Get("kv." + key); }
		public static void SetValue(string key, string val) { StoredData.Set("kv." + key, val); }
		public static void DeleteKeyValue(string key) { StoredData.Set("kv." + key, null); }
	}

	internal static class StoredData
	{
		const string PREFIX = "soomla.";

		internal static string Get(string key)
		{
			return PlayerPrefs.HasKey(PREFIX + key) ? PlayerPrefs.GetString(PREFIX + key) : null;
		}

		// A null value removes the key.
		internal static void Set(string key, string val)
		{
			if (val != null)
				PlayerPrefs.SetString(PREFIX + key, val);
			else if (PlayerPrefs.HasKey(PREFIX + key))
				PlayerPrefs.DeleteKey(PREFIX + key);
			else
				return;
			PlayerPrefs.Save();
		}
	}
}
