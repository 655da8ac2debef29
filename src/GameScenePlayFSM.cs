/*
 * Handles the running state of the game scene. Clicks switch between normal and double speed,
 * pause, restart the scene or leave it. Each frame it recounts cleaned tiles and checks whether
 * play has finished.
 */
using SolsaVex;
using BrateNor;
using Data;
using Game.Scene;
using UnityEngine;

public class GameScenePlayFSM : FSMState<GameScene> {
	public GameScenePlayFSM() { }

	public override void OnStart() {
		SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(AndroidBackKeyAction);
	}

	public void AndroidBackKeyAction() {
		entity.ExitScene("StageSelectScene", true);
	}


	public override void OnClick(string click_object) {
		if(entity.fading) return;

		switch(click_object) {
		case "ExitButton":
			SoundWrapper.Instance.PlaySE("se02_2");
			entity.ExitScene("StageSelectScene", true);
			break;

		case "OptionButton":
			entity.beforeState = "GameScenePlay";
			entity.FSM.ChangeState("GameScenePause");
			break;

		case "ResetButton":
			SoundWrapper.Instance.PlaySE("se02_2");
			// Reset during play reloads the whole game scene instead of clearing routes.
			entity.ExitScene("GameScene", false);
			break;

		case "StartButton":
			// 押され状態にする
			if(entity.playButton.state == ToggleButton.State.Press) break;
			SoundWrapper.Instance.PlaySE("se01_2");
			entity.playButton.Set(ToggleButton.State.Press);
			entity.fastButton.Set(ToggleButton.State.Normal);
			entity.fast = false;
			entity.SetPlaySpeed(1);
			break;

		case "FastButton":
			// 押され状態にする
			if(entity.fastButton.state == ToggleButton.State.Press) break;
			SoundWrapper.Instance.PlaySE("se01_2");
			entity.playButton.Set(ToggleButton.State.Normal);
			entity.fastButton.Set(ToggleButton.State.Press);
			entity.fast = true;
			entity.SetPlaySpeed(2);
			break;
		}
	}

	public override void OnUpdate() {
		// 塗った数計算
		TileManager.Instance.CalcCleanTileCount();

		// すべてのキャラクターのFSMを検査する
		foreach(CharaBehaviour c in ObjectManager.Instance.charas) {
			// Play finishes only when every character is in chara_walk_end, every trash is idle or
			// clean and every trash box is idle. The first object in any other state ends the
			// check for this frame.
			if(c.state.stateName != "chara_walk_end") return;
		}

		// すべてのゴミのFSMを検査する
		foreach(TrashBehaviour t in ObjectManager.Instance.trashes) {
			if(t.state.stateName != "trash_idle" && t.state.stateName != "trash_clean") return;
		}

		// トラッシュボックスの検査
		foreach(TrashBoxBehaviour t in ObjectManager.Instance.TrashBoxes) {
			if(t.state.stateName != "trash_box_idle") return;
		}

		entity.FSM.ChangeState("GameSceneFinish");
	}

	public override void OnDestroy() {
	}
}
