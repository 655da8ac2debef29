/*
 * Checks that ints, floats and strings written through Data.UserData read back after
 * Engine.Restart. It also checks that AllClear erases them only when the host runs a development
 * build.
 */
using Data;
using UnityEngine;
using Xunit;

// Data.UserData values kept through EncryptedPlayerPrefs and PlayerPrefs across a restart of the game.
[Collection("Engine")]
public class SaveTests
{
	[Fact]
	public void ValuesSurviveARestart()
	{
		var run = new Engine();
		UserData.Instance.SetInt(UserData.Parameter.key_count, 7);
		UserData.Instance.SetFloat("sns_incentive_waittime", 2.5f);
		UserData.Instance.SetString(UserData.Parameter.sns_incentive_time, "2024/01/02");

		run.Restart();
		Assert.True(UserData.Instance.HasKey("key_count"));
		Assert.Equal(7, UserData.Instance.GetInt("key_count"));
		Assert.Equal(2.5f, UserData.Instance.GetFloat("sns_incentive_waittime"));
		Assert.Equal("2024/01/02", UserData.Instance.GetString("sns_incentive_time"));
		// A key that was never set returns the default it is given, here 3.
		Assert.Equal(3, UserData.Instance.GetInt("stage_clear1", 3));
	}

	[Fact]
	public void AllClearWipesOnlyInADevelopmentBuild()
	{
		var run = new Engine();
		UserData.Instance.SetInt("key_count", 7);
		// With false as the last argument the host runs a non-development build, and there
		// AllClear leaves the count at 7.
		Host.Start("None", run.Dir, false);
		UserData.Instance.AllClear();
		Assert.Equal(7, UserData.Instance.GetInt("key_count"));
		run.Restart();   // development build
		UserData.Instance.AllClear();
		Assert.Equal(0, UserData.Instance.GetInt("key_count"));
	}
}
