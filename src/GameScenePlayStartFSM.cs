/*
 * Runs a short lead-in before play. Step 0 shows all routes, hides the walk counters, sets the
 * buttons and takes a screenshot. Step 1 counts entity.time down once per update, then puts each
 * character into its walk init state and switches to the play state.
 */
using SolsaVex;
using Game.Scene;
using UI;
using UnityEngine;

public class GameScenePlayStartFSM : FSMState<GameScene> {

	public GameScenePlayStartFSM() { }

	public override void OnStart() {
		entity.step = 0;
		TileManager.Instance.Grid(false);
	}

	public override void OnUpdate() {
		switch(entity.step) {
		// 演出開始
		case 0:
			entity.optionDialog.GetComponent<OptionGameDialog>().dispHelpButton = false;
			foreach(var c in ObjectManager.Instance.charas) {
				c.SetActiveRoute(true);
				c.walkCounter.SetState(UIWalkCounter.STATE.HIDE);
			}
			entity.SetButtons(true, true, ToggleButton.State.Normal, ToggleButton.State.Normal, false);

			// プレイ開始スクリーンショット
			ScreenShot.Instance.Capture("screenshot.png", null, null);

			// time drops by 1 per update from 4.9: 3.9, 2.9, 1.9, 0.9, then -0.1, so step 1
			// finishes on its fifth update.
			entity.time = 4.9f;
			entity.step++;
			break;

		// 終了待ち
		case 1:
			entity.time--;
			if(0 < entity.time) return;
			// 到達可能かコストの計測
			TileManager.Instance.Precomputed();

			TileManager.Instance.deleteAllArea();
			
			foreach(var c in ObjectManager.Instance.charas) {
				c.SetActiveRoute(false);
				c.walkCounter.SetState( UIWalkCounter.STATE.HIDE );
				c.UpdateTrace(0);
				FSMManager.Instance.ChangeState(c, "chara_walk_init");
			}
			// The pressed button matches the speed chosen in the idle state.
			entity.SetButtons(true, true, entity.fast ? ToggleButton.State.Normal : ToggleButton.State.Press, entity.fast ? ToggleButton.State.Press : ToggleButton.State.Normal, false);
			entity.FSM.ChangeState("GameScenePlay");
			break;
		}
	}
}
