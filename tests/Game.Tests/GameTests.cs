using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("Engine")]
public class GameTests
{
	readonly ITestOutputHelper o;
	public GameTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Scratch()
	{
		var run = new Engine("None", development: false);
		UserData.Instance.SetInt("current_stage_index", 3);
		PlayerPrefs.Save();
		run = run.Restart("GameScene", development: false);
		Host.Wait(4);
		var t = TileManager.Instance;
		for (int y = 0; y < 3; y++) for (int x = 0; x < 3; x++) { var tile = t.GetTile(x, y); o.WriteLine($"{x},{y} {(tile == null ? "null" : Host.ScreenPointOf(tile.gameObject).ToString())}"); }
		o.WriteLine(Host.Describe());
		System.IO.File.WriteAllText("/tmp/scr/out.txt", string.Join("\n", run.Lines));
	}
}
