/*
 * Exercises three framework pieces directly: GarvevikSystem's back-key callback, ResourceManager's
 * cache, and the order of state changes in SceneFSMManager. Each test builds a fresh Engine. The
 * back-key test also loads the GarvevikSystem scene with the config flags that BootScene's
 * launcher sets.
 */
using System.Collections.Generic;
using Garvevik;
using SolsaVex;
using UnityEngine;
using Xunit;

// Framework parts the scenes rest on: the back-key callback of GarvevikSystem, ResourceManager, SceneFSMManager.
[Collection("Engine")]
public class SystemTests
{
	[Fact]
	public void BackKeyCallsOnlyTheLatestCallbackOncePerPress()
	{
		var run = new Engine();
		GarvevikConfig.UseSoundManager = true;   // as BootScene's launcher sets them (CheckAudioListener needs the listener)
		GarvevikConfig.ProjectSoundIDName = "SampleSoundID";
		GarvevikConfig.UseSplashScene = false;
		Application.LoadLevel("GarvevikSystem");
		// Two frames let the loaded scene's objects start before the singleton is read.
		Host.Frame();
		Host.Frame();
		GarvevikSystem system = SingletonMonoBehaviour<GarvevikSystem>.Instance;
		Assert.NotNull(system);
		var calls = new List<string>();

		system.SetAndroidBackKeyAction(() => calls.Add("first"));
		// A frame passes before the press so that the callback is in place when input is read.
		Host.Frame();
		Host.Back();
		Host.Frame();
		// Two frames after a single press still give a single call.
		Host.Frame();
		Assert.Equal(new[] { "first" }, calls);

		system.SetAndroidBackKeyAction(() => calls.Add("second"));
		Host.Back();
		Host.Frame();
		Assert.Equal(new[] { "first", "second" }, calls);
		// Replacing the callback reuses one AndroidBackKeyEvent component instead of adding a
		// second one.
		Assert.Single(system.GetComponents<AndroidBackKeyEvent>());

		system.SetAndroidBackKeyAction(null);
		Host.Back();
		Host.Frame();
		// With null set, a press calls nothing.
		Assert.Equal(2, calls.Count);
		Assert.Empty(run.Errors());
	}

	[Fact]
	public void ResourceManagerLoadsAndKeepsAssetsAcrossScenes()
	{
		var run = new Engine();
		ResourceManager rm = SingletonBehaviour<ResourceManager>.Instance;
		rm.LoadTextAssets(new[] { "Jsons/StageBox", "Jsons/NoSuchMap" });
		rm.LoadSpriteSheets(new[] { "Sprites/BgSheet" });
		rm.LoadPrefabs(new[] { "Prefabs/Objects/Tile" });

		// Loading another scene keeps the same instance and the assets it already holds.
		Application.LoadLevel("None");
		Host.Frame();
		Assert.Same(rm, SingletonBehaviour<ResourceManager>.Instance);
		Assert.Contains("\"Floor\"", rm.Get<TextAsset>("Jsons/StageBox").text);
		Assert.NotNull(rm.Get<GameObject>("Prefabs/Objects/Tile"));
		Assert.Null(rm.Get<GameObject>("Jsons/StageBox"));   // loaded as another type
		Assert.Null(rm.Get<TextAsset>("Jsons/NoSuchMap"));
		// A missing path logs a line and yields null instead of throwing.
		Assert.Contains(run.Lines, l => l.Contains("ResourceManager: no resource Jsons/NoSuchMap"));
		Assert.True(rm.IsGetSprite("Sprites/BgSheet", "FloorDust"));
		Assert.False(rm.IsGetSprite("Sprites/BgSheet", "NoSuchSprite"));
		Assert.False(rm.IsGetSprite("Sprites/Line", "FloorDust"));   // sheet not loaded

		var second = new GameObject("extra").AddComponent<ResourceManager>();
		Host.Frame();
		// The second ResourceManager is destroyed within a frame. Unity's == reports a destroyed
		// object as null.
		Assert.True(second == null);
		Assert.Same(rm, SingletonBehaviour<ResourceManager>.Instance);
	}

	class Owner { public List<string> log = new List<string>(); }
	/// <summary>
	/// Each hook logs the state's registered name, so the log shows the order of the calls.
	/// </summary>
	class State : FSMState<Owner>
	{
		public override void OnStart() { entity.log.Add(stateName + ".start"); }
		public override void OnUpdate() { entity.log.Add(stateName + ".update"); }
		public override void OnDestroy() { entity.log.Add(stateName + ".end"); }
		public override void OnClick(string button) { entity.log.Add(stateName + ".click " + button); }
	}

	[Fact]
	public void SceneFsmEndsTheOldStateBeforeStartingTheNew()
	{
		new Engine();
		var owner = new Owner();
		var fsm = new SceneFSMManager<Owner>(owner);
		fsm.RegisterState("Init", new State());
		fsm.RegisterState("Idle", new State());
		fsm.Update();   // no state yet: nothing runs
		fsm.ChangeState("Init");
		fsm.Update();
		fsm.ChangeState("Idle");
		UIButton.current = new GameObject("ButtonStart").AddComponent<UIButton>();
		// OnClick passes the name of UIButton.current to the active state.
		fsm.OnClick();
		// Init.end comes before Idle.start, so the old state ends before the new one starts.
		Assert.Equal(new[] { "Init.start", "Init.update", "Init.end", "Idle.start", "Idle.click ButtonStart" }, owner.log);
	}
}
