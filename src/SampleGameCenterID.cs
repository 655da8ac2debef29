/*
 * Holds static leaderboard and achievement ID strings; SampleScene passes them to
 * GameCenterManager when reporting scores and achievement progress.
 */
using UnityEngine;

/// <summary>
/// Represents for GameCenterID
/// </summary>
public class SampleGameCenterID
{
	public static readonly string leaderboard00 = "YOUR_LEADERBOARD_ID_00";
	public static readonly string achievement00 = "YOUR_ACHIEVEMENT_ID_00";
	public static readonly string achievement01 = "YOUR_ACHIEVEMENT_ID_01";
	public static readonly string achievement02 = "YOUR_ACHIEVEMENT_ID_02";
}
