/*
 * Checks the tutorial hands, the tutorial boards and help from the in-game options by entering
 * stages through Room, drawing routes tile by tile and reading which objects are shown. The hand
 * tutorial limits input until its trace is done. The board dialog runs a demo character while the
 * stage behind ignores routes. Closing either one lets normal play continue. Title reads the
 * board's title sprite name, which the tests compare with the font sprite each stage expects.
 */
using System.Linq;
using Data;
using DG.Tweening;
using UnityEngine;
using Xunit;
using static Engine;

// Issue 9: the hand-trace tutorials, the tutorial boards and help from the in-game options.
[Collection("Engine")]
public class TutorialTests
{
	/// <summary>
	/// Reads the sprite name on the active board's title label, which tells the boards apart.
	/// </summary>
	static string Title() { return Host.FindActive("TutorialDialog/TitleLabel").GetComponent<SpriteRenderer>().sprite.name; }

	[Fact]
	public void StageOneTracesTheRouteThenPointsAtStart()
	{
		Room.Enter(1);
		Assert.True(Shown("Tutorial/TutorialHand(Clone)"));
		// Tracing the six tiles from (0,5) to (0,0) finishes the trace, and the hand moves to the
		// UI camera to point at Start.
		Room.Draw((0, 5), (0, 4), (0, 3), (0, 2), (0, 1), (0, 0));
		Assert.False(Shown("Tutorial/TutorialHand(Clone)"));
		Assert.True(Shown("UICamera/TutorialHand(Clone)"));
		Room.Draw((0, 5));   // only StartButton may be used now: the route is not cleared
		// The six route entries are still there, so the new draw was ignored.
		Assert.Equal(6, Room.Chara().routeInfos.Count);

		Room.Play();
		Assert.False(Shown("UICamera/TutorialHand(Clone)"));
		Assert.True(Shown("ResultDialog/Success"));
		// Playing clears stage 1 and stores the clear.
		Assert.Equal(1, UserData.Instance.GetInt("stage_clear1"));
	}

	[Fact]
	public void StageSevenTraceEndsOnlyWhenEveryTracedTileHasARoute()
	{
		Room.Enter(7);
		Room.Draw((0, 3), (0, 2), (1, 2), (2, 2), (2, 3));
		Assert.True(Shown("Tutorial/TutorialHand(Clone)"));   // (1,3) and (1,0) not yet
		Room.Draw((2, 3), (1, 3), (1, 2), (1, 1), (1, 0));
		// Once every traced tile has a route, the walk count is 0 and both hands are gone.
		Assert.Equal(0, Room.Chara().GetWalkCount());
		Assert.False(Shown("Tutorial/TutorialHand(Clone)"));
		Assert.False(Shown("UICamera/TutorialHand(Clone)"));
		Room.Draw((0, 3));   // selectable again: tapping the start clears the route
		// Starting a new draw at (0,3) clears the route, so the count returns to the stage's 8.
		Assert.Equal(8, Room.Chara().GetWalkCount());
	}

	[Fact]
	public void TutorialBoardShowsADemoAndClosingGoesOnToPlay()
	{
		Room.Enter(13);
		Assert.True(Shown("Main Camera/TutorialDialog"));
		Transform demo = Host.FindActive("TutorialDialog/TileBase/Red(Clone)").transform;
		var seen = new System.Collections.Generic.HashSet<Vector3>();
		// Samples the demo character's position every 0.1 s for 4 s; more than five distinct
		// positions means it walked.
		for (int i = 0; i < 40; i++) { seen.Add(demo.position); Host.Wait(0.1f); }
		Assert.True(seen.Count > 5, "the demo character did not walk");
		Room.Draw((0, 0), (0, 1));   // the stage behind takes no route
		// The walk count stays at stage 13's 7, because drawing is blocked behind the board.
		Assert.Equal(7, Room.Chara().GetWalkCount());

		Assert.True(Host.Tap("TutorialCloseButton"));
		// 1.5 s lets the board finish closing.
		Host.Wait(1.5f);
		Assert.False(Shown("Main Camera/TutorialDialog"));
		Assert.False(Tutorial.Instance.isPlay);
		Assert.True(Shown("WalkCounter(Clone)/Label"));
		Room.Draw((0, 0), (0, 1));
		// After closing, the same two-tile draw now uses one walk.
		Assert.Equal(6, Room.Chara().GetWalkCount());
		Assert.True(Enabled("OptionButton"));
	}

	[Theory]
	[InlineData(1, "hand")]
	[InlineData(7, "hand")]
	[InlineData(13, "Font0 Red")]
	[InlineData(10, "Font1 Blue")]
	[InlineData(25, "Font2 Green")]
	[InlineData(18, "Font3 Red Blue")]
	[InlineData(3, "none")]
	public void WhichStagesStartWhichTutorial(int stage, string tutorial)
	{
		Room.Enter(stage);
		string seen = "none";
		if (Shown("Tutorial/TutorialHand(Clone)")) seen = "hand";
		else if (Shown("Main Camera/TutorialDialog"))
			seen = string.Join(" ", new[] { Title() }.Concat(Host.FindActive("TutorialDialog/TileBase").GetComponentsInChildren<CharaBehaviour>().Select(c => c.name.Replace("(Clone)", "")).OrderByDescending(n => n)));
		Assert.Equal(tutorial, seen);
		// Every listed stage except 3 leaves the tutorial playing.
		Assert.Equal(stage != 3, Tutorial.Instance.isPlay);
	}

	[Fact]
	public void HelpFromTheOptionsOpensTheFourBoards()
	{
		Room.Enter(3);
		Assert.True(Host.Tap("OptionButton"));
		Host.Wait(0.2f);
		Assert.True(Host.Tap("ButtonTutorial"));
		Host.Wait(0.2f);
		string[] titles = { "Font3", "Font2", "Font0", "Font1" };   // stages 18, 25, 13, 10
		for (int i = 0; i < 4; i++)
		{
			Assert.True(Host.Tap("ButtonHelpSelect" + i));
			Host.Wait(0.5f);
			Assert.True(Shown("Main Camera/TutorialDialog"));
			Assert.Equal(titles[i], Title());
			// While a board is open, tweens run at normal speed; once it closes, timeScale is back
			// to 0 under the open options.
			Assert.Equal(1f, DOTween.timeScale);
			// The first board is closed with Back and the rest with the close button, so both ways
			// are covered.
			if (i == 0) Host.Back(); else Assert.True(Host.Tap("TutorialCloseButton"));
			Host.Wait(0.5f);
			Assert.False(Shown("Main Camera/TutorialDialog"));
			Assert.Equal(0f, DOTween.timeScale);
			// After a board closes, the help select dialog must not be left at x 10000.
			Assert.NotEqual(10000f, Host.FindActive("HelpGameSelectDialog").transform.localPosition.x);
		}
		Assert.True(Host.Tap("ButtonHelpSelectBack"));
		Host.Wait(0.2f);
		Assert.False(Shown("HelpGameSelectDialog"));
		Assert.True(Shown("OptionGameDialog"));
		Assert.True(Host.Tap("ButtonBack"));
		Host.Wait(1.5f);
		// Leaving the options restores timeScale to 1, and drawing works again.
		Assert.Equal(1f, DOTween.timeScale);
		Room.Draw((0, 0), (0, 1));
		Assert.Equal(6, Room.Chara().GetWalkCount());
	}
}
