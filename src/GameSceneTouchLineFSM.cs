/*
 * Handles the state entered when a touch lands on a tile in the middle of a route. Once the finger
 * lifts or moves to another tile, the active character's route is cut back to the touched tile.
 * Moving continues drawing in the front-line state, and lifting plays a sound and returns to idle.
 */
using SolsaVex;
using BrateNor;
using Game.Scene;
using UnityEngine;

public class GameSceneTouchLineFSM : FSMState<GameScene> {
	public GameSceneTouchLineFSM() { }

	public override void OnStart() {
		TileManager.Instance.Grid(true);

		// 対象キャラクタのボタンを表示させる
		CharaBehaviour chara = ObjectManager.Instance.activeChara;
		chara.SetResetButtonPress(1);
	}

	public override void OnUpdate() {
		CharaBehaviour chara = ObjectManager.Instance.activeChara;

		

		// タッチしていなかったらもとに戻しraturn
		if(InputManager.GetTouchCount() == 0) {
			if(ObjectManager.Instance.activeChara == ObjectManager.Instance.activeCharaLog) {
				_cancelRoute(entity.touchTile, chara);

				// Range receives 1, the remaining route length and 30. The result is formatted to
				// two digits to match the se04_00 to se04_30 names loaded at start.
				int seIndex = SolsaVex.Math.Range(1, chara.routeInfos.Count, 30);
				SoundWrapper.Instance.PlaySE(string.Format("se04_{0:D2}", seIndex));
			}
			entity.touchTile = null;
			entity.FSM.ChangeState("GameSceneIdle");
			return;
		}
		
		// 前回とタイルが別だったら
		if(entity.touchTile != TileManager.Instance.touchTile()) {
			_cancelRoute(entity.touchTile, chara);

			entity.FSM.ChangeState("GameSceneTouchLineFront");
		}
	}

	/// <summary>
	/// Entries after the target are removed from the end backward. Each is cleared, its tile
	/// refreshed and one walk count returned; with five entries and the target at index 2, entries
	/// 4 and 3 go and the walk count rises by 2. The target then loses its outgoing direction and
	/// becomes the FRONT end.
	/// </summary>
	private void _cancelRoute(Tile tile, CharaBehaviour chara) {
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
		chara.SetActive(true);
		TileManager.Instance.Grid(false);

		int buttonType = chara.routeInfos.Count <= 1 ? 0 : 1;
		chara.SetResetButtonPress(buttonType);
	}
}
