using UnityEngine;
using Garvevik;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Used to save data by Garvevik.SaveDataManager
/// </summary>
public class SampleLocalData : SaveDataManager {
	
	// Register key
	private static readonly string SYSTEM_HIGHSCORE_KEY = "SYSTEM_HIGHSCORE_KEY";
	
	/// <summary>
	/// Reads 0 when the key was never set or was deleted. Each ++ reads through GetInt and writes
	/// back through SetInt.
	/// </summary>
	public static ObscuredInt high_score {
		get{ return GetInt( SYSTEM_HIGHSCORE_KEY , 0); }
		set{ SetInt( SYSTEM_HIGHSCORE_KEY , value); }
	}

	public static void DeleteHighScore() {
		DeleteKey( SYSTEM_HIGHSCORE_KEY );
	}

}
