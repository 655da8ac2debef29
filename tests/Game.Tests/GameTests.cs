/*
 * Room enters a stage by writing current_stage_index into the save from a plain engine run, then
 * restarting into GameScene on the same data folder so the scene reads it. Routes are drawn by
 * converting tile grid cells to screen points and sending touch, move and release with short
 * waits, so each step is handled before the next. Play taps a button and runs twelve seconds of
 * game time, enough for the walk and the result dialog. The tests then read labels, button states,
 * walk counts, tile and trash counters, saved keys and printed sound and scene lines.
 */
using System;
using System.Linq;
using Data;
using DG.Tweening;
using SolsaVex;
using UnityEngine;
using Xunit;
using static Engine;

// Drives GameScene as the start does: a stage chosen through the save, routes drawn by touch at the tiles' screen points.
static class Room
{
	// StageBox (odd stages but 1, 7): one full route that cleans all 8 tiles and carries the trash to the box.
	public static readonly (int, int)[] BoxClear = { (0, 0), (0, 1), (0, 2), (1, 2), (2, 2), (2, 1), (1, 1), (1, 0) };

	/// <summary>
	/// The seed runs after the stage index is written and before PlayerPrefs.Save, so its values
	/// land in the same save the restarted scene reads; four seconds let GameScene load.
	/// </summary>
	public static Engine Enter(int stage, Action seed = null)
	{
		var run = new Engine("None", development: false);
		UserData.Instance.SetInt("current_stage_index", stage);
		if (seed != null) seed();
		PlayerPrefs.Save();
		run = run.Restart("GameScene", development: false);
		Host.Wait(4);
		return run;
	}

	public static Vector2 At(int x, int y) { return Host.ScreenPointOf(TileManager.Instance.GetTile(x, y).gameObject); }

	// One finger down on the first tile, moved over the others, then up.
	public static void Draw(params (int x, int y)[] tiles)
	{
		// The first touch must land on the character's route end for a route to start or grow;
		// each move waits 0.1 s so it is handled as its own step.
		Vector2 p = At(tiles[0].x, tiles[0].y);
		Host.Touch(p.x, p.y);
		Host.Wait(0.1f);
		foreach (var t in tiles.Skip(1)) { p = At(t.x, t.y); Host.Move(p.x, p.y); Host.Wait(0.1f); }
		Host.Release();
		Host.Wait(0.2f);
	}

	// A one-step route for the first character (a quick failure), played until the result dialog shows.
	public static void Fail()
	{
		// The route start is the character's first route entry; the next tile is the first
		// neighbour, direction 0 to 3, that is walkable and holds no trash box.
		Tile start = Chara().routeInfos[0].tile;
		Tile next = Enumerable.Range(0, 4).Select(d => start.GetNextTile(d)).First(t => t != null && t.IsMove() && t.trashBox == null);
		Vector2 a = Host.ScreenPointOf(start.gameObject), b = Host.ScreenPointOf(next.gameObject);
		Host.Touch(a.x, a.y); Host.Wait(0.1f); Host.Move(b.x, b.y); Host.Wait(0.1f); Host.Release(); Host.Wait(0.2f);
		Play();
	}

	/// <summary>
	/// The assertion fails the test if the button is not there to tap.
	/// </summary>
	public static void Play(string button = "StartButton") { Assert.True(Host.Tap(button)); Host.Wait(12); }

	public static CharaBehaviour Chara(int i = 0) { return ObjectManager.Instance.charas[i]; }
}

// Issue 8: the game scene's jobs and the rules they rest on.
[Collection("Engine")]
public class GameTests
{
	[Fact]
	public void EnteringAStageShowsItAndBuildsItsBoard()
	{
		// Stage 3 is a 3×3 room with a single character; the walk counter shows 7 because
		// BoxClear's 8 tiles take 7 steps from the start tile.
		Room.Enter(3);
		Assert.Equal("3. Trash Box", Label("Header/StageLabel"));
		Assert.Equal("Trash Box", Label("Header/StageNameLabel"));
		Assert.Equal("Room3", Label("Header/StageNumberLabel"));
		Assert.Equal("3", Label("Header/KeyCount"));
		Assert.Equal((3f, 3f), (TileManager.Instance.size.x, TileManager.Instance.size.y));
		// i % 3 and i / 3 walk all nine cells; only the box cell (2, 0) is not walkable.
		Assert.Equal(8, Enumerable.Range(0, 9).Count(i => TileManager.Instance.GetTile(i % 3, i / 3).IsMove()));
		Assert.Single(ObjectManager.Instance.charas);
		Assert.Equal("7", Label("WalkCounter(Clone)/Label"));
		Assert.Single(ObjectManager.Instance.trashes);
		Assert.Same(TileManager.Instance.GetTile(2, 0).trashBox, Assert.Single(ObjectManager.Instance.TrashBoxes));
		Assert.False(Enabled("StartButton"));
	}

	[Fact]
	public void StageLabelsFollowTheSavedIndexAndTheClear()
	{
		// Index 0 is read as stage 1 and saved back as 1.
		Room.Enter(0);   // nothing saved yet: stage 1, written back
		Assert.Equal("1. First Sweep", Label("Header/StageLabel"));
		Assert.Equal(1, UserData.Instance.GetInt("current_stage_index"));

		// Stage 66 is shown by the letter B; once cleared its keys are paid, so the count reads 0
		// in grey.
		Room.Enter(66, () => UserData.Instance.SetInt("stage_clear66", 1));   // a window stage, by letter; cleared: no keys left
		Assert.Equal("B. Meet Up", Label("Header/StageLabel"));
		Assert.Equal("RoomB", Label("Header/StageNumberLabel"));
		Assert.Equal("0", Label("Header/KeyCount"));
		Assert.Equal(Color.gray, Host.FindActive("Header/KeyCount").GetComponent<UILabel>().color);
	}

	[Fact]
	public void DrawingARouteCountsTheWalkCounterDown()
	{
		Room.Enter(3);
		Room.Draw((0, 0), (0, 1), (0, 2));
		// Three tiles are two steps: 7 − 2 = 5. The route entries include the start tile.
		Assert.Equal(5, Room.Chara().GetWalkCount());
		Assert.Equal("5", Label("WalkCounter(Clone)/Label"));
		Assert.Equal(new[] { (0, 0), (0, 1), (0, 2) }, Room.Chara().routeInfos.Select(r => ((int)r.tile.GetPosition().x, (int)r.tile.GetPosition().y)));
		Assert.True(Enabled("StartButton"));
	}

	[Fact]
	public void ARouteStopsAtABoxATurnBackAndTheWalkCount()
	{
		Room.Enter(3);
		CharaBehaviour red = Room.Chara();
		// (0,0) → (0,1) → (1,1) is two steps, leaving 5.
		Room.Draw((0, 0), (0, 1), (1, 1));
		Assert.Equal(5, red.GetWalkCount());
		Room.Draw((1, 1), (0, 2));            // needs a step left, back the way the route came in: refused
		Assert.Equal(5, red.GetWalkCount());
		// The search goes right first, through (2,1) to (2,2): two more steps, leaving 3, with
		// (2,1) as the fourth entry.
		Room.Draw((1, 1), (2, 2));            // not a neighbour: a shortest path is searched, first along the heading (right)
		Assert.Equal(3, red.GetWalkCount());
		Assert.Same(TileManager.Instance.GetTile(2, 1), red.routeInfos[3].tile);
		// Dragging back from (2,2) to (2,1) gives one step back, so 4 are left.
		Room.Draw((2, 2), (2, 1));            // dragged back
		Vector2 box = new Vector2(Room.At(2, 1).x, Room.At(1, 0).y);   // the box cell's centre (its own hit rect is empty)
		// Moving onto the box from (2,1) leaves the count at 4.
		Host.Touch(Room.At(2, 1).x, Room.At(2, 1).y); Host.Wait(0.1f); Host.Move(box.x, box.y); Host.Wait(0.1f); Host.Release(); Host.Wait(0.2f);
		Assert.Equal(4, red.GetWalkCount());
		// Two more steps, to (1,2), leave 2.
		Room.Draw((2, 1), (2, 2), (1, 2));
		Room.Draw((1, 2), (0, 0));            // 3 steps, 2 left
		Assert.Equal(2, red.GetWalkCount());
		// Only two steps remain, so the route ends at 8 entries, the start plus 7 steps, and the
		// last move is ignored.
		Room.Draw((1, 2), (0, 2), (0, 1), (0, 0));   // stops at 0
		Assert.Equal(8, red.routeInfos.Count);
		Assert.Equal(0, red.GetWalkCount());
	}

	[Fact]
	public void RoutesShortenByDraggingBackOrTouchingInsideAndClear()
	{
		Room.Enter(3);
		CharaBehaviour red = Room.Chara();
		Room.Draw((0, 0), (0, 1), (0, 2), (1, 2), (2, 2));
		Assert.Equal(3, red.GetWalkCount());
		Room.Draw((2, 2), (1, 2));            // dragged back over the last tile
		// The last entry, (2,2), is dropped and its step returned: 4 entries, 4 left.
		Assert.Equal((4, 4), (red.routeInfos.Count, red.GetWalkCount()));
		Room.Draw((0, 1));                    // touched inside: cut back to there
		Assert.Equal((2, 6), (red.routeInfos.Count, red.GetWalkCount()));
		Room.Draw((0, 0));                    // the start tile tapped: route gone
		Assert.Equal((1, 7), (red.routeInfos.Count, red.GetWalkCount()));
		Assert.False(Enabled("StartButton"));

		Room.Draw((0, 0), (0, 1), (0, 2));
		// Reset with a route drawn and play not started clears the route back to the start tile
		// and disables both buttons.
		Assert.True(Host.Tap("ResetButton"));
		Host.Wait(0.2f);
		Assert.Equal((1, 7), (red.routeInfos.Count, red.GetWalkCount()));
		Assert.False(Enabled("StartButton"));
		Assert.False(Enabled("ResetButton"));
	}

	[Fact]
	public void PlayFastSwitchSpeedAndRestart()
	{
		var run = Room.Enter(3);
		Room.Draw(Room.BoxClear);
		// Fast doubles both the tween time scale and the character's speed; tapping Start then
		// puts the time scale back to 1 and leaves the Start toggle pressed.
		Assert.True(Host.Tap("FastButton"));
		Host.Wait(1);
		Assert.Equal(2f, DOTween.timeScale);
		Assert.Equal(2f, Room.Chara().GetSpeed());
		Assert.True(Host.Tap("StartButton"));
		Host.Wait(0.1f);
		Assert.Equal(1f, DOTween.timeScale);
		Assert.Equal(ToggleButton.State.Press, Host.FindActive("StartButton").GetComponent<ToggleButton>().state);

		// Reset during play reloads GameScene, which prints a second scene line, and the route
		// starts over.
		Assert.True(Host.Tap("ResetButton"));
		Host.Wait(3);
		Assert.Equal(2, run.Count("scene: GameScene"));
		Assert.Equal((1, 7), (Room.Chara().routeInfos.Count, Room.Chara().GetWalkCount()));
	}

	[Fact]
	public void WalkingCleansTilesAndCarriesTrashToItsBox()
	{
		var run = Room.Enter(3);
		Room.Draw(Room.BoxClear);
		Room.Play();
		// All 8 walkable tiles are cleaned, and the one trash is counted under index 1 of
		// trashedCounts.
		Assert.Equal(8, TileManager.Instance.cleanTileCount);
		Assert.Equal(1, TileManager.Instance.trashedCounts[1]);
		Assert.True(run.Printed("sound: se06_2 volume=1 mute=false"));   // picked up
		Assert.True(run.Printed("sound: se15_1 volume=1 mute=false"));   // box opens
		Assert.True(run.Printed("sound: se09_1 volume=1 mute=false"));   // thrown in
	}

	[Fact]
	public void CharactersMeetingOnACrossingJoinAndSpin()
	{
		// Stage 2's two vertical and horizontal routes share (2,2), so 5 + 5 − 1 = 9 tiles are
		// cleaned.
		var run = Room.Enter(2);
		Room.Draw((2, 4), (2, 3), (2, 2), (2, 1), (2, 0));
		Room.Draw((0, 2), (1, 2), (2, 2), (3, 2), (4, 2));
		Room.Play();
		Assert.True(run.Printed("sound: se11_1 volume=1 mute=false"));
		Assert.NotNull(Host.FindActive("ObjectManager/Combination(Clone)"));
		Assert.Equal(9, TileManager.Instance.cleanTileCount);
	}

	[Fact]
	public void AClearIsSavedAndPaysItsKeysOnce()
	{
		var run = Room.Enter(3);
		Room.Draw(Room.BoxClear);
		Room.Play();
		Assert.True(Shown("ResultDialog/Success"));
		Assert.Equal(1, UserData.Instance.GetInt("stage_clear3"));
		// The first clear saves stage_clear3 and pays 3 keys, one getkey sound each.
		Assert.Equal(3, UserData.Instance.GetInt("key_count"));
		Assert.Equal("3", Label("KeyEnd/KeyEndLabel"));
		Assert.Equal(3, run.Count("sound: getkey volume=1 mute=false"));

		Assert.True(Host.Tap("ResultRetryButton"));   // the same stage again
		Host.Wait(4);
		Assert.Equal(2, run.Count("scene: GameScene"));
		Room.Draw(Room.BoxClear);
		Room.Play();
		Assert.Equal(3, UserData.Instance.GetInt("key_count"));
		// On the retry the stage is already cleared, so it starts with 0 keys to earn and the
		// count and sound total stay at 3.
		Assert.Equal("0", Label("KeyStart/KeyStartLabel"));
		Assert.Equal(3, run.Count("sound: getkey volume=1 mute=false"));
	}

	[Fact]
	public void KeysStopAt999()
	{
		// 998 plus the stage's 3 keys is held at 999.
		Room.Enter(3, () => UserData.Instance.SetInt("key_count", 998));
		Room.Draw(Room.BoxClear);
		Room.Play();
		Assert.Equal(999, UserData.Instance.GetInt("key_count"));
	}

	[Fact]
	public void AFailureShowsDirtyTilesAndTrashLeft()
	{
		Room.Enter(3);
		Room.Draw((0, 0), (1, 0));
		Room.Play();
		Assert.True(Shown("ResultDialog/Failed"));
		Assert.False(Shown("ResultDialog/Success"));
		// The route (0,0) → (1,0) cleans 2 of the 8 tiles, leaving 6 dirty and the trash
		// undelivered.
		Assert.Equal("6", Label("Failed/DustTileLabel"));
		Assert.Equal("Trash1", Host.FindActive("RestTrash/Trash0").GetComponent<UISprite>().spriteName);
		Assert.Equal("1", Label("RestTrash/Trash0/Label"));
		Assert.False(Shown("RestTrash/NoneLabel"));
		Assert.Equal(0, UserData.Instance.GetInt("stage_clear3"));
		Assert.Equal(0, UserData.Instance.GetInt("key_count"));

		Assert.True(Host.Tap("ResultRetryButton"));   // trash delivered, two tiles left dirty
		Host.Wait(4);
		// The first six BoxClear tiles end at (2,1), next to the box, so the trash is delivered
		// and 8 − 6 = 2 tiles stay dirty.
		Room.Draw(Room.BoxClear.Take(6).ToArray());
		Room.Play();
		Assert.Equal("2", Label("Failed/DustTileLabel"));
		Assert.True(Shown("RestTrash/NoneLabel"));
		Assert.False(Shown("RestTrash/Trash0"));
	}

	[Fact]
	public void ResultDialogGoesToTheNextStageOrBackToStageSelect()
	{
		var run = Room.Enter(3);
		Room.Fail();
		// Next after a failure still moves on: stage 3 goes to 4.
		Assert.True(Host.Tap("ResultNextButton"));
		Host.Wait(4);
		Assert.Equal(4, UserData.Instance.GetInt("current_stage_index"));
		Assert.Equal("4. Meet Up", Label("Header/StageLabel"));
		Room.Fail();
		Assert.True(Host.Tap("ExitButton"));
		Host.Wait(2);
		Assert.True(run.Printed("scene: StageSelectScene"));
	}

	/// <summary>
	/// Stage 64 goes to the ending, 65 back to stage select, 8 to stage select while area_open1 is
	/// 0 and to stage 9 once it is 1; in the stage-select cases the index stays the same.
	/// </summary>
	[Theory]
	[InlineData(64, 0, "EndingScene", 64)]
	[InlineData(65, 0, "StageSelectScene", 65)]
	[InlineData(8, 0, "StageSelectScene", 8)]   // last door of building 1, building 2 locked
	[InlineData(8, 1, "GameScene", 9)]
	public void NextChoosesTheStage(int stage, int open, string scene, int index)
	{
		var run = Room.Enter(stage, () => UserData.Instance.SetInt("area_open1", open));
		Room.Fail();
		// Clearing the lines leaves only what follows the Next tap for Printed to match.
		lock (run.Lines) run.Lines.Clear();
		Assert.True(Host.Tap("ResultNextButton"));
		// auto_scroll is read right after the tap, before any wait, because stage select clears it
		// once loaded.
		Assert.Equal(stage == 8 && open == 0 ? 1 : 0, UserData.Instance.GetInt("auto_scroll"));   // stage select reads and clears it
		Host.Wait(2);
		Assert.True(run.Printed("scene: " + scene));
		Assert.Equal(index, UserData.Instance.GetInt("current_stage_index"));
	}

	[Fact]
	public void OptionButtonPausesAndBackResumes()
	{
		Room.Enter(3);
		Room.Draw((0, 0), (0, 1));
		Assert.True(Host.Tap("OptionButton"));
		Host.Wait(0.2f);
		Assert.True(Shown("OptionGameDialog"));
		// The pause stops tweens and disables Start; the drawn step (0,0) → (0,1) has left 6, and
		// the draw while paused must not lower it.
		Assert.Equal(0f, DOTween.timeScale);
		Assert.False(Enabled("StartButton"));
		Room.Draw((0, 1), (0, 2));   // the board takes no touches while paused
		Assert.Equal(6, Room.Chara().GetWalkCount());

		Assert.True(Host.Tap("ButtonBack"));
		// 1.5 s lets the dialog close before the board is checked again.
		Host.Wait(1.5f);
		Assert.False(Shown("OptionGameDialog"));
		Assert.Equal(1f, DOTween.timeScale);
		Assert.True(Enabled("StartButton"));
		Room.Draw((0, 1), (0, 2));
		Assert.Equal(5, Room.Chara().GetWalkCount());
	}
}
