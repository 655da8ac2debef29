using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Data;
using Garvevik;
using UI;
using UnityEngine;
using Xunit;

// UI.HikitsugiLoadInputDialog restoring progress from a transfer record kept by the server stand-in (the area_release/stage_release lists).
[Collection("Engine")]
public class TransferLoadTests : IDisposable
{
	public void Dispose() { Environment.SetEnvironmentVariable("GAME_SERVER_URL", null); }

	static T Part<T>(string name, Transform parent) where T : Component
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	static void Field(object target, string name, object value)
	{
		target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	[Fact]
	public void RestoredListsBecomeAreaAndStageFlags()
	{
		using var server = new GameServer(0, null);
		server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + server.Port);
		// GarvevikSystem as BootScene's launcher configures it.
		var run = new Engine();
		GarvevikConfig.UseServerAPI = true; GarvevikConfig.ProjectServerAPIName = "ClientServerAPI"; GarvevikConfig.serverAPIName = "garvevik040";
		GarvevikConfig.resourceVersion = "1"; GarvevikConfig.UseSoundManager = true; GarvevikConfig.ProjectSoundIDName = "SampleSoundID";
		GarvevikConfig.UseSplashScene = false;
		Application.LoadLevel("GarvevikSystem");
		Host.Frame();
		Host.Frame();

		var stages = new string[80];
		for (int i = 0; i < 80; i++) stages[i] = i < 12 ? "1" : "0";
		var body = new Dictionary<string, string> {
			["usrId"] = "123456789", ["get_key"] = "4", ["sns_incentive"] = "2024/01/02",
			["area_release"] = "1,1,0,0,0,0,0,1", ["stage_release"] = string.Join(",", stages) };
		IDictionary saved = null;
		ClientServerAPI.Instance.GetRelationCodeAndPassword(body, d => saved = d, e => throw new Exception(e.message));
		Host.Wait(0.5f);
		Assert.NotNull(saved);

		UserData.Instance.SetInt("stage_clear20", 1);   // progress that the restore does not list as cleared
		UserData.Instance.SetInt("current_stage_index", 9);

		var dialog = new GameObject("HikitsugiLoadInputDialog").AddComponent<HikitsugiLoadInputDialog>();
		Transform t = dialog.transform;
		var code = Part<UILabel>("RelationCode", t);
		var password = Part<UILabel>("Password", t);
		var ok = Part<UIButton>("ButtonHikitsugiLoadInputOK", t);
		var result = Part<HikitsugiLoadResultDialog>("HikitsugiLoadResultDialog", null);
		result.gameObject.SetActive(false);
		Field(dialog, "relationCode", code);
		Field(dialog, "password", password);
		Field(dialog, "okButton", ok);
		Field(dialog, "cancelButton", Part<UIButton>("ButtonHikitsugiLoadInputCancel", t));
		Field(dialog, "relationCodeObject", code.gameObject);
		Field(dialog, "passwordObject", password.gameObject);
		Field(dialog, "messageDialog", Part<OkDialog>("OkDialog", null));
		Field(dialog, "hikitsugiLoadResultDialog", result);

		code.text = (string)saved["relation_code"];
		password.text = (string)saved["password"];
		UIButton.current = ok;
		dialog.OnClick();
		Host.Wait(0.5f);

		Assert.False(run.Lines.Exists(l => l.StartsWith("error:")), string.Join("\n", run.Lines));
		Assert.True(result.gameObject.activeSelf);
		Assert.Equal("123456789", (string)SaveDataManager.user_id);
		Assert.Equal(4, UserData.Instance.GetInt("key_count", 0));
		Assert.Equal("2024/01/02", UserData.Instance.GetString("sns_incentive_time"));
		int[] areas = new int[8];
		for (int i = 0; i < 8; i++) areas[i] = UserData.Instance.GetInt("area_open" + i, -1);
		Assert.Equal(new[] { 1, 1, 0, 0, 0, 0, 0, 1 }, areas);   // area flags from index 0
		Assert.Equal(-1, UserData.Instance.GetInt("area_open8", -1));
		Assert.Equal(1, UserData.Instance.GetInt("stage_clear1", -1));   // stage flags from 1
		Assert.Equal(1, UserData.Instance.GetInt("stage_clear12", -1));
		Assert.Equal(0, UserData.Instance.GetInt("stage_clear13", -1));
		Assert.Equal(0, UserData.Instance.GetInt("stage_clear20", -1));
		Assert.Equal(0, UserData.Instance.GetInt("stage_clear80", -1));
		Assert.Equal(-1, UserData.Instance.GetInt("stage_clear81", -1));
		Assert.Equal(1, UserData.Instance.GetInt("current_stage_index", 0));
	}
}
