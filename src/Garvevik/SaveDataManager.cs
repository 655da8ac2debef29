/*
 * Stores app values in the anti-cheat library's ObscuredPrefs store through static pass-through
 * methods, one pair for each value type. Two typed properties hold a device UUID and a user ID,
 * both built on GetString and SetString, and each Delete method clears one of their keys through
 * DeleteKey.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Garvevik
{
	public class SaveDataManager {
		/// <summary>
		/// These are the keys under which the two identifiers are stored, and DeleteUUID and
		/// DeleteUserId remove exactly these entries.
		/// </summary>
		private static readonly string SYSTEM_UUID_KEY = "SYSTEM_UUID_KEY";
		private static readonly string SYSTEM_USERID_KEY = "SYSTEM_USERID_KEY";

		public static ObscuredString uuid
		{
			get
			{
				// An empty stored value counts as missing, so a blank UUID is replaced just like
				// an absent one. The first read creates a GUID string and writes it, and every
				// later read returns that same value until DeleteUUID or the setter changes it.
				string value = GetString(SYSTEM_UUID_KEY, string.Empty);
				if (string.IsNullOrEmpty(value))
				{
					value = System.Guid.NewGuid().ToString();
					SetString(SYSTEM_UUID_KEY, value);
				}
				return value;
			}
			set
			{
				SetString(SYSTEM_UUID_KEY, value);
			}
		}

		public static ObscuredString user_id
		{
			get
			{
				// Unlike uuid, nothing is created here, so an unset user ID reads as an empty
				// string.
				return GetString(SYSTEM_USERID_KEY, string.Empty);
			}
			set
			{
				SetString(SYSTEM_USERID_KEY, value);
			}
		}

		public static void DeleteUUID()
		{
			DeleteKey(SYSTEM_UUID_KEY);
		}

		public static void DeleteUserId()
		{
			DeleteKey(SYSTEM_USERID_KEY);
		}
		
		public static void SetString(string key, string value)
		{
			ObscuredPrefs.SetString(key, value);
		}
		
		public static string GetString(string key, string defaultValue)
		{
			return ObscuredPrefs.GetString(key, defaultValue);
		}
		
		public static void SetInt(string key, int value)
		{
			ObscuredPrefs.SetInt(key, value);
		}
		
		public static int GetInt(string key, int defaultValue)
		{
			return ObscuredPrefs.GetInt(key, defaultValue);
		}
		
		public static void SetFloat(string key, float value)
		{
			ObscuredPrefs.SetFloat(key, value);
		}
		
		public static float GetFloat(string key, float defaultValue)
		{
			return ObscuredPrefs.GetFloat(key, defaultValue);
		}
		
		public static void SetBool(string key, bool value)
		{
			ObscuredPrefs.SetBool(key, value);
		}
		
		public static bool GetBool(string key, bool defaultValue)
		{
			return ObscuredPrefs.GetBool(key, defaultValue);
		}
		
		public static void DeleteKey(string key)
		{
			ObscuredPrefs.DeleteKey(key);
		}
		
		public static void Save()
		{
			ObscuredPrefs.Save();
		}
		
		/// <summary>
		/// The Obsolete attribute makes every call to DeleteAll raise a compiler warning that
		/// points to DeleteKey.
		/// </summary>
		[Obsolete("Not working on Android. Use DeleteKey.")]
		public static void DeleteAll()
		{
			ObscuredPrefs.DeleteAll();
		}

	}
}
