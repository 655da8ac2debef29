// Stand-in for the EncryptedPlayerPrefs helper: values live in PlayerPrefs, each with a check value made from the key, the value and `keys`; a value whose check fails reads as the default.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs
{
	public static string[] keys;

	const string CheckSuffix = "_check";

	static string Check(string key, string type, string value)
	{
		string text = type + "|" + key + "|" + value + "|" + string.Join("|", keys ?? new string[0]);
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text)));
	}

	static bool Valid(string key, string type, string value)
	{
		return PlayerPrefs.HasKey(key) && PlayerPrefs.GetString(key + CheckSuffix, "") == Check(key, type, value);
	}

	static string FloatText(float value) { return BitConverter.SingleToInt32Bits(value).ToString(CultureInfo.InvariantCulture); }

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key) && PlayerPrefs.HasKey(key + CheckSuffix);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.SetString(key + CheckSuffix, Check(key, "int", value.ToString(CultureInfo.InvariantCulture)));
	}

	public static int GetInt(string key, int defaultValue)
	{
		int value = PlayerPrefs.GetInt(key, defaultValue);
		return Valid(key, "int", value.ToString(CultureInfo.InvariantCulture)) ? value : defaultValue;
	}

	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
		PlayerPrefs.SetString(key + CheckSuffix, Check(key, "float", FloatText(value)));
	}

	public static float GetFloat(string key, float defaultValue)
	{
		float value = PlayerPrefs.GetFloat(key, defaultValue);
		return Valid(key, "float", FloatText(value)) ? value : defaultValue;
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.SetString(key + CheckSuffix, Check(key, "string", value));
	}

	public static string GetString(string key, string defaultValue)
	{
		string value = PlayerPrefs.GetString(key, defaultValue);
		return Valid(key, "string", value) ? value : defaultValue;
	}
}
