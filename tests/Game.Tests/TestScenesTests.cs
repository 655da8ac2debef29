/*
 * Starts each developer scene in its own Engine and drives it by taps. The tests check the printed
 * scene, dialog and intent lines, and that no errors were logged. The last test starts a local
 * GameServer and points the game at it through GAME_SERVER_URL. It restores the earlier value in
 * finally, so later tests see it unchanged.
 */
using System;
using Data;
using Garvevik;
using UnityEngine;
using Xunit;
using static Engine;

// The developers' scenes: the stage picker, TestScene, OptionScene and the framework's IMGUI SampleScene.
[Collection("Engine")]
public class TestScenesTests
{
	[Fact]
	public void StagePickerStepsAndStartsTheChosenStage()
	{
		var run = new Engine("StageSelectTestScene", development: false);
		Host.Wait(1f);
		Assert.Equal("1", Label("StageIndex"));
		Assert.False(Enabled("ButtonBack"));   // the first row
		// Three steps forward and one back leave the picker on stage 3.
		run.Tap("ButtonNext", 0.1f).Tap("ButtonNext", 0.1f).Tap("ButtonNext", 0.1f).Tap("ButtonBack", 0.1f);
		Assert.Equal("3", Label("StageIndex"));
		// The comment label shows stage 3's name as GameData holds it.
		Assert.Equal(GameData.Instance.GetStageParam<int>("Id", 3).Name, Label("StageComment"));
		run.Tap("ButtonExec", 1.5f);
		Assert.Equal(3, UserData.Instance.GetInt("current_stage_index", 0));
		Assert.True(run.Printed("scene: GameScene"));

		UserData.Instance.SetInt("current_stage_index", 80);   // the rows end before the "End" row
		run = run.Restart("StageSelectTestScene", development: false);
		Host.Wait(1f);
		Assert.Equal("80", Label("StageIndex"));
		// At 80 there is no next row, so the Next button is disabled.
		Assert.False(Enabled("ButtonNext"));
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void TestSceneNativeDialogCallsBackAndRebootGoesToTheTitle()
	{
		var run = new Engine("TestScene", development: true);
		Host.Wait(0.5f);
		run.Tap("ButtonDialog", 0.1f);
		Assert.True(run.Printed("dialog: Test Title / Test Message [OK]"));
		// Answering OK runs the dialog's callback, which shows in the log a frame later.
		Assert.True(Phone.AnswerDialog(true));
		Host.Frame();
		Assert.True(run.Printed("log: CallBack ======================="));
		run.Tap("ButtonOpenDialog", 0.1f);
		Assert.Null(GameObject.Find("Dialog"));

		// Reboot passes through BootScene on its way to the title. The 2 s wait covers both scene
		// changes.
		run.Tap("ButtonReBoot", 2f);
		Assert.True(run.Printed("scene: BootScene"));
		Assert.True(run.Printed("scene: TitleScene"));
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void OptionSceneBackGoesToTheTitle()
	{
		var run = new Engine("OptionScene", development: false);
		Host.Wait(0.5f);
		run.Tap("ButtonBack", 1.5f);
		Assert.True(run.Printed("scene: TitleScene"));
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void SampleSceneSharesToGooglePlusThroughTheAppsPlugInAndReportsAFailedFacebookUpload()
	{
		var run = new Engine("SampleScene", development: false);
		Host.Wait(0.5f);
		run.Tap("6 SNSShare", 0.1f).Tap("Google", 0.1f).Tap("GoogleSS", 1f);
		// The text share goes out as a send intent of type text/plain. The screenshot share adds a
		// PNG stream.
		Assert.True(run.Printed("intent: android.intent.action.SEND type=text/plain TEXT=google http://www.google.co.jp/"));
		// The screenshot file is written into the run's data folder, with a name that starts with
		// screenshot_.
		Assert.Contains(run.Lines, l => l.StartsWith("intent: android.intent.action.SEND type=image/png TEXT=google http://www.google.co.jp/ STREAM=file://" + run.Dir + "/screenshot_"));
		run.Tap("FBSS2", 0.5f);   // no account is signed in, so the photo upload fails
		Assert.True(run.Printed("dialog: callback_TakeScreenshot / param 0 [OK]"));
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void SampleSceneSignsUpAndChecksTheServerStatus()
	{
		string before = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		using var server = new GameServer(0, null);
		server.Start();
		try
		{
			// The address is built from server.Port once the server has started.
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + server.Port);
			var run = new Engine("SampleScene", development: false);
			Host.Wait(0.5f);
			// Sign-up stores a nine-digit user id, which the scene shows next to IDText.
			string id = SaveDataManager.user_id;
			Assert.Matches("^[0-9]{9}$", id);
			Assert.Contains("IDText | " + id, Host.Describe());

			run.Tap("8 ServerAPI", 0.1f).Tap("StatusCheck", 0.5f);
			// The status reply is JSON that carries the same usrId.
			Assert.Contains(run.Lines, l => l.StartsWith("dialog: Sucess JSON / {") && l.Contains("\"usrId\":\"" + id + "\""));
			run.Tap("<Back", 0.1f);
			// Going back shows the main IMGUI menu again.
			Assert.Contains("gui button: 8 ServerAPI", Host.Describe());
			Assert.Empty(run.Errors());
		}
		finally { Environment.SetEnvironmentVariable("GAME_SERVER_URL", before); }
	}
}
