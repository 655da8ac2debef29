/*
 * Exercises saving and loading progress through the option dialogs against a local GameServer,
 * then checks both the records the server stores and the values the player has saved. Each test
 * instance starts its own server and points GAME_SERVER_URL at the port the server reports, so the
 * game under test talks only to it. Dispose stops the server and puts back the variable's earlier
 * value. Enter, Label, Shown, Enabled and Saved come by static import from Engine and
 * StageSelectTests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Data;
using Garvevik;
using UnityEngine;
using Xunit;
using static Engine;
using static StageSelectTests;

// Data transfer from the options (JOBS O10, O11) against the game server stand-in.
[Collection("Engine")]
public class TransferTests : IDisposable
{
	/// <summary>
	/// Holds the variable's value from before the test, which Dispose puts back.
	/// </summary>
	readonly string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
	readonly GameServer server = new GameServer(0, null);

	public TransferTests()
	{
		server.Start();
		// The variable is set after Start, so the URL carries the port the running server reports.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + server.Port);
	}
	public void Dispose()
	{
		server.Dispose();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
	}

	// A transfer record saved on the server by another phone: 4 keys, buildings 0-1 open, stages 1, 2 and 9 cleared.
	TransferRecord Record()
	{
		// There are 80 stage flags; indexes 0, 1 and 8 stand for stages 1, 2 and 9, because the
		// stage list starts at stage 1.
		var stages = Enumerable.Repeat("0", 80).ToArray();
		stages[0] = stages[1] = stages[8] = "1";
		var fields = new Dictionary<string, string> { ["usrId"] = "123456789", ["get_key"] = "4",
			["area_release"] = "1,1,0,0,0,0,0,0", ["stage_release"] = string.Join(",", stages), ["sns_incentive"] = "20240102" };
		using var http = new HttpClient();
		// Posts the fields as form data to the server's record tool, as another phone would, and
		// fails on a non-success status. The newest stored record then supplies the code and
		// password to type.
		http.PostAsync("http://127.0.0.1:" + server.Port + "/garvevik040/tool/json_record", new FormUrlEncodedContent(fields)).Result.EnsureSuccessStatusCode();
		return server.Records().Last();
	}

	/// <summary>
	/// Enters with the given saved values and opens the load input dialog through Option, Load and
	/// its confirm button.
	/// </summary>
	static Engine OpenLoadInput(params string[] saved)
	{
		var run = Enter(saved);
		run.Tap("OptionButton");
		run.Tap("ButtonLoad");
		run.Tap("ButtonHikitsugiLoadOK");
		return run;
	}

	[Fact]
	public void SaveShowsCodeAndPasswordOfTheServersRecord()
	{
		// Stage 10 is cleared along with stages 1 and 2, so it appears at index 9 of
		// stage_release.
		var run = Enter("key_count=12", "area_open1=1", "stage_clear1=1", "stage_clear2=1", "stage_clear10=1", "sns_incentive_time=20240102");
		run.Tap("OptionButton");
		run.Tap("ButtonSave");
		run.Tap("ButtonHikitsugiSaveOK");
		// The save must store exactly one record on the server.
		TransferRecord record = Assert.Single(server.Records());
		Assert.Equal(record.Code, Label("HikitsugiSaveResultDialog/RelationCode"));
		Assert.Equal(record.Password, Label("HikitsugiSaveResultDialog/Password"));
		Assert.Equal("12", record.Fields["get_key"]);
		Assert.Equal("1,1,0,0,0,0,0,0", record.Fields["area_release"]);
		Assert.Equal("1,1,0,0,0,0,0,0,0,1," + string.Join(",", Enumerable.Repeat("0", 70)), record.Fields["stage_release"]);
		Assert.Equal("20240102", record.Fields["sns_incentive"]);
		run.Tap("ButtonHikitsugiSaveResultOK");
		// Closing the result also closes the save dialog and goes back to the option dialog.
		Assert.False(Shown("HikitsugiSaveResultDialog"));
		Assert.False(Shown("HikitsugiSaveDialog"));
		Assert.True(Shown("OptionDialog"));
	}

	[Fact]
	public void LoadRestoresTheRecordAndRestartsTheGame()
	{
		TransferRecord record = Record();
		var run = OpenLoadInput("stage_clear20=1", "current_stage_index=9");
		// The OK button stays disabled until both fields hold text.
		Assert.False(Enabled("ButtonHikitsugiLoadInputOK"));
		Host.Type("RelationCodeInput", record.Code);
		Host.Type("PasswordInput", record.Password);
		// One frame lets the typed input reach the button state.
		Host.Frame();
		run.Tap("ButtonHikitsugiLoadInputOK");
		Assert.True(Shown("HikitsugiLoadResultDialog"));
		Assert.Equal("123456789", (string)SaveDataManager.user_id);
		Assert.Equal(4, Saved("key_count"));
		Assert.Equal(1, Saved("area_open0"));   // the area list starts at area 0, the stage list at stage 1
		Assert.Equal(1, Saved("area_open1"));
		Assert.Equal(1, Saved("stage_clear9"));
		Assert.Equal(0, Saved("stage_clear10"));
		Assert.Equal(0, Saved("stage_clear20"));   // clears the record doesn't list are wiped
		// After a load, current_stage_index is 1, whatever it was before.
		Assert.Equal(1, Saved("current_stage_index"));
		Assert.Equal("20240102", UserData.Instance.GetString("sns_incentive_time"));
		run.Tap("ButtonHikitsugiLoadResultOK");
		// Confirming the result restarts the game from BootScene.
		Assert.True(run.Printed("scene: BootScene"));
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void WrongPasswordShowsTheServersMessageAndKeepsTheDialog()
	{
		TransferRecord record = Record();
		var run = OpenLoadInput();
		Host.Type("RelationCodeInput", record.Code);
		Host.Wait(0.1f);
		Assert.False(Enabled("ButtonHikitsugiLoadInputOK"));   // password still empty
		Host.Type("PasswordInput", "wrong");
		Host.Frame();
		run.Tap("ButtonHikitsugiLoadInputOK");
		// The server's message for a wrong code or password is shown in an OK dialog, and nothing
		// is saved.
		Assert.Equal("引き継ぎコードまたはパスワードが\n正しくありません。", Label("OkDialog/Message"));
		Assert.Equal(0, Saved("key_count"));
		run.Tap("ButtonOk");
		// After OK, the input dialog stays with both fields filled, so the button is enabled
		// without retyping.
		Assert.True(Shown("HikitsugiLoadInputDialog/PasswordInput"));
		Assert.True(Enabled("ButtonHikitsugiLoadInputOK"));
		// Emptying the password disables the button again.
		Host.Type("PasswordInput", "");
		Host.Wait(0.1f);
		Assert.False(Enabled("ButtonHikitsugiLoadInputOK"));
		Host.Type("PasswordInput", record.Password);
		Host.Frame();
		run.Tap("ButtonHikitsugiLoadInputOK");
		Assert.Equal(4, Saved("key_count"));
	}

	[Fact]
	public void StoppedServerGivesTheConnectionError()
	{
		var run = Enter();
		// The server is stopped before the save, so the request cannot connect.
		server.Dispose();
		run.Tap("OptionButton");
		run.Tap("ButtonSave");
		run.Tap("ButtonHikitsugiSaveOK");
		// A local connection error is shown here instead of a message from the server.
		Assert.Equal("インターネットに\n接続できませんでした。\n\nエラーが発生しました。", Label("OkDialog/Message"));
		run.Tap("ButtonOk");
		// The save dialog stays open with its OK button enabled, so the save can be tried again.
		Assert.True(Enabled("ButtonHikitsugiSaveOK"));   // can try again
	}
}
