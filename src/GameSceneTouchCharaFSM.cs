/*
 * Handles the state entered when a touch lands on a character's start tile. Dragging to a
 * neighbouring tile starts a route, and releasing without moving resets the route. A move that is
 * not one of the eight directions returns to idle. A new route is two entries: a start entry on
 * the touched tile and a front entry on the next tile. Drawing then continues in the front-line
 * state.
 */
using System;
using SolsaVex;
using Game.Scene;
using UnityEngine;
using BrateNor;

public class GameSceneTouchCharaFSM : FSMState<GameScene> {
	Tile	touch_tile;

	public GameSceneTouchCharaFSM() { }

	public override void OnStart() {
		// 対象キャラクタのボタンを表示させる
		CharaBehaviour chara = ObjectManager.Instance.activeChara;
		// The reset button press is set to 2 only when the touched tile is the character's first
		// route tile.
		if(entity.touchTile == chara.routeInfos[0].tile) {
			chara.SetResetButtonPress(2);
		}
	}

	public override void OnUpdate() {
		if(InputManager.GetTouchCount() == 0) {
			// Releasing resets the route only when the active character equals activeCharaLog;
			// touchTile is cleared either way.
			if(ObjectManager.Instance.activeChara == ObjectManager.Instance.activeCharaLog) {
				CharaBehaviour chara = ObjectManager.Instance.activeChara;
				
				chara.ResetRoute();
				SoundWrapper.Instance.PlaySE(string.Format("se04_01"));
			}
			entity.touchTile = null;
			entity.FSM.ChangeState("GameSceneIdle");
			return;
		}

		// タイル取得
		Tile next_tile = TileManager.Instance.touchTile();
		if(next_tile != null && entity.touchTile != next_tile) {
			// 移動できるかチェック
			int dirIndex = entity.touchTile.IsNextTile(next_tile);
					
			// 8方向以外
			if(dirIndex == Dir.NONE) {
				entity.touchTile.DebugPrint("current");
				next_tile.DebugPrint("next");
				entity.touchTile = null;
				entity.FSM.ChangeState("GameSceneIdle");
				return;
			}
			// 8方向
			else {
				// キャラクター取得
				CharaBehaviour chara = ObjectManager.Instance.activeChara;
				Debug.Assert(chara != null);

				// ルートがあるかチェック
				if(0 < entity.touchTile.GetRouteInfoCount(chara)) {
					// 重複しているので初期化してリターン
					chara.ResetRoute();
					chara.SetActiveCounter(false);
				} else {
					Tile t0;
					RouteInfo ri0;

					// routeInfo取得(THEN)
					t0 = entity.touchTile;
					Debug.Assert(t0 != null);
					ri0 = t0.GetEmptyRouteInfo(true);
					ri0.chara = chara;
					// The start entry leaves toward dirIndex, and the next tile's entry arrives
					// from the reverse direction, so the two entries link across their shared
					// edge.
					ri0.flag.Remove(RouteInfo.Flag.FRONT);
					ri0.flag.Add(RouteInfo.Flag.CHARA_START);
					ri0.to = dirIndex;
					t0.UpdateRoute();

					Tile t1;
					RouteInfo ri1;

					// routeInfo取得(NEXT)
					t1 = next_tile;
					ri1 = t1.GetEmptyRouteInfo(true);
					ri1.chara = chara;
					ri1.flag.Add(RouteInfo.Flag.FRONT);
					ri1.from = Dir.GetRevDir(dirIndex);
					t1.UpdateRoute();

					// The start entry and the new front entry are appended in route order.
					chara.routeInfos.Add(ri0);
					chara.routeInfos.Add(ri1);
				}

				entity.FSM.ChangeState("GameSceneTouchLineFront");
			}
		}
	}

	/// <summary>
	/// Cuts the route back after the tile's entry, as in the line-touch state, and makes that entry
	/// the new front end.
	/// </summary>
	void _cancelRoute(Tile tile, CharaBehaviour chara) {
		// 指定タイルのデータ抜き出し
		RouteInfo target = tile.GetTargetRouteInfo(chara, true);
		// Undefinedの代理にも引っかかる為、
		if(target != null && target.to != Dir.NONE) {
			// 指定タイル取得した連結リストのインデックス
			int index = chara.routeInfos.IndexOf(target);

			for(int c = chara.routeInfos.Count - 1; index < c; c--) {
				Tile t = chara.routeInfos[c].tile;
				chara.routeInfos[c].Clear();
				t.UpdateRoute();
				chara.routeInfos.RemoveAt(c);
				chara.AddWalkCount(1);
			}
		}

		// 今回はキャラクターの先削除しない
		// 指定タイルのrouteInfoの行き先をなくし手前にする
		target.to = Dir.NONE;
		target.flag.Add(RouteInfo.Flag.FRONT);
		target.tile.UpdateRoute();

		chara.SetActiveRoute(true);

		ObjectManager.Instance.SetRouteCount(chara.routeInfos.Count);
	}

	public override void OnDestroy() {
		CharaBehaviour chara = ObjectManager.Instance.activeChara;
		// Button type is 0 for a route of at most one entry, else 1.
		int buttonType = chara.routeInfos.Count <= 1 ? 0 : 1;
		chara.SetResetButtonPress(buttonType);
	}
}
