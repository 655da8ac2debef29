/*
 * Each test boots BootScene as a development build, whose title shows a DebugButton, taps it to
 * open DebugDialog, then taps the dialog's actions. Results are read from UserData, from the
 * engine's printed lines and from Host.Describe's list of IMGUI labels.
 */
using System.Linq;
using Data;
using Garvevik;
using UnityEngine;
using Xunit;

// The title's debug menu of a development build: DebugButton and the DebugDialog actions.
[Collection("Engine")]
public class DebugTests
{
	/// <summary>
	/// Only a development build shows DebugButton; two seconds of game time let the boot scene
	/// reach the title first.
	/// </summary>
	static Engine OpenDebugDialog()
	{
		var run = new Engine("BootScene", development: true);
		Host.Wait(2f);
		run.Tap("DebugButton", 0.1f);
		Assert.NotNull(GameObject.Find("DebugDialog"));
		return run;
	}

	/// <summary>
	/// The log is taken as shown when some IMGUI label line from Host.Describe carries the
	/// "DebugDialog : " prefix.
	/// </summary>
	static bool LogShown() { return Host.Describe().Split('\n').Any(l => l.StartsWith("gui label:") && l.Contains("DebugDialog : ")); }

	[Fact]
	public void DialogActionsToggleTheLogOpenStagesAddKeysAndClearTheShareDay()
	{
		var run = OpenDebugDialog();
		UserData.Instance.SetInt("key_count", 995);
		UserData.Instance.SetString("sns_incentive_time", "20240102");

		// With the log switched on, two taps on DebugButton write lines to it, so there is text
		// for a label to show.
		run.Tap("LogDisp", 0.1f).Tap("DebugButton", 0.1f).Tap("DebugButton", 0.1f);   // the button logs what it does
		Assert.True(LogShown());
		run.Tap("LogDisp", 0.1f);
		Assert.False(LogShown());

		run.Tap("StageAllOpen", 0.1f);
		for (int i = 0; i <= 8; i++) Assert.Equal(1, UserData.Instance.GetInt("area_open" + i, 0));
		for (int i = 1; i <= 80; i++) Assert.Equal(1, UserData.Instance.GetInt("stage_clear" + i, 0));
		Assert.True(run.Printed("dialog: StageOpen / ステージを全てクリア済みにしました [OK]"));

		run.Tap("AddKey", 0.1f);
		// 995 plus the ten keys AddKey gives is 1005, past the 999 limit a stage clear keeps.
		Assert.Equal(1005, UserData.Instance.GetInt("key_count", 0));   // no cap here

		run.Tap("DayClear", 0.1f);
		Assert.Equal("", UserData.Instance.GetString("sns_incentive_time"));
		Assert.True(run.Printed("dialog: StageOpen / クリアしました [OK]"));

		run.Tap("DebugClose", 0.1f);
		Assert.Null(GameObject.Find("DebugDialog"));
		Assert.NotNull(GameObject.Find("DebugButton"));
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void ResetUserDataWipesAndQuits()
	{
		var run = OpenDebugDialog();
		UserData.Instance.SetInt("key_count", 7);
		run.Tap("ResetUserData", 0.1f);
		Assert.True(Host.QuitRequested);
		Assert.True(run.Printed("quit"));

		// Restarting on the same data folder reads the save back from disk, so the wipe is shown
		// to persist and not just to live in memory.
		run.Restart("None");
		Assert.False(UserData.Instance.HasKey("key_count"));
		Assert.Equal("", (string)SaveDataManager.user_id);
	}
}
