/*
 * A character on the tile grid that carries its own route (routeInfos), a count of steps left, the
 * trash it has picked up and a route colour. While a route is edited, RouteInfo entries build up
 * per tile; ResetRoute gives back their steps and restarts from the start entry. During play,
 * FSMManager states call Move, whose DOTween tweens raise the isTweenComplete and
 * isTweenHalfComplete flags. Then ChangeWalkState drops the first route entry and either ends the
 * walk, keeps walking, or gathers overlapping characters into an integrate state. ClearTileBefore
 * and ClearTileAfter clean each tile stepped on, pick up trash and send it to a same-coloured
 * trash box on a neighbouring tile.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using BrateNor;
using SolsaVex;
using Data;
using UI;

public class CharaBehaviour : GameBehaviour {
	private const float OFFSET_X = 0.5f;
	private const float OFFSET_Y = 0.5f;
	private const float SCALE = 1f;
	/// <summary>
	/// Indexed by direction values 0–3 in GetDir2AnimationName; ClearTileBefore uses its own letter
	/// table for the same indices.
	/// </summary>
	private static readonly string[] DEFAULT_ANIMATION = new string[] {
		"b", "r", "f", "l",
	};

	/// <summary>
	/// Centre and angle (in degrees) for UpdateSpin; ChangeWalkState gives each gathered member its
	/// own spinRot.
	/// </summary>
	public Vector3 spinPivot = new Vector3();
	public List<CharaBehaviour> integrateMembers = new List<CharaBehaviour>();
	private BoxCollider2D boxCollider;
	public float spriteDepth = 50.0f;
	public float spinRot;
	public float spinTargetRot;
	public float spinRestTime;
	//! ゴミを拾った際ゴミをプレイヤー
	public List<TrashBehaviour> trashes = new List<TrashBehaviour>();
	//! アニメーションの切り替え用
	public SpriteRenderer animationSprite;
	public GameObject resetButton;
	private int resetButtonState;
	public bool isTutorial;
	public int step;
	/// <summary>
	/// Raised by the tween callbacks in Move; ChangeWalkState lowers isTweenComplete again.
	/// </summary>
	public bool isTweenComplete;
	public bool isTweenHalfComplete;
	//! 今まで辿ったルート
	public List<RouteInfo> routeInfos = new List<RouteInfo>();
	//! 歩ける数
	private int walkCount = 0;
	public NGUIAttachBehaviour talkObject;
	public UIWalkCounter walkCounter;
	public NGUIAttachBehaviour dustObject;
	public UIDustCounter dustCounter;
	//! ルート色
	private string _routeColor = "Red";
	//! カーソル表示ルート
	private bool activeRoute = false;
	//! ゴール地点到達
	private bool finishedRoute = false;
	//! 現在再生してるアニメーション
	public string animationName;
	public float offsetZ;

	/// イベントを登録する
	public void TweenComplete() {
		isTweenComplete = true;
	}
	public void TweenHalfComplete() {
		isTweenHalfComplete = true;
	}

	//! 足を動かす
	public void Move(Tile current_tile, int from, int to) {
		// Goal is the tile's draw position plus 0.32 in x and y, with z set to spriteDepth plus
		// the gap between the tile's y and its draw z.
		Vector3 target_position = current_tile.GetDrawPosition() + new Vector3(0.32f, 0.32f, spriteDepth + (current_tile.GetPosition().y - current_tile.GetDrawPosition().z));
		//! 移動先が変更になった時の処理
		/// ターゲット変更なし
		Vector3 dir = Dir.GetDir2Vector(to) * GameDefine.TILE_PX_X * OFFSET_X * GameDefine.PX_TO_UNIT;
		// Shifts the goal toward the `to` direction and adds the same y shift to z, so depth
		// follows height.
		target_position += new Vector3(dir.x, dir.y, dir.y);

		bool is_portal = false;
		/// Easeタイプ
		DG.Tweening.Ease ex = Ease.Linear;
		DG.Tweening.Ease ey = Ease.Linear;
		// A NONE on either side counts as a portal move; reversing keeps linear easing, and a 90°
		// turn eases x and y in opposite ways so the path bends into a curve.
		if (from == Dir.NONE) {
			is_portal = true;
		} else if (to == Dir.NONE) {
			is_portal = true;
     	} else if (Dir.GetRevDir(from) == to) {
			// 逆方向へ戻る
		} else {
			//! 90度移動
			switch (from) {
				case Dir.LEFT:		// Left
				case Dir.RIGHT:		// Right
					ex = Ease.OutSine;
					ey = Ease.InSine;
					break;
				default:
					ex = Ease.InSine;
					ey = Ease.OutSine;
					break;
			}
		}

		// 移動
		float speed = TweenTimer.Instance.NextRestTime(is_portal);
		// Only the x tween reports completion; x and y share the same duration, so this marks the
		// end of the step.
		cacheTransform.DOLocalMoveX(target_position.x, speed).SetEase(ex).OnComplete(() => {
			TweenComplete();
		});
		cacheTransform.DOLocalMoveY(target_position.y, speed).SetEase(ey);

		// 表示座標
		if (is_portal) {
			cacheTransform.DOLocalMoveZ(target_position.z, speed).SetEase(Ease.Linear);
		} else {
			// スライドは少し不思議な動き
			float harf_z = (cacheTransform.localPosition.z + target_position.z) * 0.5f;
			Sequence dz = DOTween.Sequence ();
			dz.Append (cacheTransform.DOLocalMoveZ (harf_z, speed * 0.5f).SetEase(Ease.Linear).OnComplete(() => {
				TweenHalfComplete();
			}));
			dz.Append (cacheTransform.DOLocalMoveZ (target_position.z, speed * 0.5f).SetEase(Ease.Linear));
		}
	}

	//! 歩行状態を切り替える
	public void ChangeWalkState() {
		isTweenComplete = false;
		// One entry left means the end of the route has been reached.
		if (routeInfos.Count == 1) {
			FSMManager.Instance.ChangeState(this, "chara_walk_end");
		} else {
			// 動いたら足跡を削除する（最初のstart情報のみ残す）
			routeInfos.RemoveAt(0);
			if (routeInfos[0].flag.IsContain(Tile.Flag.Overlapped)) {
				List<RouteInfo> routes = new List<RouteInfo>();
				routeInfos[0].tile.GetRouteInfos(ref routes, null);

				// The first pass counts every overlapped route at the same depth on this tile,
				// including this character's own, so count includes itself.
				int count = 0;
				foreach (RouteInfo route in routes) { 
					if (route.IsEmpty()) {
						continue;
					}

					if (route.flag.IsContain(Tile.Flag.Overlapped) == false) {
						continue;
					}
					// depthの値が違うと当たり判定なし
					if (routeInfos[0].depth != route.depth) {
						continue;
					}

					count++;
				}

				integrateMembers.Clear();
				int index = 1;
				foreach (RouteInfo route in routes) {
					if (route.IsEmpty()) {
						continue;
					}
					if (route.chara == this) {
						continue;
					}

					if (route.flag.IsContain(Tile.Flag.Overlapped) == false) {
						continue;
					}
					// depthの値が違うと当たり判定なし
					if (routeInfos[0].depth != route.depth) {
						continue;
					}

					// 足の動きを個別に設定する
					route.chara.spinRot = (180f + (360f / count) * index) % 360f;
					index++;

					// 値セット
					route.chara.requestState = "chara_integrate_sub";
					integrateMembers.Add(route.chara);
					// Removing the flag means these routes no longer pass the Overlapped check
					// above.
					route.flag.Remove(Tile.Flag.Overlapped);
				}

				// 最後に作る
				requestState = "chara_integrate";

				routeInfos[0].flag.Remove(Tile.Flag.Overlapped);
			} else {
				// スペシャルモードを見つけられなかったら終わり
				if (requestState != "chara_integrate_sub") {
					FSMManager.Instance.ChangeState(this, "chara_walk");
				}
			}
		}
	}

	//! ゴミ数（同時回収用）
	public int trashCount {
		get;
		private set;
	}
	//! ゴミを拾べたらカウントを増やす
	public void AddTrashCount() {
		// Counts trash carried at once; ClearTileAfter sets it back to zero after handing the
		// trash to a box.
		trashCount++;

		// ゴミがある場合はカウンター表示
		if (0 < trashCount && dustCounter != null) {
			dustCounter.SetState(UIDustCounter.STATE.DISP);
			dustCounter.SetCount(trashCount);
		}
	}
	//! カウントをゼロに戻す
	public void ClearTrashCount() {
		trashCount = 0;

		// カウンター表示消去
		if (dustCounter != null) {
			dustCounter.SetState(UIDustCounter.STATE.HIDE);
			dustCounter.SetCount(trashCount);
		}
	}

	//! 動かす前のタイルを保持
	public Tile beforeTile {
		get;
		set;
	}
	//! これくらい歩けるという基本色
	public int maxWalkCount {
		get;
		set;
	}
	//! 今動いたカウント
	public int moveCount {
		get;
		set;
	}
	//! これから歩ける数を返す
	public int GetWalkCount() {
		return walkCount;
	}
	//! 指定したルートの色のテキストの表示非表示
	public void SetActiveCounter(bool active) {
		if (active) {
			SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se18_1");
			walkCounter.SetState(UIWalkCounter.STATE.ACTIVE);
		} else {
			// 残り歩数ないのでテキスト削除
			if (walkCount <= 0) {
				walkCounter.SetState(UIWalkCounter.STATE.HIDE);
			} else {
				walkCounter.SetState(UIWalkCounter.STATE.NORMAL);
			}
		}
	}
	//! これから歩ける数を追加(pingpong用を考慮してint指定)
	public void AddWalkCount(int count = 1) {
		walkCount += count;
		if (walkCounter != null) {
			walkCounter.SetCount(walkCount);
		}
	}
	//! これから歩ける数を減らす
	public void DecWalkCount(int count = 1) {
		walkCount -= count;
		if (walkCounter != null) {
			walkCounter.SetCount(walkCount);
		}
	}
	//! 現在のタイルに対してどれくらい踏んだかをチェック
	public RouteInfo GetFrontRouteInfo() {
		return routeInfos[routeInfos.Count-1];
	}
	//! ルートカウント
	public int currentRouteCount {
		get;
		set;
	}
	//! ルートの色を変える
	public string routeColor {
		get {
			return _routeColor;
		}
		set {
			_routeColor = value;
			// The dust counter is created only once, on the first colour other than Blue; its
			// sprite is ColorIndex()+1, e.g. Green → 3.
			if (dustObject == null && _routeColor != "Blue") {
				dustObject = NGUIAttachBehaviour.CreateUISprite(transform, "Prefabs/NGUI/DustCounter", "attachObject");
				dustCounter = dustObject.nguiGameObject.GetComponent <UIDustCounter>();
				dustCounter.SetCount(0);
				dustCounter.SetSprite(ColorIndex() + 1);
			}

			if (walkCounter != null) {
				// Indexed by ColorIndex: Red, Blue, Green and Yellow; an unknown name (-1) would fall
				// outside the array.
				Color[] colors = new Color[]{
					new Color(171f/255f, 57f/255f, 87f/255f, 1f),
					new Color(58f/255f, 148f/255f, 200f/255f, 1f),
					new Color(88f/255f, 161f/255f, 23f/255f, 1f),
					Color.yellow,
				};
				walkCounter.SetColor(colors[ColorIndex()]);
			}
		}
	}
	//! ルートの色を見れるように
	public void SetActiveRoute(bool active) {
		activeRoute = active;

		// Route tiles show black when no steps are left and yellow otherwise; the character is
		// drawn at full alpha when active and half alpha when not.
		Color col = GetWalkCount() == 0 ? Color.black : Color.yellow;
		foreach (var route in routeInfos) {
			route.tile.SetActiveRoute(this, active, col);
		}

		float alpha = active ? 1.0f : 0.5f;
		var on = new Color(1f, 1f, 1f, alpha);
		SetColor(on);
	}
	//! ルートの色を見れるか？
	public bool IsActiveRoute() {
		return activeRoute;
	}
	//! Clickを受け付ける
	public void SetActiveCollider(bool active) {
		boxCollider.enabled = active;
	}

	//! ルートをリセット
	public void ResetRoute() {
		// Each cleared entry, the start included, gives back one step, so the later DecWalkCount
		// takes back the start's; e.g. start + 3 entries with 2 left → 6 → 5.
		foreach (var route in routeInfos) {
			//! 踏んだ回数は戻しておく
			Tile t = route.tile;
			route.Clear();
			t.UpdateRoute();
			AddWalkCount();
		}
		//! スタートの分をマイナスしとく
		DecWalkCount();
		
		//! ここはstart。全部削除後、スタート情報を先頭に登録。
		routeInfos.Clear();
		// Rebuilds the start entry on currentTile, so the route count reported is 1.
		AddStartInfo(currentTile);
		ObjectManager.Instance.SetRouteCount(routeInfos.Count);

		//! 最初から
		requestState = "chara_init";
	}

	//! 色指定で値取得
	public int ColorIndex(){
		if (routeColor == "Red") {
			return 0;
		}
		if (routeColor == "Blue") {
			return 1;
		}
		if (routeColor == "Green") {
			return 2;
		}
		if (routeColor == "Yellow") {
			return 3;
		}
		return -1;
	}

	//! 各Chara情報を新しく作る
	public static CharaBehaviour CreateChara(Transform parent_transform, Tile create_tile, string prefab, int walk_count) {
		GameObject obj = SpriteBehaviour.Create(parent_transform, prefab, isKeep:false, isLastSibling:false);
		Debug.Assert(obj != null);
		
		// Attached by type name; Init must run before use because it sets up boxCollider,
		// walkCounter and the first FSM state.
		CharaBehaviour chara = obj.AddComponent("CharaBehaviour") as CharaBehaviour;
		chara.Init(parent_transform, create_tile, prefab, walk_count);

		return chara;
	}

	//! 継承先で設定できる
	protected void Init(Transform parent_transform, Tile tile, string prefab, int walk_count) {
		// Calls the base Init overload before positioning, so the tile is set before SetPosition.
		Init(tile);

		SetPosition(tile.GetPosition().x, tile.GetPosition().y);

		walkCount = walk_count;
		//! NGUIを作る
		talkObject = NGUIAttachBehaviour.CreateUISprite(transform, "Prefabs/NGUI/WalkCounter", "attachObject");
		walkCounter = talkObject.nguiGameObject.GetComponent<UIWalkCounter>();
		walkCounter.SetCount(walkCount);
		maxWalkCount = walk_count;

		SetAnimation("wait_f", true);

		SetScale(SCALE);

		boxCollider = GetComponent<BoxCollider2D>();
		Debug.Assert(boxCollider);

		if (transform.GetChild(0) != null) {
			animationSprite = transform.GetChild(0).GetComponent<SpriteRenderer>();
		}

		FSMManager.Instance.ChangeState(this, "chara_init");
	}

	//! startのルート情報を作る
	public void AddStartInfo(Tile tile) {
		// The start entry is marked ROUTE_START at depth 0.
		RouteInfo info = tile.GetEmptyRouteInfo(true);
		info.flag.Set(RouteInfo.Flag.ROUTE_START);
		info.chara = this;
		info.depth = 0;
		info.tile = tile;

		routeInfos.Add(info);

		// スタート地点のリセットボタンは最初光らせる
		SetResetButtonPress(0);
	}

	//! リセットボタンを光らせる
	public void SetResetButtonPress(int type) {
		if (resetButton == null) {
			// Placed over the start route sprite and 0.1 nearer in z, so routeInfos must already
			// hold an entry.
			resetButton = SpriteBehaviour.Create(routeInfos[0].routeSprite.transform.parent.transform, "Prefabs/Objects/resetButton");
			resetButton.transform.localPosition = new Vector3(
				routeInfos[0].routeSprite.transform.localPosition.x,
				routeInfos[0].routeSprite.transform.localPosition.y,
				routeInfos[0].routeSprite.transform.localPosition.z - 0.1f
			);
			resetButton.transform.localScale = new Vector3(1.02f, 1.02f, 1);
		}

		// Type 0 hides the button, 1 shows the "_n" sprite and 2 shows "_p", giving names such as
		// "RedBtnLine_p".
		if (resetButtonState == type) {
			return;
		}
		resetButtonState = type;
		
		if (type == 0) {
			resetButton.SetActive(false);
		} else {
			resetButton.SetActive(true);

			string str = "_n";
			if (type == 2) {
				str = "_p";
			}
			resetButton.GetComponent<SpriteRenderer>().sprite = SingletonBehaviour<SolsaVex.ResourceManager>.Instance.GetSprite("Sprites/BgSheet", routeColor + "BtnLine" + str);
		}
	}
	//! State上、Animationの名前文字列を作る
	public string GetDir2AnimationName(string action, int from_dir, int to_dir) {
		// Both NONE returns the bare action, e.g. "stand". A reverse pair appends only the `to`
		// letter, and other pairs append the reversed `from` letter and then the `to` letter.
		// UpdateTrace passes NONE as from, so it gets one letter, e.g. "walk_f" for index 2.
		if (from_dir == Dir.NONE && to_dir == Dir.NONE) {
			return action;
		}

		string ret = action + "_";
		if (from_dir == Dir.GetRevDir(to_dir)) {
			if (0 <= to_dir && to_dir <= 3) {
				// 間違いの場所既にたどったルート
				ret += DEFAULT_ANIMATION[to_dir];
			}
		} else {
			if (from_dir != Dir.NONE) {
				ret += DEFAULT_ANIMATION[Dir.GetRevDir(from_dir)];
			}
			if (to_dir != Dir.NONE) {
				ret += DEFAULT_ANIMATION[to_dir];
			}
		}
		return ret;
	}
	//! 座標を指定する
	public override void SetPosition(float x, float y) {
		SetPosition(new Vector3(x, y, spriteDepth + offsetZ));
	}
	//! 座標を利用格納専用
	public override void SetPosition(Vector3 pos) {
		// Drawn position is offset by 0.5 and has y added to z so that higher rows sort deeper,
		// while _dataPosition keeps the raw value; (2, 3) at depth 50 gives (2.5, 3.5, 56).
		base.SetPosition(new Vector3(pos.x + OFFSET_X, pos.y + OFFSET_Y, pos.z + pos.y));
		_dataPosition = pos;        
	}
	//! 何個目の座標にいるか？
	public void SetRouteCount(int count) {
		// Clamps to the entry count, then turns it into a zero-based index of at least 0, so
		// counts 0 and 1 both pick the start.
		if (routeInfos.Count < count) {
			count = routeInfos.Count;
		}
		count = count - 1;
		if (count <= 0) {
			count = 0;
		}
		UpdateTrace(count);
	}
	//! キャラ情報を具体的に、自身の位置と足跡のアニメーションを指定
	public void UpdateTrace(int count) {
		currentRouteCount = count;

		Tile t = routeInfos[count].tile;
		SetPosition(t.GetPosition().x, t.GetPosition().y);

		// Faces away from the arrival direction; the start entry has no `from`, so it faces down.
		int dir = Dir.GetRevDir(routeInfos[count].from);
		if (dir == Dir.NONE) {
			dir = Dir.DOWN;
		}

		string stateString = "wait";
		// playModeでは方向を指示しない
		if (IsActiveRoute()) {
			stateString = "walk";
		} else {
			// プレイ状態から待機して４方向最初の方向にいて足跡が戻ってこない状態にする
			if (count == 0) {
				stateString = "stand";
				dir = Dir.NONE;
			}
		}
		
		SetAnimation(GetDir2AnimationName(stateString, Dir.NONE, dir), true);
	}

	//! 歩けるルート情報を返す
	public Tile GetFrontTile() {
		if (0 < routeInfos.Count) {
			return routeInfos[routeInfos.Count-1].tile;
		}
		return currentTile;
	}

	//! 移動したら
	public void MoveTile(RouteInfo before_route, RouteInfo next_route) {
		// Moves the SELECTED flag from this character's routes on the old tile to those on the new
		// tile, then re-registers the character with both tiles.
		List<RouteInfo> rib = new List<RouteInfo>();
		before_route.tile.GetRouteInfos(ref rib, this);
		foreach (RouteInfo info in rib) {
			info.flag.Remove(RouteInfo.Flag.SELECTED);
		}
		
		List<RouteInfo> ria = new List<RouteInfo>();
		next_route.tile.GetRouteInfos(ref ria, this);
		foreach (RouteInfo info in ria) {
			info.flag.Add(RouteInfo.Flag.SELECTED);
		}

		// タイルに登録
		beforeTile = currentTile;
		if (beforeTile != null) {
			beforeTile.RemoveChara(this);
		}
		
		currentTile = next_route.tile;
		if (currentTile != null) {
			currentTile.AddChara(this);
		}
	}

	//! 足跡生成(本来walkだけどtileリセットで呼んでいるので注意)
	public void ClearTileBefore(Tile tile, int from, int to) {
		// The sweep effect is skipped at route ends and on obstacle tiles, and its name comes from
		// the letters, e.g. 0 and 2 → "FtoB"; the star effect and Clean always run.
		if (from != Dir.NONE && to != Dir.NONE && tile.flag.IsContain(Tile.Flags.OBSTACLE) == false) {
			string[] letter = new string[] {
				"F", "R", "B", "L",
			};

			string clearType = letter[from] + "to" + letter[to];
			SingletonBehaviour<TileEffectManager>.Instance.PlayCleanEffect(tile, clearType);
		}
									
		// ティッシュ切り替え（本来walkだけどtileリセットで呼んでいるので注意）
		SingletonBehaviour<TileEffectManager>.Instance.PlayCleanStarEffect(tile);

		// タイルの情報をクリア
		tile.Clean();
	}

	//! 踏んだ後処理
	public void ClearTileAfter(RouteInfo clear_route) {
		//! ルートの足跡削除
		if (clear_route.routeSprite != null) {
			clear_route.routeSprite.SetActive(false);
		}

		//! ルートの範囲削除
		if (clear_route.areaSprite != null) {
			clear_route.areaSprite.SetActive(false);
		}

		Tile tile = clear_route.tile;

		//! ゴミを拾って管理下にする
		if (tile.IsGetTrash(this)) {
			tile.trash.sweeper = this;
			tile.trash.dir = clear_route.to;
			tile.trash.requestState = "trash_clean";
			AddTrashCount();
			trashes.Add(tile.trash);
			tile.trash = null;
		}

		//! 回収できる状態
		if (0 < trashCount && requestState == string.Empty) {
			//! ゴミ箱を探す
			foreach (Tile tmp_tile in tile.tiles) {
				if (tmp_tile == null) {
					continue;
				}
				if (tmp_tile.trashBox == null) {
					continue;
				}
				if (tmp_tile.trashBox.Color == routeColor) {
					tmp_tile.trashBox.requestState = "trash_box_open";
					// Trash items are sent 0.2 s apart and the box opens at the last one's time;
					// with 3 items the intervals are 0, 0.2 and 0.4, and the box opens at 0.4.
					tmp_tile.trashBox.openTime = 0.2f * (trashes.Count - 1);

					// ゴミ箱が見つかったらゴミを近づける
					for (int i = 0; i < trashes.Count; i++) {
						trashes[i].interval = 0.2f * i;
						trashes[i].trashBox = tmp_tile.trashBox;
						trashes[i].requestState = "trash_dust";
					}

					ClearTrashCount();
					trashes.Clear();
					break;
				}
			}
		}
	}

	//! 自転の計算（キャラ回転用）
	public void UpdateSpin() {
		Quaternion qua = new Quaternion();
		// Rotates about -forward and places the sprite 0.128 units from the pivot, adding the y
		// part to z as well.
		qua = Quaternion.AngleAxis(spinRot, -Vector3.forward);
		Vector3 add = qua * Vector3.up;
		add = add * 0.128f;

		// 回転を描写にアタッチ
		float spinZ = spinPivot.y / 0.64f;
		Vector3 position = new Vector3(
			spinPivot.x + add.x,
			spinPivot.y + add.y,
			spriteDepth + spinZ + add.y
		);
		SetDrawPosition(position);
		
		//! 8方向0~7の配列
		float[] range = new float[] {
			22.5f, 67.5f, 112.5f, 157.5f, 202.5f, 247.5f, 292.5f, 337.5f,
		};
		//! 8方向文字配列
		string[] lateral = new string[] {
			"4", "3", "2", "1", "8", "7", "6", "5",
		};
		
		//! 振り向いている向きによって描写を変える
		string alphaseq = "Spin0005";

		// The loop stops at i = 6, so only 22.5–337.5° picks a frame; e.g. 100° → "Spin0003".
		// Other angles, and negative ones (% keeps the sign), stay "Spin0005".
		float direction = spinRot % 360;
		for (int i = 0; i < range.Length - 1;i++) {
			if (range[i] <= direction && direction < range[i+1] ) {
				alphaseq = "Spin000" + lateral[i];
			}
		}

		animationSprite.sprite = ResourceManager.Instance.GetSprite("Prefabs/Objects/" + routeColor + "/" + routeColor + "Sheet", alphaseq);
	}
}
