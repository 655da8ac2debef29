/*
 * Stores the high score under one fixed key through SaveDataManager, reading 0 when unset;
 * DeleteHighScore removes that key.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Garvevik;

public class ClientLocalData : Garvevik.SaveDataManager
{
	static readonly string SYSTEM_HIGHSCORE_KEY = "SYSTEM_HIGHSCORE_KEY";

	public static ObscuredInt high_score
	{
		get
		{
			return GetInt(SYSTEM_HIGHSCORE_KEY,0);
		}
		set
		{
			SetInt(SYSTEM_HIGHSCORE_KEY, value);
		}
	}

	public static void DeleteHighScore()
	{
		DeleteKey(SYSTEM_HIGHSCORE_KEY);
	}

}
