using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Every test that touches the engine's static state (Host, Random, PlayerPrefs) runs in this one collection.
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection { }

// Starts the engine on a fresh (or given) data folder and keeps the reported lines.
public class Engine
{
	public readonly List<string> Lines = new List<string>();
	public readonly string Dir;

	public Engine(string scene = "None", string dir = null)
	{
		Dir = dir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Host.Output = line => { lock (Lines) Lines.Add(line); };
		Host.Start(scene, Dir, true);
	}

	public Engine Restart(string scene = "None") { return new Engine(scene, Dir); }
}
