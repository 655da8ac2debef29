// Stand-in for Anti-Cheat Toolkit's ObscuredInt, ObscuredString and ObscuredPrefs: plain values, prefs kept in PlayerPrefs.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		/// <summary>
		/// Held as is, whereas the real ObscuredInt keeps its value encrypted in memory.
		/// </summary>
		readonly int value;
		ObscuredInt(int value) { this.value = value; }
		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.value; }
		public override string ToString() { return value.ToString(); }
	}

	public sealed class ObscuredString
	{
		readonly string value;
		ObscuredString(string value) { this.value = value; }
		public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
		public static implicit operator string(ObscuredString value) { return value == null ? null : value.value; }
		public override string ToString() { return value; }
	}

	/// <summary>
	/// Keys and values reach PlayerPrefs unchanged here, unlike Anti-Cheat Toolkit, which stores
	/// them encrypted.
	/// </summary>
	public static class ObscuredPrefs
	{
		public static void SetString(string key, string value) { UnityEngine.PlayerPrefs.SetString(key, value); }
		public static string GetString(string key, string defaultValue) { return UnityEngine.PlayerPrefs.GetString(key, defaultValue); }
		public static void SetInt(string key, int value) { UnityEngine.PlayerPrefs.SetInt(key, value); }
		public static int GetInt(string key, int defaultValue) { return UnityEngine.PlayerPrefs.GetInt(key, defaultValue); }
		public static void SetFloat(string key, float value) { UnityEngine.PlayerPrefs.SetFloat(key, value); }
		public static float GetFloat(string key, float defaultValue) { return UnityEngine.PlayerPrefs.GetFloat(key, defaultValue); }
		public static void SetBool(string key, bool value) { UnityEngine.PlayerPrefs.SetInt(key, value ? 1 : 0); }
		public static bool GetBool(string key, bool defaultValue) { return UnityEngine.PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0; }
		public static void DeleteKey(string key) { UnityEngine.PlayerPrefs.DeleteKey(key); }
		public static void Save() { UnityEngine.PlayerPrefs.Save(); }
		public static void DeleteAll() { UnityEngine.PlayerPrefs.DeleteAll(); }
	}
}
