/*
 * Checks how stage select shows saved progress and how it answers taps, drags, key spending and
 * the auto scroll. Every test starts from Enter on a fresh data folder. Paths under Root address
 * the scene's widgets: Sprite, Label, Shown and Enabled read them, and Saved reads back the ints
 * the scene wrote. Page turns the scroll view's x offset into a page number at 640 units a page,
 * and Start reads the state of the footer's start button. Buildings hold 8 stages each (4 doors on
 * each of 2 floors).
 */
using System;
using System.Linq;
using Data;
using UnityEngine;
using Xunit;
using static Engine;

// Stage select (JOBS S1-S9), played through StageSelectScene on saved progress.
[Collection("Engine")]
public class StageSelectTests
{
	const string Root = "StageSelectScene/UIRoot/";

	// Saves progress ("key=value": ints, the *_time keys strings) on a fresh data folder, then starts the scene as the start does.
	internal static Engine Enter(params string[] saved)
	{
		var run = new Engine();
		// Each entry is split at '='. Keys ending in _time are stored as strings and all others
		// are parsed as ints, so a value that is not a number throws.
		foreach (string[] kv in saved.Select(s => s.Split('=')))
			if (kv[0].EndsWith("_time")) UserData.Instance.SetString(kv[0], kv[1]); else UserData.Instance.SetInt(kv[0], int.Parse(kv[1]));
		// Written to disk before the restart, which reloads progress from it.
		PlayerPrefs.Save();
		run = run.Restart("StageSelectScene", false);
		Host.Wait(1);
		return run;
	}
	internal static string Sprite(string path) { return GameObject.Find(Root + path).GetComponent<UISprite>().spriteName; }
	internal static int Saved(string key) { return UserData.Instance.GetInt(key, 0); }
	/// <summary>
	/// The view scrolls left through negative x: -640 gives page 1.
	/// </summary>
	static float Page() { return GameObject.Find(Root + "ScrollView").transform.localPosition.x / -640f; }
	static string Start() { return GameObject.Find(Root + "Footer/StartButton").GetComponent<SolsaVex.ToggleButton>().state.ToString(); }
	static void Drag(float from, float to)
	{
		// One touch, a move to the midpoint, a move to the end and a release make up the drag. The
		// wait lets the page settle.
		Host.Touch(from, 480); Host.Move((from + to) / 2, 480); Host.Move(to, 480); Host.Release();
		Host.Wait(1);
	}

	[Fact]
	public void EnterShowsSavedProgress()
	{
		var run = Enter("area_open1=1", "stage_clear1=1", "stage_clear2=1", "stage_clear9=1", "key_count=7", "current_stage_index=9");
		Assert.Empty(run.Errors());
		// area_open1 opens building 1, so its lights are on while the locked building 2 stays
		// dark.
		Assert.Equal("stage_bg_light_on", Sprite("ScrollView/Building1/Floor1/Light2"));
		Assert.Equal("stage_bg_light_off", Sprite("ScrollView/Building2/Floor0/Light0"));
		Assert.False(Shown("ScrollView/Building1/Floor0/Fade"));
		Assert.True(Shown("ScrollView/Building2/Floor0/Fade"));
		Assert.Equal("stage_bg_door_close", Sprite("ScrollView/Building0/Floor0/Door1/Door"));   // cleared
		Assert.Equal("stage_bg_door_close_dirty", Sprite("ScrollView/Building0/Floor0/Door2/Door"));
		Assert.Equal("stage_bg_door_close_tag", Sprite("ScrollView/Building1/Floor0/Door0/Door"));   // selected
		// Door3 on floor 1 of building 1 gives 3 + 1*4 + 1*8 + 1 = 16.
		Assert.Equal("16", Label("ScrollView/Building1/Floor1/Door3/Number"));
		Assert.False(Shown("ScrollView/Building1/LockKey"));
		Assert.True(Shown("ScrollView/Building2/LockKey"));
		Assert.Equal("15", Label("ScrollView/Building3/Fukidashi/KeyCount"));
		Assert.Equal("7", Label("Header/TotalKey/Count"));
		Assert.Equal("9. Trash Box", Label("Footer/StageInfo/Comment"));
		Assert.Equal("0", Label("Footer/StageInfo/KeyCount"));
		Assert.Equal(Color.gray, GameObject.Find(Root + "Footer/StageInfo/KeyCount").GetComponent<UILabel>().color);
		// Page 1 is shown because the selected stage, 9, is in building 1.
		Assert.Equal(1, Page());
		Assert.Equal("Normal", Start());
		// Roof windows: building 0's open because building 1 is; building 7's only when 1..64 are all cleared.
		Assert.True(Shown("ScrollView/Building0/Roof/Window/WindowStage65/Cover"));
		Assert.False(Shown("ScrollView/Building1/Roof/Window/WindowStage67/Cover"));
		Assert.False(Shown("ScrollView/Building7/Roof/Window/WindowStage79/Cover"));
	}

	[Fact]
	public void AllStagesClearedOpenTheLastRoofWhoseWindowStageStarts()
	{
		var saved = new string[66];
		// Slots 0 to 63 hold stages 1 to 64, slot 64 holds stage 65 and slot 65 opens building 1.
		for (int i = 1; i <= 64; i++) saved[i - 1] = "stage_clear" + i + "=1";
		saved[64] = "stage_clear65=1";
		saved[65] = "area_open1=1";
		var run = Enter(saved);
		Assert.Equal("stage_bg_window_open", Sprite("ScrollView/Building0/Roof/Window/WindowStage65/Cover"));   // cleared window
		Assert.Equal("stage_bg_window_open_dirty", Host.FindActive("WindowStage66/Cover").GetComponent<UISprite>().spriteName);
		Assert.False(Shown("ScrollView/Building6/Roof/Window/WindowStage77/Cover"));   // building 7 is locked
		Assert.True(Shown("ScrollView/Building7/Roof/Window/WindowStage79/Cover"));

		// The first tap on the window only selects stage 79. Tapping it again starts the game
		// scene.
		run.Tap("WindowStage79");
		Assert.Equal("O. Trash Box", Label("Footer/StageInfo/Comment"));
		Assert.Equal("stage_bg_window_open_dirty_add", Sprite("ScrollView/Building7/Roof/Window/WindowStage79/Cover"));
		run.Tap("WindowStage79", 2);
		Assert.True(run.Printed("scene: GameScene"));
		Assert.Equal(79, Saved("current_stage_index"));
	}

	[Fact]
	public void DraggingPagesAndTapsWaitTillItEnds()
	{
		var run = Enter();
		// The touch is pressed and moved but not released, so a drag is still in progress during
		// the next tap.
		Host.Touch(500, 480); Host.Move(300, 480);
		Host.Wait(0.1f);
		run.Tap("Building0/Floor0/Door1");   // while dragging
		Assert.Equal(1, Saved("current_stage_index"));
		Host.Move(100, 480); Host.Release();
		Host.Wait(1);
		Assert.Equal(1, Page());
		Assert.Equal("Disable", Start());   // the page does not hold the selected stage
		Assert.False(Shown("Footer/StageInfo/Comment"));

		// Dragging to the right returns to page 0, which holds the selected stage 1, so the footer
		// comes back.
		Drag(100, 500);
		Assert.Equal(0, Page());
		Assert.Equal("Normal", Start());
		Assert.Equal("1. First Sweep", Label("Footer/StageInfo/Comment"));
		run.Tap("Building0/Floor0/Door1");
		Assert.Equal(2, Saved("current_stage_index"));
	}

	[Fact]
	public void FirstTapSelectsADoorAndTheSecondStartsIt()
	{
		var run = Enter();
		run.Tap("Building0/Floor0/Door1");
		Assert.Equal("2. Meet Up", Label("Footer/StageInfo/Comment"));
		Assert.Equal("3", Label("Footer/StageInfo/KeyCount"));
		Assert.Equal("stage_bg_door_close_dirty_tag", Sprite("ScrollView/Building0/Floor0/Door1/Door"));
		Assert.Equal("stage_bg_door_close_dirty", Sprite("ScrollView/Building0/Floor0/Door0/Door"));
		Assert.Equal(2, Saved("current_stage_index"));
		Assert.False(run.Printed("scene: GameScene"));

		// Tapping the door that is already selected starts the stage without changing the saved
		// index.
		run.Tap("Building0/Floor0/Door1", 2);
		Assert.True(run.Printed("scene: GameScene"));
		Assert.Equal(2, Saved("current_stage_index"));
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void DoorNumberComesFromDoorFloorAndBuildingAndLockedDoorsDoNothing()
	{
		var run = Enter("area_open1=1");
		run.Tap("Building2/Floor0/Door0");   // locked building
		Assert.Equal(1, Saved("current_stage_index"));
		run.Tap("Building1/Floor1/Door2");
		Assert.Equal(15, Saved("current_stage_index"));   // 2 + 1*4 + 1*8 + 1
		Assert.Equal("15. Trash Box", Label("Footer/StageInfo/Comment"));
		run.Tap("StartButton", 2);
		Assert.True(run.Printed("scene: GameScene"));
		Assert.Equal(15, Saved("current_stage_index"));
	}

	[Fact]
	public void KeysUnlockTheBuildingOnThePage()
	{
		var run = Enter("key_count=7");
		// Dragging to the left brings page 1 and building 1's lock into view.
		Drag(500, 100);
		run.Tap("Building1/LockKey", 0.1f);
		Assert.Equal(2, Saved("key_count"));   // paid before the animation
		Assert.Equal(1, Saved("area_open1"));
		// After the animation the lock is gone and the building's lights are on.
		Host.Wait(3);
		Assert.False(Shown("ScrollView/Building1/LockKey"));
		Assert.Equal("stage_bg_light_on", Sprite("ScrollView/Building1/Floor0/Light0"));
		Assert.Equal("2", Label("Header/TotalKey/Count"));
		Assert.True(Shown("ScrollView/Building0/Roof/Window/WindowStage65/Cover"));
		// Opening building 1 selects its first stage, 9.
		Assert.Equal(9, Saved("current_stage_index"));
		Assert.Equal("9. Trash Box", Label("Footer/StageInfo/Comment"));
		Assert.True(run.Printed("sound: unlock volume=1 mute=false"));
		run.Tap("Building1/Floor0/Door1");
		Assert.Equal(10, Saved("current_stage_index"));
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void TooFewKeysOfferTheShareDialog()
	{
		var run = Enter("key_count=3");
		Drag(500, 100);
		run.Tap("Building1/LockKey");
		// The price is 5 (the unlock above took 7 keys down to 2), so 3 keys leave 2 missing.
		// Nothing is spent or opened.
		Assert.Equal("キーが2個 足りない!", Label("SNSDialog/Title"));
		Assert.Equal("ステージクリアでキーをゲット!\nシェアしたらキーx10プレゼント!", Label("SNSDialog/Comment"));
		Assert.Equal(3, Saved("key_count"));
		Assert.Equal(0, Saved("area_open1"));
		run.Tap("ButtonSNSBack");
		Assert.False(Shown("SNSDialog"));
		Assert.Equal("Disable", Start());

		UserData.Instance.SetString("sns_incentive_time", DateTime.Now.ToString("yyyyMMdd"));   // shared today
		run.Tap("Building1/LockKey");
		// With today's bonus already taken, the comment loses the part about the share bonus.
		Assert.Equal("ステージクリアでキーをゲット!", Label("SNSDialog/Comment"));
		run.Tap("ButtonSNSBack");
		Drag(100, 500);   // paging works again
		Assert.Equal(0, Page());
	}

	[Fact]
	public void AutoScrollPagesOnOnceWhenTheBuildingIsCleared()
	{
		var run = Enter("stage_clear1=1", "stage_clear2=1", "stage_clear3=1", "stage_clear4=1", "stage_clear5=1", "stage_clear6=1",
			"stage_clear7=1", "stage_clear8=1", "current_stage_index=8", "auto_scroll=1");
		Host.Wait(1);
		Assert.Equal(1, Page());
		// The flag is reset once used, so the page moves on only once.
		Assert.Equal(0, Saved("auto_scroll"));
		Assert.Equal("Disable", Start());

		UserData.Instance.SetInt("auto_scroll", 1);
		// With stage 3 uncleared, building 0 is not complete. The flag is still cleared, but the
		// page stays at 0.
		UserData.Instance.SetInt("stage_clear3", 0);
		run.Restart("StageSelectScene", false);
		Host.Wait(2);
		Assert.Equal(0, Page());
		Assert.Equal(0, Saved("auto_scroll"));
	}

	[Fact]
	public void ExitButtonAndBackKeyGoToTheTitle()
	{
		var run = Enter();
		run.Tap("ExitButton", 1.5f);
		Assert.True(run.Printed("scene: TitleScene"));
		run = run.Restart("StageSelectScene", false);
		Host.Wait(1);
		// The back key on the scene itself also goes to the title.
		Host.Back();
		Host.Wait(1.5f);
		Assert.True(run.Printed("scene: TitleScene"));
	}
}
