/*
 * Handles the pause state. It stops play and shows the option dialog. When the dialog closes, the
 * callback restores the buttons, speed, back key action and the active character's reset button.
 * After a delay it returns to beforeState.
 */
using SolsaVex;
using DG.Tweening;
using Game.Scene;
using UnityEngine;

public class GameScenePauseFSM : FSMState<GameScene> {
	float speedLog;

	public GameScenePauseFSM() { }

	public override void OnStart() {
		if (Kamcord.IsEnabled()) {
			Kamcord.Pause ();
		}

		entity.PushButtons(false, false, ToggleButton.State.Disable, ToggleButton.State.Disable, false);
		// speedLog keeps the DOTween time scale from before the pause, so the close callback can
		// restore normal or double speed.
		speedLog = DOTween.timeScale;
		entity.SetPlaySpeed(0);
		entity.optionDialog.Show(delegate(int select) {
			Debug.Log("Close OptionDialog");

			SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(() => {
				entity.ExitScene("StageSelectScene", true);
			});

			entity.PopButtons();
			entity.SetPlaySpeed(speedLog);

			// 対象キャラクタのボタンを表示させる
			CharaBehaviour chara = ObjectManager.Instance.activeChara;
			if(chara != null) {
				int buttonType = chara.routeInfos.Count <= 1 ? 0 : 1;
				chara.SetResetButtonPress(buttonType);
			}
				
			entity.DelayAction(1, () => {
				if (Kamcord.IsEnabled()) {
					Kamcord.Resume ();
				}
				entity.FSM.ChangeState(entity.beforeState);
			});
		});
	}

	public override void OnDestroy() {
	}
}
