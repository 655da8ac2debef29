using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Every test that touches the engine's static state (Host, Random, PlayerPrefs) runs in this one collection.
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection { }

// Starts the engine on a fresh (or given) data folder, as the start does, and keeps the reported lines.
public class Engine
{
	public readonly List<string> Lines = new List<string>();
	public readonly string Dir;

	public Engine(string scene = "None", string dir = null, bool development = true)
	{
		Dir = dir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Host.Output = line => { lock (Lines) Lines.Add(line); };
		Host.Start(scene, Dir, development);
	}

	public Engine Restart(string scene = "None", bool development = true) { return new Engine(scene, Dir, development); }

	// Runs game time, then taps an object (or IMGUI label) that must be there.
	public Engine Tap(string name, float waitAfter = 1f)
	{
		Assert.True(Host.Tap(name), "nothing to tap: " + name);
		Host.Wait(waitAfter);
		return this;
	}

	public bool Printed(string line) { lock (Lines) return Lines.Contains(line); }
	public bool PrintedStart(string prefix) { lock (Lines) return Lines.Exists(l => l.StartsWith(prefix)); }
	public List<string> Errors() { lock (Lines) return Lines.FindAll(l => l.StartsWith("error:")); }
	public int Count(string line) { lock (Lines) return Lines.Count(l => l == line); }

	// The active object with that name or path (as `tap` finds it): shown, its label's text, its button's state.
	public static bool Shown(string path) { return Host.FindActive(path) != null; }
	public static string Label(string path) { return Host.FindActive(path).GetComponent<UILabel>().text; }
	public static bool Enabled(string button) { return Host.FindActive(button).GetComponent<UIButton>().isEnabled; }
}
