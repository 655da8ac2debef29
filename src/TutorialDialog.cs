/*
 * Builds and plays a small looping demo board inside the tutorial dialog. Create finds the DATA
 * entry for a stage. createTile then lays out tiles, trash and a trash box from TILES, links
 * neighbouring tiles, and starts characters walking ROUTES via createRoute. Each frame, Update
 * steps the state machines of the characters, trash and trash box. Once the first character has
 * used up its route, Update waits WAIT_TIME seconds, calls Reset and reroutes every character.
 * OnClickClose destroys the board and calls onClosed, and pause holds back both Update and
 * closing.
 */
using UnityEngine;
using System.Collections.Generic;
using SolsaVex;
using Data;
using UI;

public class TutorialDialog : SystemBehaviour
{
	/// <summary>
	/// Maps one tutorial stage to a TILES layout and to the ROUTES indexes of the characters placed
	/// on it.
	/// </summary>
	private class TutorialData
	{
		public int				stageIndex;
		public int				tileIndex;
		// 配置するキャラ一覧
		public List<int>		charaIndexs	= new List<int>();

		public TutorialData(int stage, int tile, int[] charas)
		{
			stageIndex	= stage;
			tileIndex	= tile;
			foreach (int chara in charas) {
				charaIndexs.Add(chara);
			}
		}
	}

	public	delegate void OnEventCallback();

	private	const	int				TILE_SIZE		= 6;
	private	const	float			BASE_OFFSET_X	= -1.6f;
	private	const	float			BASE_OFFSET_Y	= -1.5f;
	private	const	float			WAIT_TIME		= 2.0f;

	public			GameObject		tileBase;
	private			TrashBehaviour	trash;
	private			TrashBoxBehaviour	trashBox;

	[SerializeField]
	private			SpriteRenderer	titleLabel;

	public			bool			pause;

	private	List<CharaBehaviour>	charas			= new List<CharaBehaviour>();
	private List<GameObject>		baseTiles		= new List<GameObject>();
	private	Tile[,]					tiles			= new Tile[TILE_SIZE, TILE_SIZE];
	private	List<Tile>				routes			= new List<Tile>();
	private	int						stageIndex;
	private	float					waitTime;

	// 使うステージとスプライトのマッピングリスト
	private	TutorialData[]			DATA			= new TutorialData[] {
		new TutorialData(TutorialStages[0], 0, new int[1]{0}),
		new TutorialData(TutorialStages[1], 1, new int[1]{1}),
		new TutorialData(TutorialStages[2], 2, new int[1]{2}),
		new TutorialData(TutorialStages[3], 3, new int[2]{3, 4}),
	};

	/// <summary>
	/// Order matters here, because DATA entry n uses TutorialStages[n]. Stage 13 shows layout 0, 10
	/// shows layout 1, 25 shows layout 2, and 18 shows layout 3 with characters 3 and 4. Being
	/// static, this list is filled before the instance field DATA reads it.
	/// </summary>
	public static readonly	List<int>				TutorialStages	= new List<int>() {
		13,
		10,
		25,
		18,
	};
	// タイルの配置の定義テーブル
	public	static readonly List<Vector3[]>			TILES	= new List<Vector3[]>() {
		new Vector3[] { new Vector3(2, 5, 0), new Vector3(2, 4, 0), new Vector3(2, 3, 1), new Vector3(2, 2, 0), new Vector3(2, 1, 0), new Vector3(2, 0, 0), new Vector3(3, 1, 4)},
		new Vector3[] { new Vector3(2, 5, 0), new Vector3(2, 4, 0), new Vector3(2, 3, 2), new Vector3(2, 2, 0), new Vector3(2, 1, 0), new Vector3(2, 0, 0)},
		new Vector3[] { new Vector3(2, 5, 0), new Vector3(2, 4, 0), new Vector3(2, 3, 3), new Vector3(2, 2, 0), new Vector3(2, 1, 0), new Vector3(2, 0, 0), new Vector3(3, 1, 6)},
		new Vector3[] { new Vector3(2, 4, 0), new Vector3(2, 3, 0), new Vector3(2, 2, 0), new Vector3(2, 1, 0), new Vector3(2, 0, 0), new Vector3(0, 2, 0), new Vector3(1, 2, 0), new Vector3(2, 2, 0), new Vector3(3, 2, 0), new Vector3(4, 2, 0), new Vector3(3, 3, 0), new Vector3(1, 1, 0), new Vector3(1, 3, 0), new Vector3(3, 1, 0), },
	};

	// キャラの動きの定義テーブル
	private	static readonly List<Vector2[]>	ROUTES	= new List<Vector2[]>() {
		new Vector2[] { new Vector2(2, 5), new Vector2(2, 4), new Vector2(2, 3), new Vector2(2, 2), new Vector2(2, 1), new Vector2(2, 0)},
		new Vector2[] { new Vector2(2, 5), new Vector2(2, 4), new Vector2(2, 3), new Vector2(2, 2), new Vector2(2, 1), new Vector2(2, 0)},
		new Vector2[] { new Vector2(2, 5), new Vector2(2, 4), new Vector2(2, 3), new Vector2(2, 2), new Vector2(2, 1), new Vector2(2, 0)},
		new Vector2[] { new Vector2(2, 4), new Vector2(2, 3), new Vector2(2, 2), new Vector2(2, 1), new Vector2(2, 0)},
		new Vector2[] { new Vector2(0, 2), new Vector2(1, 2), new Vector2(2, 2), new Vector2(3, 2), new Vector2(4, 2)},
	};

	// キャラの種類(タイプ)のテーブル
	private	static readonly string[]	CHARA_TYPES	= new string[] {
		"Red",
		"Blue",
		"Green",
		"Red",			
		"Blue",			
	};

	/// <summary>
	/// Indexed by a TILES z value, where 1 to 3 mean trash and 4 or more mean a trash box. z 1
	/// gives TrashRed and z 6 gives TrashBoxGreen. A ROUTES index is also the CHARA_TYPES index of
	/// the character walking it.
	/// </summary>
	private	static readonly string[]	TRASH_INDEX2TYPE	= new string[] {
		"",
		"Red",
		"Blue",
		"Green",
		"Red",
		"",
		"Green",
	};

//------------------------------------------------------------------------------

	// TileBaseからローカル座標でセットする
	public void Create(int stage_index, OnEventCallback callback = null)
	{
		// onClosed is stored before the lookup. A stage with no DATA entry builds nothing but
		// still gets its callback on close.
		onClosed = callback;

		foreach (var data in DATA) {
			if (data.stageIndex == stage_index) {
				stageIndex = stage_index;
				createTile(data.tileIndex, data.charaIndexs.ToArray());
				// The title sprite is named Font plus the layout index, so stage 18 shows Font3.
				titleLabel.sprite = SingletonBehaviour<ResourceManager>.Instance.GetSprite("Sprites/Tutorial", "Font" + data.tileIndex);
				break;
			}
		}
	}

	public	OnEventCallback		onClosed;

	public	void	OnClickClose()
	{
		if (pause) {
			return;
		}

		// Tweens are killed and counters hidden before the board is destroyed. onClosed runs last,
		// after every board object is gone.
		DG.Tweening.DOTween.KillAll();
		SingletonBehaviour<BrateNor.SoundWrapper>.Instance.PlaySE("se02_2", 1);

		foreach (CharaBehaviour chara in charas) {
			if (chara.walkCounter != null) {
				chara.walkCounter.SetActive(false);
			}
			if (chara.dustCounter != null) {
				chara.dustCounter.SetActive(false);
			}
		}
		SetActive(false);

		deleteObject();

		if (onClosed != null) {
			onClosed();
		}
	}

	private void createTile(int tile_index, int[] route_indexs)
	{
		float	top_offset = 0;

		// 座標情報からタイルを組み立てる
		for (int i = 0; i < TILES[tile_index].Length; ++i) {
			Vector3	tile_info = TILES[tile_index][i];
			// A filled cell is skipped, so a coordinate listed twice, such as (2,2) in layout 3,
			// makes one tile and the first entry's z wins.
			if (tiles[(int)tile_info.x, (int)tile_info.y] != null) {
				continue;
			}

			// top_offset ends as the highest y used: 5 for layouts 0 to 2 and 4 for layout 3.
			if (top_offset < tile_info.y) {
				top_offset = tile_info.y;
			}

			var	tile = Tile.CreateTile(tileBase.transform, string.Empty);
			tile.SetPosition(tile_info.x, tile_info.y);
			tile.flag.Set(Tile.Flag.ACTIVE);
			tile.CreateSprite("Sprites/BgSheet", "FloorDust");
			tiles[(int)tile_info.x, (int)tile_info.y] = tile;

			var	baseTile = new GameObject("baseTile");
			baseTile.transform.parent = tileBase.transform;
			var sprite = baseTile.AddComponent<SpriteRenderer>();
			sprite.sprite = SingletonBehaviour<ResourceManager>.Instance.GetSprite("Sprites/BgSheet", "FloorClear");
			sprite.transform.localPosition = new Vector3(tile_info.x * GameDefine.TILE_PX_X * GameDefine.PX_TO_UNIT, tile_info.y * GameDefine.TILE_PX_Y * GameDefine.PX_TO_UNIT, 200.1f);
			sprite.transform.localScale = new Vector3(1.01f , 1.01f, 1.01f);
			baseTiles.Add(baseTile);

			// ゴミ
			if (0 < tile_info.z && tile_info.z <= 3) {
				trash = TrashBehaviour.Create(tileBase.transform, tile, "Trash" + TRASH_INDEX2TYPE[(int)tile_info.z]);
				trash.spriteDepth = GameDefine.DEPTH_TRASH;
				trash.SetPosition(tile_info.x, tile_info.y);
				trash.cacheTransform.localScale = Vector3.one;
				trash.currentTile		= tile;
				trash.gameId			= (int)tile_info.z;
				tile.trash				= trash;
			}

			// z 4 and above places a trash box with gameId 11 plus z minus 4, so z 4 gives 11 and
			// z 6 gives 13. trash and trashBox keep only the last one of each made.
			if (4 <= tile_info.z) {
				trashBox = TrashBoxBehaviour.Create(tileBase.transform, tile, "TrashBox" + TRASH_INDEX2TYPE[(int)tile_info.z]);
				trashBox.SetPosition(tile_info.x, tile_info.y);
				trashBox.cacheTransform.localScale = Vector3.one;
				trashBox.currentTile	= tile;
				trashBox.gameId			= 11 + ((int)tile_info.z - 4);
				tile.trashBox			= trashBox;
			}
		}

		// 両端にキャラがでるステージは、タイルの高さを調整
		float	offset_y = BASE_OFFSET_Y;
		// Layout 3 tops out at y 4, which raises the board to offset_y -1.0. The other layouts
		// stay at -1.5.
		if (top_offset == 4) {
			offset_y += 0.5f;
		}
		tileBase.transform.localPosition = new Vector3(BASE_OFFSET_X, offset_y, 0);

		// タイルの接続情報を再設定
		for (int i = 0; i < TILE_SIZE; ++i) {
			// Linking runs only after every tile exists, so each tile can find all its neighbours.
			// Cells off the grid and empty cells get no link.
			for (int j = 0; j < TILE_SIZE; ++j) {
				var tile = tiles[i, j];
				if (tile == null) {
					continue;
				}

				tile.RouteClear();

				for (int k = 0; k < Dir.NUM; ++k) {
					int x = i + (int)Dir.GetDir2Vector(k).x;
					int y = j + (int)Dir.GetDir2Vector(k).y;
					if (x < 0 || TILE_SIZE <= x || y < 0 || TILE_SIZE <= y) {
						continue;
					}

					var tile2 = tiles[x, y];
					if (tile2 == null) {
						continue;
					}

					tile.SetNextTile(k, tile2);
				}
			}
		}

		// ルート情報をもとに、キャラを配置
		for (int i = 0; i < route_indexs.Length; ++i) {

			// ルートの始点を設定
			Vector2		route_info = ROUTES[route_indexs[i]][0];
			Tile		tile = tiles[(int)route_info.x, (int)route_info.y];
			Debug.Assert(tile != null);

			var		type	= CHARA_TYPES[route_indexs[i]];
			var		param	= SingletonBehaviour<GameData>.Instance.GetCharaParam("Type", type);
			var		chara	= CharaBehaviour.CreateChara(tileBase.transform, tile, param.PrefabName, ROUTES[route_indexs[i]].Length);

			chara.routeColor				= type;
			chara.walkCounter.SetState(UIWalkCounter.STATE.HIDE);
			chara.isTutorial = true;

			// 配置と同時にルートも設定する
			chara.SetPosition(route_info.x, route_info.y);
			createRoute(chara, route_indexs[i]);
			FSMManager.Instance.ChangeState(chara, "chara_walk");

			charas.Add(chara);
		}

		waitTime = WAIT_TIME;
	}

	private	void createRoute(CharaBehaviour chara, int route_index)
	{
		// ルートを作成
		chara.routeInfos.Clear();
		// Each pair of consecutive points is one step. The first tile gets an exit direction, and
		// the second gets an entry marked OUT, coming from the reverse direction, and is dusted. A
		// route of n points yields n infos, so 6 points give 5 step infos plus the final endpoint.
		for (int i = 0; i < ROUTES[route_index].Length - 1; ++i) {
			Vector2		route_info1 = ROUTES[route_index][i];
			Vector2		route_info2 = ROUTES[route_index][i + 1];

			Tile		tile1 = tiles[(int)route_info1.x, (int)route_info1.y];
			Tile		tile2 = tiles[(int)route_info2.x, (int)route_info2.y];

			// ルートの始点を登録
			int		dir = Dir.GetTileDir(tile1, tile2);

			// An info this character already holds on tile1 is reused before an empty one is
			// taken.
			RouteInfo	routeInfo = tile1.GetWorkingRouteInfo(chara);
			if (routeInfo == null) {
				routeInfo = tile1.GetEmptyRouteInfo(false);
			}
			Debug.Assert(routeInfo != null);

			routeInfo.to = dir;
			routeInfo.chara = chara;
			routeInfo.flag.Remove(RouteInfo.Flag.OUT);
			// Once a tile carries two or more infos, all of them are flagged BRANCH.
			if (2 <= routeInfo.tile.GetRouteInfoCount(null)) {
				List<RouteInfo> routeInfos = new List<RouteInfo>();
				routeInfo.tile.GetRouteInfos(ref routeInfos, null);
				for (int k = 0; k < routeInfos.Count; ++k) {
					routeInfos[k].flag.Add(RouteInfo.Flag.BRANCH);
				}
			}

			// 終点を登録
			RouteInfo	newRouteInfo = tile2.GetEmptyRouteInfo(false);
			newRouteInfo.chara	= chara;
			newRouteInfo.flag.Add(RouteInfo.Flag.OUT);
			newRouteInfo.from	= Dir.GetRevDir(dir);

			newRouteInfo.tile.Dust();

			chara.routeInfos.Add(routeInfo);
			// 最後のタイルの場合は終点を登録
			if (i == ROUTES[route_index].Length - 2) {
				chara.routeInfos.Add(newRouteInfo);
			}
		}

		// ルート情報を見えなくする
		foreach (var routeInfo in chara.routeInfos) {
			// The route stays invisible because every info on the tiles it passes is deactivated.
			List<RouteInfo>	routeInfos = new List<RouteInfo>();
			routeInfo.tile.GetRouteInfos(ref routeInfos, null);
			foreach (var info in routeInfos) {
				info.SetActive(false);
			}
		}
	}

	// 状態をリセットする
	private	void	Reset()
	{
		// tileの状態を調整
		for (int i = 0; i < TILE_SIZE; ++i) {
			for (int j = 0; j < TILE_SIZE; ++j) {
				Tile tile = tiles[i, j];
				if (tile == null) {
					continue;
				}

				// Tiles go back to dust and lose their routes. Characters are rerouted afterwards
				// by Update.
				tile.CreateSprite("Sprites/BgSheet", "FloorDust");
				tile.RouteClear();
			}
		}

		if (trash != null) {
			trash.SetActive(true);
			// The trash is put back on its original tile and linked to it again before returning
			// to trash_idle.
			trash.SetPosition(trash.currentTile.GetPosition().x, trash.currentTile.GetPosition().y);
			trash.currentTile.trash = trash;
			FSMManager.Instance.ChangeState(trash, "trash_idle");
		}

		if (trashBox != null) {
			FSMManager.Instance.ChangeState(trashBox, "trash_box_idle");
		}
	}

	// オブジェクトを破棄
	private	void	deleteObject()
	{
		foreach (var chara in charas) {
			chara.SelfDestroy();
		}
		// Lists are emptied and grid cells nulled because createTile skips any cell that is not
		// null.
		charas.RemoveAll(chara => true);

		for (int i = 0; i < TILE_SIZE; ++i) {
			for (int j = 0; j < TILE_SIZE; ++j) {
				if (tiles[i, j] != null) {
					tiles[i, j].SelfDestroy();
					tiles[i, j] = null;
				}
			}
		}

		foreach (var baseTile in baseTiles) {
			Destroy(baseTile);
		}
		baseTiles.RemoveAll(obj => true);

		if (trash != null) {
			trash.SelfDestroy();
		}
		if (trashBox != null) {
			trashBox.SelfDestroy();
		}
		routes.RemoveAll(tile => true);
	}

	private	void	Update()
	{
		if (pause) {
			return;
		}

		// While the first character is in chara_integrate, the 3 by 3 block around its first
		// remaining route tile is cleaned each frame.
		if (0 < charas.Count && charas[0] != null && charas[0].state != null && charas[0].state.stateName == "chara_integrate") {
			// 消去ステートならそのキャラの周囲のタイルを強制的にきれいにする
			for (int i = -1; i <= 1; ++i) {
				for (int j = -1; j <= 1; ++j) {
					var tile = charas[0].routeInfos[0].tile;
					var t = tiles[(int)tile.GetPosition().x + i, (int)tile.GetPosition().y + j];
					t.Clean();
				}
			}
		}

		// Each object's state is stepped first. Then a pending requestState that names a known
		// state is applied and cleared.
		foreach (var chara in charas) {
			if (chara.state != null) {
				chara.state.OnUpdate(chara);
			}

			if (FSMManager.Instance.IsState(chara.requestState)) {
				FSMManager.Instance.ChangeState(chara, chara.requestState);
				chara.requestState = string.Empty;
			}
		}

		if (trash != null) {
			if (trash.state != null) {
				trash.state.OnUpdate(trash);
			}

			if (FSMManager.Instance.IsState(trash.requestState)) {
				FSMManager.Instance.ChangeState(trash, trash.requestState);
				trash.requestState = string.Empty;
			}
		}

		if (trashBox != null) {
			if (trashBox.state != null) {
				trashBox.state.OnUpdate(trashBox);
			}

			if (FSMManager.Instance.IsState(trashBox.requestState)) {
				Debug.Log("requestState[" + trashBox.requestState + "]");
				FSMManager.Instance.ChangeState(trashBox, trashBox.requestState);
				trashBox.requestState = string.Empty;
			}
		}

		// The loop follows the first character alone. Once its routeInfos are empty, a 2 second
		// wait runs and the board is reset. The characters are then reused in DATA order, each
		// placed at its route start at z -5 and rerouted.
		if (0 < charas.Count && 0 == charas[0].routeInfos.Count) {
			waitTime -= Time.deltaTime;
			if (waitTime <= 0) {
				waitTime = WAIT_TIME;

				Reset();

				// データテーブル内を検索し、表示中のステージと同じ内容のものを探す
				foreach (var data in DATA) {
					if (data.stageIndex == stageIndex) {
						int	chara_index = 0;

						// 配置するキャラをリセットする
						foreach (int index in data.charaIndexs) {
							var		chara = charas[chara_index++];

							Vector2	route_info = ROUTES[index][0];
							chara.SetPosition(new Vector3(route_info.x, route_info.y, -5.0f));
							chara.currentTile = tiles[(int)route_info.x, (int)route_info.y];
							createRoute(chara, index);
							FSMManager.Instance.ChangeState(chara, "chara_walk");
						}
					}
				}
			}
		}
	}
}
