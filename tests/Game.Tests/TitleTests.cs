/*
 * Drives the boot and title scenes through the shared Engine harness and checks them by the lines
 * each run prints, what Host reports and the live scene objects. Most tests start from Title(),
 * which waits for the title music so that the demo routes exist before any assertion runs. The
 * run's printed lines act as the log that the assertions search for sounds, scene loads, URLs and
 * quit. The class is in the Engine collection, so xunit runs these tests one after another against
 * the same static Host and singletons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrateNor;
using Data;
using Garvevik;
using UnityEngine;
using Xunit;

// Boot and title: the launcher and BootScene, the title demo, its buttons and exit dialog, the demo routes and the data lookups.
[Collection("Engine")]
public class TitleTests
{
	/// <summary>
	/// Boots without development mode and steps one frame at a time until the title music line
	/// appears, capped at 300 frames. If the cap is hit, the run is still returned and the later
	/// assertions fail instead of this loop hanging.
	/// </summary>
	static Engine Title()
	{
		var run = new Engine("BootScene", development: false);
		for (int f = 0; f < 300 && !run.PrintedStart("sound: bgm01_title"); f++) Host.Frame();   // routes built, demo walking
		return run;
	}

	/// <summary>
	/// A tile counts as cleaned when its flag contains FLAG_CLEAN; the demo tests use this to
	/// follow routes being cleaned and then dusted again.
	/// </summary>
	static bool Clean(Tile t) { return t.flag.IsContain(Tile.FLAG_CLEAN); }

	[Fact]
	public void BootStartsTheSystemGivesAUserIdAndLoadsTheTitle()
	{
		var run = new Engine("BootScene", development: false);
		// Waiting 1.5 s lets BootScene start the system objects and hand over to TitleScene.
		Host.Wait(1.5f);
		Assert.True(run.Printed("scene: TitleScene"));
		Assert.NotNull(SingletonMonoBehaviour<GarvevikSystem>.Instance);
		// Each listed component type must exist somewhere in the scene; the message names the
		// first one that is missing.
		foreach (Type t in new[] { typeof(Garvevik.SoundManager), typeof(MuteModeListener), typeof(AudioListener), typeof(SNSShare), typeof(Native),
			typeof(Connector), typeof(ClientServerAPI), typeof(GameCenterManager), typeof(Garvevik.Debug), typeof(BatteryListener) })
			Assert.True(UnityEngine.Object.FindObjectOfType(t) != null, "not started: " + t.Name);
		Assert.Equal("garvevik040", (string)SaveDataManager.user_id);

		SaveDataManager.user_id = "123456789";   // an install that has an id keeps it
		PlayerPrefs.Save();   // as the phone does when the app leaves
		// Restart boots again from BootScene, and the id saved above must survive it, so boot
		// keeps an existing id instead of assigning the default again.
		run = run.Restart("BootScene", development: false);
		Host.Wait(1.5f);
		Assert.Equal("123456789", (string)SaveDataManager.user_id);
		Assert.True(run.Printed("scene: TitleScene"));
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void DemoCharactersCleanTheirRoutesPickUpTrashAndStartAgain()
	{
		var run = Title();
		// The version label must show the same string that Native reports.
		Assert.Contains("VersionLabel | label: " + Native.GetAppVersion(), Host.Describe());
		List<CharaBehaviour> charas = ObjectManager.Instance.charas;
		Assert.Equal(3, charas.Count);
		// These are the first character's route tiles without repeats, in first-visit order, so
		// route[0] is the start tile and Skip(1) holds the rest.
		List<Tile> route = charas[0].routeInfos.Select(r => r.tile).Distinct().ToList();
		List<TrashBehaviour> trash = ObjectManager.Instance.trashes.ToList();
		Assert.NotEmpty(trash);
		Assert.DoesNotContain(route.Skip(1), Clean);

		// After 12 s at least the first 25 route tiles are cleaned; 4 s more finishes the round.
		Host.Wait(12f);
		Assert.All(route.Take(25), t => Assert.True(Clean(t), "not cleaned: " + t.GetPosition()));
		Host.Wait(4f);
		Assert.All(trash, t => Assert.False(t.gameObject.activeSelf));
		Assert.All(charas, c => Assert.True(c.routeInfos.Count > 30, c.name + " did not start again"));
		// All of the first round's trash is hidden, yet some trash is active again for the next
		// round.
		Assert.True(ObjectManager.Instance.trashes.Count(t => t.gameObject.activeSelf) > 0);
		Assert.False(Clean(route[20]));   // dusted again for the next round
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void DemoCharactersThrowTheirTrashIntoTheirBoxesSilently()
	{
		var run = Title();
		// The boxes are listed Green then Red, and there is no Blue box, so the Blue character is
		// the only one that may keep its trash.
		Assert.Equal(new[] { "Green", "Red" }, ObjectManager.Instance.TrashBoxes.Select(b => b.Color));
		Host.Wait(22f);   // Green throws at the end of its first round, Red early in its second
		int[] thrown = TileManager.Instance.trashedCounts;
		// trashedCounts is indexed by trash game id, 1 for Red and 3 for Green, the same ids
		// checked in the route test.
		Assert.True(thrown[1] > 0 && thrown[3] > 0, "Red " + thrown[1] + ", Green " + thrown[3]);
		Assert.All(ObjectManager.Instance.charas.Where(c => c.routeColor != "Blue"), c => Assert.Equal(0, c.trashCount));
		// None of these four effect sounds may play while the demo throws.
		Assert.False(run.PrintedStart("sound: se15_1") || run.PrintedStart("sound: se16_1") || run.PrintedStart("sound: se09_1") || run.PrintedStart("sound: se10_1"));
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void StartPlaysItsSoundAndLoadsStageSelect()
	{
		// Tap waits 1.5 s so that the scene change is printed before the checks.
		var run = Title().Tap("StartButton", 1.5f);
		Assert.True(run.PrintedStart("sound: se01_2 "));
		Assert.True(run.Printed("scene: StageSelectScene"));
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void StudioButtonsOpenTheirSites()
	{
		var run = Title().Tap("GarvevikButton", 0.5f).Tap("DortedorButton", 0.5f);
		// Both studio buttons play the same tap sound, so the two taps give exactly two such
		// lines.
		Assert.Equal(2, run.Lines.Count(l => l.StartsWith("sound: se01_2 ")));
		Assert.True(run.Printed("url: " + ClientGarvevikConfig.GarvevikURL));
		Assert.True(run.Printed("url: " + ClientGarvevikConfig.DortedorURL));
	}

	[Fact]
	public void BackKeyExitDialogCancelsAndQuits()
	{
		var run = Title();
		Host.Back();
		Host.Wait(0.2f);
		Assert.NotNull(GameObject.Find("ExitDialog"));
		run.Tap("StartButton").Tap("GarvevikButton");   // ignored while the dialog shows
		Assert.False(run.PrintedStart("sound: se01_2") || run.PrintedStart("url:") || run.Printed("scene: StageSelectScene"));
		// Cancel plays a different sound from the ordinary tap and removes the dialog from the
		// scene.
		run.Tap("ButtonExitDialogCancel", 0.2f);
		Assert.True(run.PrintedStart("sound: se02_2 "));
		Assert.Null(GameObject.Find("ExitDialog"));

		Host.Back();
		Host.Wait(0.2f);
		// OK asks the host to quit, and the run also prints quit.
		run.Tap("ButtonExitDialogOK", 0.5f);
		Assert.True(Host.QuitRequested);
		Assert.True(run.Printed("quit"));
	}

	[Fact]
	public void DemoRoutesStartOnTheirRowsAndReachTheFarTiles()
	{
		Title();
		// These are the expected end tiles for characters 0 to 2. Each goes one row down as x
		// grows by one, just as the start tiles at (9+i, 2-i) do.
		var ends = new[] { new Vector2(39, 2), new Vector2(40, 1), new Vector2(41, 0) };
		for (int i = 0; i < 3; i++)
		{
			CharaBehaviour c = ObjectManager.Instance.charas[i];
			// 1 + 3+3+(10+a)+3+(10+b) = 37 tiles; the last has no step of its own (the map's start entry comes first once more)
			Assert.Equal(36, c.routeInfos.Select(r => r.tile).Distinct().Count());
			Assert.Equal(new Vector2(9 + i, 2 - i), (Vector2)c.routeInfos[0].tile.GetPosition());
			RouteInfo last = c.routeInfos[c.routeInfos.Count - 1];
			// The end tile is the neighbour that the last entry steps to. It lists a route of this
			// character but is never cleaned.
			Tile end = last.tile.GetNextTile(last.to);
			Assert.Equal(ends[i], (Vector2)end.GetPosition());
			Assert.Contains(end.routes, r => r.chara == c);
			Assert.False(Clean(end));
			List<TrashBehaviour> trash = c.routeInfos.Select(r => r.tile.trash).Where(t => t != null).ToList();
			Assert.NotEmpty(trash);
			Assert.All(trash, t => Assert.Equal(3 - i, t.gameId));   // Green 3, Blue 2, Red 1
		}
	}

	[Fact]
	public void StageRowsAreFoundByFieldName()
	{
		// A bare Engine with data built by DebugCreate; one frame lets it settle before the
		// lookups.
		new Engine();
		GameData.DebugCreate();
		Host.Frame();
		// Every id from 1 to 80 must have a row and a map JSON under Resources/Jsons.
		for (int id = 1; id <= 80; id++)
		{
			StageParam.Param p = GameData.Instance.GetStageParam<int>(StageParam.Key.Id, id);
			Assert.True(p != null && p.Id == id, "no stage " + id);
			Assert.True(Resources.Load<TextAsset>("Jsons/" + p.File) != null, "no map " + p.File);
		}
		// Lookup by field name as a string: an id past 80 gives null, while an unknown field name
		// throws NullReferenceException.
		Assert.Null(GameData.Instance.GetStageParam<int>("Id", 81));
		Assert.Throws<NullReferenceException>(() => GameData.Instance.GetStageParam<int>("NoSuchField", 1));
	}
}
