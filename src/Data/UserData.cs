/*
 * Persists key-value settings through EncryptedPlayerPrefs, or plain PlayerPrefs when the DEBUG
 * flag is set. Access goes through the lazily created Instance, whose first use assigns the key
 * set EncryptedPlayerPrefs works with, so reads and writes should go through Instance. Parameter
 * lists the save key names.
 */
using UnityEngine;
using Garvevik;


using BrateNor;

namespace Data
{
	public class UserData
	{
		/// <summary>
		/// Save keys, the same as the GameDefine key names.
		/// </summary>
		public static class Parameter
		{
			public const string current_result = GameDefine.CurrentResult;
			public const string current_stage_index = GameDefine.CurrentStageIndex;
			public const string sns_incentive_time = GameDefine.SNSIncentive;
			public const string key_count = GameDefine.KeyCount;
		}



		private static bool DEBUG = false;

		public UserData()
		{
		}
		
		// 唯一のインスタンスがデータを持つ
		static UserData instance = null;
		
		//唯一のインスタンスを取得する
		public static UserData Instance
		{
			get {
				if (instance == null)
				{
					//アプリのシリアルキーは5個定義しないといけないぽ
					instance = new UserData();
					
					// Runs once, on the first Instance access, before any encrypted read or write
					// made through the instance.
					EncryptedPlayerPrefs.keys = new string[]{"KEY_PLACEHOLDER_1","KEY_PLACEHOLDER_2","KEY_PLACEHOLDER_3","KEY_PLACEHOLDER_4","KEY_PLACEHOLDER_5"};
	
				}
				return instance;
			}
		}

		public void AllClear()
		{
			// Wipes every PlayerPrefs entry, but only in development builds; elsewhere it does
			// nothing.
			if(!Debug.isDebugBuild)
			{
				return;
			}

			PlayerPrefs.DeleteAll();

		}

		public bool HasKey( string key )
		{
			if (DEBUG) {
				return PlayerPrefs.HasKey(key);
			}
			return EncryptedPlayerPrefs.HasKey(key);
		}

		public void SetInt( string key, int value )
		{
			if (DEBUG) {
				PlayerPrefs.SetInt(key, value);
			} else {
				EncryptedPlayerPrefs.SetInt(key, value);
                // Encrypted writes call PlayerPrefs.Save right away; the DEBUG branch does not.
                PlayerPrefs.Save();
			}
		}
		
		public int GetInt( string key, int def_value = 0 )
		{
			if (DEBUG) {
				return PlayerPrefs.GetInt(key, def_value);
			}
			return EncryptedPlayerPrefs.GetInt(key, def_value);
		}
		
		
		public void SetFloat( string key, float value )
		{
			if (DEBUG) {
				PlayerPrefs.SetFloat(key, value);
			} else {
				EncryptedPlayerPrefs.SetFloat(key, value);
                PlayerPrefs.Save();
			}
		}
		
		public float GetFloat( string key )
		{
			if (DEBUG) {
				return PlayerPrefs.GetFloat(key, 0.0f);
			}
			// Missing keys read as 0.0f, just as GetString returns string.Empty.
			return EncryptedPlayerPrefs.GetFloat(key, 0.0f);
		}
		
		
		public void SetString( string key, string value )
		{
			if (DEBUG) {
				PlayerPrefs.SetString(key, value);
			} else {
				EncryptedPlayerPrefs.SetString(key, value);
                PlayerPrefs.Save();
			}
		}
		
		public string GetString( string key )
		{
			if (DEBUG) {
				return PlayerPrefs.GetString(key, string.Empty);
			}
			return EncryptedPlayerPrefs.GetString(key, string.Empty);
		}


	}
}
