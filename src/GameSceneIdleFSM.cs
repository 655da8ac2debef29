/*
 * Handles the game scene's waiting state between route edits. On entry it enables character
 * colliders and sets the grid and buttons by whether any route is drawn. Each frame it resolves a
 * touch to a tile and picks which character's route to edit. Button clicks reset routes, open the
 * pause state, leave the scene, or start play at normal or double speed. Leaving this state
 * disables the colliders again.
 */
using SolsaVex;
using BrateNor;
using Data;
using DG.Tweening;
using Game.Scene;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class GameSceneIdleFSM : FSMState<GameScene> {
	public GameSceneIdleFSM() { }

	public override void OnStart() {
		// キャラクターのコライダーをアクティブにする
		bool routeDrawn = false;
		// routeDrawn becomes true if any character has more than one route entry, and it then
		// drives the grid and which buttons are enabled.
		foreach(var c in ObjectManager.Instance.charas) {
			c.SetActiveCollider(true);
			if(1 < c.routeInfos.Count) routeDrawn = true;
		}
		TileManager.Instance.Grid(routeDrawn);

		// チュートリアル時の追加処理
		if(Tutorial.Instance.isPlay) {
			// In the tutorial the second and last flags stay false whatever routes exist, and only
			// the third button follows routeDrawn.
			entity.SetButtons(true, false, routeDrawn ? ToggleButton.State.Normal : ToggleButton.State.Disable, ToggleButton.State.Disable, false);
		}
		// 通常
		else {
			entity.stageLabel.alpha = 1;
			entity.SetButtons(
				true, routeDrawn,
				routeDrawn ? ToggleButton.State.Normal : ToggleButton.State.Disable,
				routeDrawn ? ToggleButton.State.Normal : ToggleButton.State.Disable,
				true
			);
		}
		SingletonMonoBehaviour<GarvevikSystem>.Instance.SetAndroidBackKeyAction(this.AndroidBackKeyAction);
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
			SoundWrapper.Instance.PlaySE("se02_2");
			// beforeState tells the pause state which state to return to when its dialog closes.
			entity.beforeState = "GameSceneIdle";
			entity.FSM.ChangeState("GameScenePause");
			break;

		case "ResetButton":
			SoundWrapper.Instance.PlaySE("se02_2");
			// Every character's route is reset and shown, and its counter is hidden. The buttons
			// return to the layout used when no route is drawn.
			foreach(var c in ObjectManager.Instance.charas) {
				c.ResetRoute();
				c.SetActiveRoute(true);
				c.SetActiveCounter(false);
			}
			TileManager.Instance.Grid(false);
			entity.SetButtons(true, false, ToggleButton.State.Disable, ToggleButton.State.Disable, true);
			break;

		case "StartButton":
			entity.fast = false;
			entity.SetPlaySpeed(1);
			SoundWrapper.Instance.PlaySE("se01_2");
			// Setting clickPlayButton makes OnUpdate ignore touches for the rest of this state.
			entity.clickPlayButton = true;
			entity.FSM.ChangeState("GameScenePlayStart");
			break;

		case "FastButton":
			entity.fast = true;
			entity.SetPlaySpeed(2);
			SoundWrapper.Instance.PlaySE("se01_2");
			entity.clickPlayButton = true;
			entity.FSM.ChangeState("GameScenePlayStart");
			break;
		}
	}

	public override void OnUpdate() {
		if(entity.clickPlayButton) return;

		// ゲームオブジェクトをタッチ
		GameObject touch = InputManager.Instance.GetTouchGameObject();
		if(touch == null) return;

		// タイルを取得
		Tile touch_tile = touch.GetComponent<Tile>();
		// A touch on a character resolves to the tile of its current route entry, or to the tile
		// it stands on when that entry has no tile.
		if(touch_tile == null) {
			CharaBehaviour chara = touch.GetComponent<CharaBehaviour>();
			if(chara == null) return;

			touch_tile = chara.routeInfos[chara.currentRouteCount].tile;
			if( touch_tile == null ){
				touch_tile = chara.currentTile;
			}
		}
		// Tiles without route entries are ignored, so touchTile is only set for tiles that belong
		// to some route.
		if(touch_tile.GetRouteInfoCount() == 0) return;
		entity.touchTile = touch_tile;

		List<RouteInfo> infos = new List<RouteInfo>();
		// The tutorial check below uses only the first entry's character.
		touch_tile.GetRouteInfos(ref infos);

		// チュートリアルをプレイしているとき
		if(Tutorial.Instance.IsSelectable(infos[0].chara.gameId) == false) {
			return;
		}

		// 一体のキャラクターしかいない
		if(_isSingleChara(infos)) {
			RouteInfo info = infos[0];
			Debug.Assert(info != null);
			Debug.Assert(info.chara != null);
			_changeState(info, touch_tile);
		}
		// 複数キャラクターがいる
		else {
			// 手前にあるルートの数
			int frontCount = 0;
			// With several characters the choice goes in this order: the FRONT entry if exactly
			// one exists, any character whose route is already active, then the first FRONT entry.
			// If none of these applies, the first entry's character is activated without leaving
			// this state.
			foreach(RouteInfo ri in infos) {
				if(ri.flag.IsContain(RouteInfo.Flag.FRONT)) {
					frontCount++;
				}
			}

			// 手前のルートが１つだけの場合、そのキャラにする
			if(frontCount == 1) {
				foreach(RouteInfo ri in infos) {
					if(ri.flag.IsContain(RouteInfo.Flag.FRONT)) {
						_changeState(ri, touch_tile);
						return;
					}
				}
			}

			// アクティブなキャラクターがいる
			foreach(RouteInfo ri in infos) {
				if(ri.chara.IsActiveRoute()) {
					_changeState(ri, touch_tile);
					return;
				}
			}

			// アクティブだと遷移するルートがない場合はタイルの手前にあるキャラクターのルートをアクティブにする
			foreach(RouteInfo ri in infos) {
				if(ri.flag.IsContain(RouteInfo.Flag.FRONT)) {
					_changeState(ri, touch_tile);
					return;
				}
			}

			// 一番配列がはやいもの
			ObjectManager.Instance.SetActiveRoute(infos[0].chara);
		}
	}

	/// <summary>
	/// Activates the chosen route and picks the next state from the tile's combined route flags.
	/// FRONT wins over CHARA_START, and a tile with neither goes to the plain line-touch state.
	/// </summary>
	void _changeState(RouteInfo info, Tile touch_tile) {
		entity.TouchPointer.SetActive(info.chara);

		ObjectManager.Instance.SetActiveRoute(info.chara);

		// 手前にルートがあった場合
		int flag = touch_tile.GetRoutesFlag();
		if(SolsaVex.Utility.IsBit(flag, RouteInfo.Flag.FRONT)) {
			entity.FSM.ChangeState("GameSceneTouchLineFront");

			// 先頭にキャラクターがおり、その先頭がタイルの場合
		} else if(SolsaVex.Utility.IsBit(flag, RouteInfo.Flag.CHARA_START)) {
			entity.FSM.ChangeState("GameSceneTouchChara");

			// 手前にも先頭にもルートがなかった場合
		} else {
			entity.FSM.ChangeState("GameSceneTouchLine");
		}
	}

	void _allActiveRoute(bool sw) {
		foreach(CharaBehaviour c in ObjectManager.Instance.charas) {
			c.SetActiveRoute(sw);
		}
	}

	/// <summary>
	/// Returns false when the first entry has no character, and skips empty entries when comparing;
	/// for A, empty, A it returns true, and for A, B it returns false.
	/// </summary>
	bool _isSingleChara(List<RouteInfo> infos) {
		CharaBehaviour c = infos[0].chara;
		if(c == null) return false;
		foreach(RouteInfo i in infos) {
			if(i.IsEmpty() == false && c != i.chara) {
				return false;
			}
		}
		return true;
	}

	public override void OnDestroy() {
		// Null characters are skipped, and each remaining one loses its collider and has its reset
		// button press set to 0.
		foreach(CharaBehaviour c in ObjectManager.Instance.charas) {
			if(c != null) {
				c.SetActiveCollider(false);
				c.SetResetButtonPress(0);
			}
		}			
	}
}
