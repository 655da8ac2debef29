/*
 * Builds and holds the grid of Tile objects for one stage. CreateMapFromTmx loads a Tiled map
 * through the loader and converts it into mapJsonData. It then creates and links the floor tiles,
 * sizes each tile's hit rectangle, and places furniture, characters and trash, in that order. Most
 * later methods (Precomputed, CalcCleanTileCount, Grid, the route-clearing methods) walk the same
 * tiles array, bounded by size. Background art is a separate pass, CreateBg, that draws under one
 * of two roots, and ActiveBg switches between the dirty and clean roots. mapJsonData can also be
 * saved to, or replaced from, JSON files under a fixed asset folder.
 */
using SolsaVex;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TileManager : SingletonBehaviour<TileManager>
{
	#region Const variable
	/// <summary> マップJSONの保存先パス </summary>
	const string SAVE_MAP_JSON_PATH = "Assets/Client/Resources/Jsons/";
	/// <summary> タイルのスプライトシート名 </summary>
	const string TILE_SPRITE_SHEET_NAME = "Sprites/BgSheet";
	#endregion

	/// <summary> TMXの読み込み用 </summary>
	[SerializeField]
	private TiledLoader loader;
	/// <summary> 管理しているタイル </summary>
	private Tile[,] tiles;

	/// <summary> マップのJSONデータ </summary>
	public Data.MapJsonData mapJsonData;

	/// <summary> 床のマスの総数 </summary>
	public int allTileCount;
	/// <summary> 床のマスのクリア数 </summary>
	public int cleanTileCount;
	/// <summary> ゴミの総数 </summary>
	public int trashCount;
	/// <summary> 色ごとのゴミの総数 </summary>
	public int[] trashCounts = new int[GameDefine.TRASH_GAME_ID_NUM];
	/// <summary> ゴミを捨てたの数 </summary>
	public int[] trashedCounts = new int[GameDefine.TRASH_GAME_ID_NUM];

	/// <summary> 背景のルートオブジェクト </summary>
	[SerializeField]
	private GameObject bgRoot;
	/// <summary> 背景のルートオブジェクト(クリアした状態) </summary>
	[SerializeField]
	private GameObject clearBgRoot;

	/// <summary> 作成しているマップのマス数 </summary>
	public Vector3 size = new Vector3();

	#region Instance method
	public void Awake()
	{
		// Only the component registered as the singleton instance stays; any other copy destroys
		// itself (the component, not its GameObject).
		if( this != SingletonBehaviour<TileManager>.Instance ) {
			Destroy( this );
			return;
		}
	}

	/// <summary>
	/// Forwards with z = 0, so the same bounds check applies.
	/// </summary>
	public Tile GetTile( int x, int y )
	{
		return GetTile( new Vector3( x, y, 0 ) );
	}

	/// <summary>
	/// 指定マスのタイル取得
	/// </summary>
	/// <param name="position">指定マス</param>
	/// <returns></returns>
	public Tile GetTile( Vector3 position )
	{
		// 範囲外チェック
		if( position.x < 0 || size.x <= position.x ) {
			return null;
		}

		// Before any map is built, size is (0,0,0), so every query returns null here instead of
		// touching the still-null tiles array.
		if( position.y < 0 || size.y <= position.y ) {
			return null;
		}

		// The casts truncate, so a position such as (2.7, 1.2) that passed the checks reads
		// tiles[2,1].
		return tiles[(int)position.x, (int)position.y];
	}

	/// <summary>
	/// マップJSONデータの保存
	/// </summary>
	/// <param name="file"></param>
	public void SaveMapToJson( string file )
	{
		// Serializes the whole current mapJsonData; the file argument is appended to the fixed
		// folder, so it must carry its own extension.
		string json = JsonMapper.ToJson( mapJsonData );

		string path = SAVE_MAP_JSON_PATH + file;
		// FileMode.Create overwrites any existing file of that name.
		FileStream write = new FileStream( path, FileMode.Create, FileAccess.Write );
		Debug.Assert( write != null );

		StreamWriter sw = new StreamWriter( write );
		Debug.Assert( sw != null );

		sw.WriteLine( json );
		sw.Close();
	}

	/// <summary>
	/// JSONファイルからマップを生成
	/// </summary>
	/// <param name="json_file"></param>
	public void CreateMapFromJson( string json_file )
	{
		string path = SAVE_MAP_JSON_PATH + json_file;

		// A missing file only logs, leaving the previous mapJsonData in place.
		if( !File.Exists( path ) ) {
			Debug.Log( $"File[{json_file}] not found!" );
			return;
		}

		FileStream read = new FileStream( path, FileMode.Open, FileAccess.Read );
		Debug.Assert( read != null );

		StreamReader sr = new StreamReader( read );
		Debug.Assert( sr != null );

		string json = string.Empty;
		string line = string.Empty;
		// ReadLine drops line breaks, so the JSON is rebuilt as one line before parsing.
		while( (line = sr.ReadLine()) != null ) {
			json += line;
		}
		sr.Close();

		// マップのセットアップ
		mapJsonData = null;
		// Only the data is replaced; none of the build steps run here, so no tiles, furniture or
		// objects change.
		mapJsonData = JsonMapper.ToObject<Data.MapJsonData>( json );
	}

	/// <summary>
	/// TMXファイルからマップを生成
	/// </summary>
	/// <param name="file"></param>
	public void CreateMapFromTmx( string file, bool clean = false )
	{
		// TMXファイルから生成
		Map map_data = loader.Load<Map>( "Jsons/" + file );

		// JSONデータに変換
		mapJsonData = new Data.MapJsonData();
		// The build steps below read only mapJsonData, not the Tiled map object.
		mapJsonData.ConvertFromTmx( map_data );

		// 変換したJSONデータを使用してマップを生成
		_createMap();
		// Order matters: _createMap creates and links tiles and sets their Move/FloorDust flags.
		// _updateHitRect reads the neighbours' flags. Furniture, characters and trash all look up
		// tiles at their coordinates.
		_updateHitRect();
		UpdateFurniture( clean );
		// The file name is also the key for the stage character parameters.
		_createChara( file );
		_createTrash();
	}

	/// <summary>
	/// 背景の座標を設定
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	public void BgOffset( float x, float y )
	{
		// Both roots move together, so switching between them with ActiveBg does not shift the
		// art.
		bgRoot.transform.localPosition = new Vector3( x, y, 0 );
		clearBgRoot.transform.localPosition = new Vector3( x, y, 0 );
	}

	/// <summary>
	/// 背景のアクティブを設定
	/// </summary>
	/// <param name="clean"></param>
	public void ActiveBg( bool clean )
	{
		// Exactly one of the two roots is left active.
		if( clean ) {
			clearBgRoot.SetActive( true );
			bgRoot.SetActive( false );
		}
		else {
			clearBgRoot.SetActive( false );
			bgRoot.SetActive( true );
		}
	}

	/// <summary>
	/// 床の生成
	/// </summary>
	/// <param name="bg"></param>
	/// <param name="clean"></param>
	public void CreateBg( string bg, bool clean )
	{
		// An empty name or "none" means the stage has no background art.
		if( bg == string.Empty || bg == "none" ) {
			return;
		}

		string bg_name = bg;
		Transform create_root = bgRoot.transform;
		if( clean ) {
			// The suffix picks the resource variant. For example, bg "room" with clean true loads
			// "Jsons/room_c" under clearBgRoot; with clean false it loads "Jsons/room_d" under
			// bgRoot.
			bg_name += "_c";
			create_root = clearBgRoot.transform;
		}
		else {
			bg_name += "_d";
		}

		// リソース取得
		TextAsset ta = SingletonBehaviour<ResourceManager>.Instance.Get<TextAsset>( "Jsons/" + bg_name );
		BgMap bg_map = BgMap.Load<BgMap>( ta );

		// Per-call cache from tile id to parameter row, so each distinct id is looked up in game
		// data once per call.
		Dictionary<int, TiledBgParam.Param> tiled = new Dictionary<int, TiledBgParam.Param>();

		// 床の作成
		for( int y = 0; y < bg_map.height; y++ ) {
			// 横行数を確認する
			string line = string.Empty;
			for( int x = 0; x < bg_map.width; x++ ) {
				int tile_id = bg_map.GetTileId( x, y );
				// Builds the row of ids only for the debug log below.
				line += tile_id.ToString();

				// タイルの作成
				if( 0 < tile_id ) {
					string bg_file = getTiledBgFile( tile_id, ref tiled );
					Debug.Log( $"tile_id:{tile_id} / bg_file:{bg_file}" );
					// Ids with no parameter row come back as an empty string and are skipped.
					if( bg_file != string.Empty ) {
						GameObject create_tile = SpriteBehaviour.Create( create_root, "Prefabs/Objects/BgTile" );
						create_tile.GetComponent<SpriteRenderer>().sprite = SingletonBehaviour<ResourceManager>.Instance.GetSprite( TILE_SPRITE_SHEET_NAME, bg_file );
						// Cells are 0.64 units apart with rows going downward, and depth grows 0.1
						// per row. Cell (3,2) lands at (1.92, -1.28, DEPTH_BG + 0.2).
						create_tile.transform.localPosition = new Vector3( x * 0.64f, -y * 0.64f, GameDefine.DEPTH_BG + ( y * 0.1f ) );
					}
				}
			}
			Debug.Log( line );
		}
	}

	public void DeleteBg()
	{
		// Only children of bgRoot are removed; clearBgRoot's tiles stay.
		foreach( Transform tf in bgRoot.transform ) {
			Destroy( tf.gameObject );
		}
	}

	private string getTiledBgFile( int tile_id, ref Dictionary<int, TiledBgParam.Param> tiled )
	{
		// 既にあるなら、そのまま再利用
		if( tiled.ContainsKey( tile_id ) ) {
			return tiled[tile_id].SpriteName;
		}

		// Looks up the row whose "TiledId" column equals tile_id. A miss is not cached, so the
		// same unknown id is looked up again each time.
		TiledBgParam.Param param = Data.GameData.Instance.GetTiledBgParam( "TiledId", tile_id );
		if( param == null ) {
			return string.Empty;
		}
		else {
			tiled[tile_id] = param;
		}

		return tiled[tile_id].SpriteName;
	}

	/// <summary>
	/// 床の生成処理
	/// </summary>
	void _createMap()
	{
		// 床の作成
		Data.TileJsonData tile_data = mapJsonData.tileData;
		// Resets size and tiles to the map dimensions and links neighbours. tile_data.tiles and
		// files are indexed [x, y] and must cover width × height.
		CreateNullMap( tile_data.width, tile_data.height );

		for( int y = 0; y < size.y; y++ ) {
			for( int x = 0; x < size.x; x++ ) {
				Tile tile = GetTile( x, y );

				int tile_id = tile_data.tiles[x, y];
				// Id -1 leaves the cell with no Move flag and no sprite. Hit rects then treat it
				// as a wall, and the floor counters skip it.
				if( tile_id != -1 ) {
					tile.flag.Set( Tile.Flag.Move );
					string sprite_name = tile_data.files[x, y];
					tile.CreateSprite( TILE_SPRITE_SHEET_NAME, sprite_name );
				}
				// Id 3 additionally marks the floor as clean (FloorDust is the bit the clear count reads).
				if( tile_id == 3 ) {
					tile.flag.Add( Tile.Flag.FloorDust );
				}
			}
		}
	}

	void _updateHitRect()
	{
		for( int y = 0; y < size.y; y++ ) {
			for( int x = 0; x < size.x; x++ ) {
				Tile this_tile = GetTile( x, y );
				// Base rectangle inside the cell, adjusted per side below.
				Rect hit_rect = new Rect( 0.32f, 0.32f, 0.55f, 0.55f );

				if( this_tile.IsMove() ) {
					for( int dir = 0; dir < Dir.NUM; dir++ ) {
						Tile next_tile = this_tile.GetNextTile( dir );

						// At the map edge the rectangle grows by 0.55 and shifts 0.275 on that
						// axis. For the LEFT case, xMin becomes 0.045 and width 1.1, spanning
						// 0.045 to 1.145.
						if( next_tile == null ) {
							switch( dir ) {
							case Dir.UP:
								hit_rect.Set( hit_rect.xMin, hit_rect.yMin + 0.275f, hit_rect.width, hit_rect.height + 0.55f );
								break;
							case Dir.DOWN:
								hit_rect.Set( hit_rect.xMin, hit_rect.yMin - 0.275f, hit_rect.width, hit_rect.height + 0.55f );
								break;
							case Dir.LEFT:
								hit_rect.Set( hit_rect.xMin - 0.275f, hit_rect.yMin, hit_rect.width + 0.55f, hit_rect.height );
								break;
							case Dir.RIGHT:
								hit_rect.Set( hit_rect.xMin + 0.275f, hit_rect.yMin, hit_rect.width + 0.55f, hit_rect.height );
								break;
							}

							continue;
						}

						var flag = next_tile.flag;
						// A neighbour with FloorDust, or without Move, gets half the edge
						// adjustment: it grows by 0.275 and shifts 0.1375.
						if( flag.IsContain( Tile.Flag.FloorDust ) || !flag.IsContain( Tile.Flag.Move ) ) {
							switch( dir ) {
							case Dir.UP:
								hit_rect.Set( hit_rect.xMin, hit_rect.yMin + 0.1375f, hit_rect.width, hit_rect.height + 0.275f );
								break;
							case Dir.DOWN:
								hit_rect.Set( hit_rect.xMin, hit_rect.yMin - 0.1375f, hit_rect.width, hit_rect.height + 0.275f );
								break;
							case Dir.LEFT:
								hit_rect.Set( hit_rect.xMin - 0.1375f, hit_rect.yMin, hit_rect.width + 0.275f, hit_rect.height );
								break;
							case Dir.RIGHT:
								hit_rect.Set( hit_rect.xMin + 0.1375f, hit_rect.yMin, hit_rect.width + 0.275f, hit_rect.height );
								break;
							}
						}
					}
				}
				else {
					// Non-floor tiles get a zero rectangle.
					hit_rect.Set( 0, 0, 0, 0 );
				}

				this_tile.SetDefaultHitRect( hit_rect );
			}
		}
	}

	/// <summary>
	/// 家具の更新
	/// </summary>
	/// <param name="clean"></param>
	public void UpdateFurniture( bool clean = false )
	{
		// 家具
		foreach( Data.FurnitureJsonData json_data in mapJsonData.furnitures ) {
			Tile create_tile = GetTile( json_data.x, json_data.y );

			Debug.Assert( create_tile != null );
			// An existing furniture object is reused, so calling again with another clean value
			// only swaps its sprite and position.
			if( create_tile.furniture == null ) {
				GameObject furniture = SpriteBehaviour.Create( transform, "Prefabs/Objects/Furniture" );
				create_tile.furniture = furniture;
			}
			string sheet = "Sprites/Furniture/FurnitureSheet";
			// Same _d / _c suffix convention as CreateBg.
			string sprite_name = json_data.spriteName + "_d";
			if( clean ) {
				sprite_name = json_data.spriteName + "_c";
			}
			create_tile.furniture.GetComponent<SpriteRenderer>().sprite
				= SingletonBehaviour<ResourceManager>.Instance.GetSprite( sheet, sprite_name );
			// Depth increases by 1 per row of the furniture's origin tile.
			create_tile.furniture.transform.localPosition = new Vector3( create_tile.GetDrawPosition().x, create_tile.GetDrawPosition().y, GameDefine.DEPTH_FURNITURE + ( json_data.y * 1 ) );
			create_tile.furniture.transform.localScale = new Vector3( 1.005f, 1.005f, 1 );

			// 配置した範囲分、床をごみ状態にする
			for( int x = json_data.x; x < json_data.x + json_data.width; x++ ) {
				for( int y = json_data.y; y < json_data.y + json_data.height; y++ ) {
					Tile tile = GetTile( x, y );
					if( tile != null ) {
						if( clean ) {
							tile.Clean();
						}
						else {
							tile.Dust();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// キャラ生成処理
	/// </summary>
	private void _createChara( string file )
	{
		foreach( Data.CharaJsonData json_data in mapJsonData.charas ) {
			Tile tile = GetTile( json_data.x, json_data.y );
			Debug.Assert( tile != null );

			// The stage row is found by file and gameId, then the character row by that row's
			// Type. The same Type also becomes the route colour.
			StageCharaParam.Param scparam = Data.GameData.Instance.GetStageCharaParam( file, json_data.gameId );
			CharaParam.Param cparam = Data.GameData.Instance.GetCharaParam( "Type", scparam.Type );
			{
				CharaBehaviour chara = ObjectManager.Instance.CreateChara( tile,
					cparam.PrefabName, scparam.Length );
				chara.routeColor = scparam.Type;
				chara.AddStartInfo( tile );
				chara.ResetRoute();
				chara.SetActiveCounter( false );
				chara.gameId = json_data.gameId;
			}
		}
	}

	/// <summary>
	/// ゴミ生成
	/// </summary>
	private void _createTrash()
	{
		foreach( Data.TrashJsonData json_data in mapJsonData.trashes ) {
			Tile tile = GetTile( json_data.x, json_data.y );
			Debug.Assert( tile != null );

			// The sprite test decides the kind. A name found in the background sheet is a trash
			// piece, counted in trashCount and trashCounts[gameId]. Any other name is treated as a
			// trash box prefab, and its tile gets the "FloorDust" sprite. gameId must be below
			// GameDefine.TRASH_GAME_ID_NUM. The counters are not reset here.
			if( ResourceManager.Instance.IsGetSprite( TILE_SPRITE_SHEET_NAME, json_data.spriteName ) ) {
				trashCount++;
				trashCounts[json_data.gameId]++;
				TrashBehaviour trash = ObjectManager.Instance.CreateTrash( tile,
					json_data.spriteName );
				trash.gameId = json_data.gameId;
			}
			else {
				TrashBoxBehaviour trash_box = ObjectManager.Instance.CreateTrashBox( tile,
					json_data.spriteName );
				trash_box.gameId = json_data.gameId;
				tile.CreateSprite( TILE_SPRITE_SHEET_NAME, "FloorDust" );
			}
		}
	}

	/// <summary>
	/// 指定マスの床を作る(手動)
	/// </summary>
	/// <param name="width"></param>
	/// <param name="height"></param>
	public void CreateNullMap( int width, int height )
	{
		// z is set to 1; only x and y bound the grid.
		size = new Vector3( width, height, 1 );
		tiles = new Tile[(int)size.x, (int)size.y];

		for( int y = 0; y < (int)size.y; y++ ) {
			for( int x = 0; x < (int)size.x; x++ ) {
				// Every cell gets a tile, including those later left without floor. After this,
				// GetTile returns null only outside the grid.
				tiles[x, y] = Tile.CreateTile( gameObject.transform, string.Empty );
				tiles[x, y].SetPosition( x, y );
			}
		}

		_createLink();
	}

	/// <summary>
	/// 床を隣接させる
	/// </summary>
	private void _createLink()
	{
		// マス数分
		for( int x = 0; x < (int)size.x; x++ ) {
			for( int y = 0; y < (int)size.y; y++ ) {
				Tile tile = GetTile( x, y );
				if( tile == null ) {
					continue;
				}

				// 隣接方向分
				for( int dir = 0; dir < Dir.NUM; dir++ ) {
					// 隣接タイルの取得
					Vector3 next_dir = Dir.GetDir2Vector( dir );
					// Out-of-grid neighbours come back null and are skipped, so edge tiles get no
					// link in outward directions.
					Tile next_tile = GetTile( x + (int)next_dir.x, y + (int)next_dir.y );
					if( next_tile == null ) {
						continue;
					}

					// 隣接情報の登録
					tile.SetNextTile( dir, next_tile );
				}
			}
		}
	}


	/// <summary>
	/// タッチしたタイルを取得
	/// </summary>
	/// <returns></returns>
	public Tile touchTile()
	{
		GameObject touch_object = InputManager.Instance.GetTouchGameObject();
		if( touch_object == null ) {
			return null;
		}

		// Returns null when the touched object has no Tile component.
		return touch_object.GetComponent<Tile>();
	}

	/// <summary>
	/// グリッド
	/// </summary>
	public void Grid( bool disp )
	{
		for( int y = 0; y < (int)size.y; y++ ) {
			for( int x = 0; x < (int)size.x; x++ ) {
				// Only floor tiles are redrawn. Turning the grid off sets "FloorDust" on each,
				// whatever sprite the map data gave it.
				if( tiles[x, y] == null || !tiles[x, y].IsMove() ) {
					continue;
				}
				if( disp ) {
					tiles[x, y].CreateSprite( TILE_SPRITE_SHEET_NAME, "FloorGrid" );
				}
				else {
					tiles[x, y].CreateSprite( TILE_SPRITE_SHEET_NAME, "FloorDust" );
				}
			}
		}
	}

	/// <summary>
	/// 事前処理
	/// </summary>
	public void Precomputed()
	{
		// 床のマスの総数を初期化
		allTileCount = 0;

		// マス数分
		for( int x = 0; x < (int)size.x; x++ ) {
			// Counts floor tiles into allTileCount and flags overlapping routes on each with
			// write_flag true.
			for( int y = 0; y < (int)size.y; y++ ) {
				Tile tile = GetTile( x, y );
				if( tile == null || !tile.IsMove() ) {
					continue;
				}

				// 床のマスの総数を数える
				allTileCount++;

				UpdateOverlapRoute( tile, true );
			}
		}
	}

	/// <summary>
	/// すべてのエリアスプライトの削除
	/// </summary>
	public void deleteAllArea()
	{
		for( int x = 0; x < (int)size.x; x++ ) {
			for( int y = 0; y < (int)size.y; y++ ) {
				Tile tile = GetTile( x, y );
				if( tile == null || !tile.IsMove() ) {
					continue;
				}

				List<RouteInfo> route_list = new List<RouteInfo>();
				tile.GetRouteInfos( ref route_list );
				foreach( RouteInfo info in route_list ) {
					if( info.areaSprite != null ) {
						// Only area sprites are hidden; the routes themselves stay active.
						info.areaSprite.SetActive( false );
					}
				}
			}
		}
	}
	/// <summary>
	/// すべての移動ルートの削除
	/// </summary>
	public void deleteAllRoute()
	{
		for( int x = 0; x < (int)size.x; x++ ) {
			for( int y = 0; y < (int)size.y; y++ ) {
				Tile tile = GetTile( x, y );
				if( tile == null || !tile.IsMove() ) {
					continue;
				}

				List<RouteInfo> route_list = new List<RouteInfo>();
				tile.GetRouteInfos( ref route_list );
				foreach( RouteInfo info in route_list ) {
					// Deactivates every route on the tile, areas included as far as
					// RouteInfo.SetActive handles them.
					info.SetActive( false );
				}
			}
		}
	}

	/// <summary>
	/// Returns true if two non-empty routes on the tile share a non-zero depth. For depths [1, 0,
	/// 1, 2], indices 0 and 2 match and both get Overlapped; the 0 is ignored. Each pair is visited
	/// in both orders. With write_flag false, nothing is flagged.
	/// </summary>
	public bool UpdateOverlapRoute( Tile tile, bool write_flag )
	{
		// 移動ルートが2つ未満なら、チェック不要
		if( tile.GetRouteInfoCount() < 2 ) {
			return false;
		}

		List<RouteInfo> route_list = new List<RouteInfo>();
		tile.GetRouteInfos( ref route_list );

		bool is_overlap = false;
		for( int i = 0; i < route_list.Count; i++ ) {
			if( route_list[i].IsEmpty() ) {
				continue;
			}

			// 対象の深さが0なら、チェックしない(0は、汎用Type)
			if( route_list[i].depth == 0 ) {
				continue;
			}

			for( int j = 0; j < route_list.Count; j++ ) {
				if( i == j ) {
					continue;
				}

				if( route_list[j].IsEmpty() ) {
					continue;
				}

				// 比較対象の深さが0なら、チェックしない(0は、汎用Type)
				if( route_list[j].depth == 0 ) {
					continue;
				}

				// 深さが同じなら重複しているとフラグ付けする
				if( route_list[i].depth == route_list[j].depth ) {
					if( write_flag ) {
						route_list[i].flag.Add( Tile.Flag.Overlapped );
						route_list[j].flag.Add( Tile.Flag.Overlapped );
					}
					is_overlap = true;
				}
			}
		}

		return is_overlap;
	}

	/// <summary>
	/// 床クリア数を計算
	/// </summary>
	public void CalcCleanTileCount()
	{
		cleanTileCount = 0;
		for( int x = 0; x < (int)size.x; x++ ) {
			for( int y = 0; y < (int)size.y; y++ ) {
				Tile tile = GetTile( x, y );
				if( tile == null || !tile.IsMove() ) {
					continue;
				}

				// Only floor tiles carrying FloorDust count, the same flag _createMap gives id 3.
				if( tile.flag.IsContain( Tile.Flag.FloorDust ) ) {
					cleanTileCount++;
				}
			}
		}
	}
	#endregion
}
