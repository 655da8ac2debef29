/*
 * Represents one grid cell. It links to neighbouring tiles by direction index and keeps the
 * characters, trash, trash box and furniture on it, a bit set of state, and a list of route
 * channels that are reused once empty. Callers take a channel through GetEmptyRouteInfo and fill
 * it. UpdateRoute then turns each channel's from/to directions into a sprite name and rotation,
 * asks TileManager whether routes overlap, and borrows or returns a marker from TileEffectManager.
 * Clean and Dust switch FLAG_CLEAN and the floor sprite. CreateTile runs Init, which must happen
 * before AddChara, RemoveChara or SetDefaultHitRect, since it creates the character list and
 * fetches the collider.
 */
using UnityEngine;
using System.Collections.Generic;
using SolsaVex;

public class Tile : GameBehaviour
{
	const string PREFAB_NAME = "Prefabs/Objects/Tile";
	const string SPRITE_SHEET_NAME = "Sprites/BgSheet";

	public List<CharaBehaviour> charas { get; private set; }
	public BitFlag flag = new BitFlag();

	public TrashBehaviour trash;
	public TrashBoxBehaviour trashBox;
	public GameObject furniture;
	public GameObject OverlapObject;
	/// <summary>
	/// Indexed by direction, from 0 up to Direction.max - 1; an entry stays null until SetNextTile
	/// links a neighbour that way.
	/// </summary>
	public Tile[] tiles = new Tile[ (int)Direction.max ];

	/// <summary>
	/// Route channels in creation order; an emptied channel stays in the list for reuse, so the
	/// count only grows until SelfDestroy.
	/// </summary>
	public List<RouteInfo> routes = new List<RouteInfo>();

	public const int FLAG_MOVE = 1;
	public const int FLAG_CLEAN = 2;

	/// <summary>
	/// Names the callers use for the flag bits: FloorDust is the bit Clean() sets and the clear count reads;
	/// Overlapped is a RouteInfo bit (RouteInfo.ROUTE_JOIN).
	/// </summary>
	public static class Flag
	{
		public const int Move = FLAG_MOVE;
		public const int ACTIVE = FLAG_MOVE;
		public const int FloorDust = FLAG_CLEAN;
		public const int Overlapped = RouteInfo.ROUTE_JOIN;
	}

	public static class Flags
	{
		public const int OBSTACLE = 0x0008;
	}

	/// <summary>
	/// Reset-button state (0: none) and the trash game ids, as GameDefine.TRASH_GAME_ID_* has them.
	/// </summary>
	public const int STATE_NONE = 0;
	public const int STATE_TRAMP = GameDefine.TRASH_GAME_ID_RED;
	public const int STATE_HEART = GameDefine.TRASH_GAME_ID_BLUE;
	public const int STATE_DIAMOND = GameDefine.TRASH_GAME_ID_GREEN;

	BoxCollider2D hitRect;

	public bool IsMove() { return flag.IsContain( FLAG_MOVE ); }

	public Tile GetNextTile( int dir )
	{
		return tiles[dir];
	}

	public void SetNextTile( int dir, Tile tile )
	{
		tiles[dir] = tile;
	}

	/// <summary>
	/// Returns the direction index under which check_tile is linked, or Direction.max when it is
	/// null or not a neighbour, so callers must read Direction.max as not adjacent.
	/// </summary>
	public int IsNextTile(Tile check_tile)
	{
		if (check_tile == null) return (int)Direction.max;

		for (int i = 0; i < (int)Direction.max; ++i)
		{
			if (check_tile == tiles[i]) return i;
		}
		return (int)Direction.max;
	}


	public void AddChara( CharaBehaviour chara )
	{
		charas.Add( chara );
	}

	public void RemoveChara( CharaBehaviour chara )
	{
		charas.Remove( chara );
	}
	
	/// <summary>
	/// Needs a non-null chara whenever trash is present, because its routeColor is read; true only
	/// when the trash colour equals the character's route colour.
	/// </summary>
	public bool IsGetTrash( CharaBehaviour chara )
	{
		if (trash == null) return false;
		if (trash.Color != chara.routeColor) return false;
		return true;
	}

	// ルート情報をクリア
	public void RouteClear()
	{
		foreach (var info in routes)
		{
			info.Clear();
		}
	}

	// 何本のルート線があるか
	public int GetRouteInfoCount( CharaBehaviour chara = null )
	{
		// Counts non-empty channels; with chara null every owner counts, otherwise only channels
		// owned by that character.
		var count = 0;
		foreach (var info in routes)
		{
			if (info.IsEmpty()) continue;
			if (chara != null && chara != info.chara) continue;
			++count;
		}
		return count;
	}

	public int GetRoutesFlag()
	{
		// ORs the flag bits of every channel with no IsEmpty check, unlike the counting methods
		// around it.
		int flag = 0;
		foreach (var info in routes)
		{
			flag |= info.flag.Get();
		}
		return flag;
	}

	// タイル上の空きチャンネルを返す（なければ作る）
	public RouteInfo GetEmptyRouteInfo(bool create_sprite=true)
	{
		// 空き
		foreach(var info in routes)
		{
			// The first empty channel wins, so a cleared channel is refilled before any new one is
			// made.
			if(info.IsEmpty())
			{
				return info;
			}
		}

		// 新規追加
		var new_info = new RouteInfo(this, create_sprite);
		if (new_info.routeSprite != null)
		{
			// Each new channel's sprite sits 0.02 further along negative z than the one before,
			// e.g. the third channel (Count 2) gets z -0.14, so stacked route sprites never share
			// a depth.
			new_info.routeSprite.transform.localPosition = new Vector3(0.32f, 0.32f, -0.1f - routes.Count * 0.02f);
		}
		routes.Add(new_info);
		return new_info;
	}

	// 描いているルート情報を取得する
	public RouteInfo GetWorkingRouteInfo( CharaBehaviour chara )
	{
		var infos = new List<RouteInfo>();
		GetRouteInfos( ref infos, chara );

		// 描いている途中
		foreach (var info in infos)
		{
			// A channel with no exit direction yet is the end still being drawn; the first such
			// channel is returned, or null when the character has none on this tile.
			if (info.to == Dir.NONE) return info;
		}
		return null;
	}

	// キャラのターゲットとなるルート情報を取得する
	public RouteInfo GetTargetRouteInfo( CharaBehaviour chara, bool front=true )
	{
		var infos = new List<RouteInfo>();
		GetRouteInfos( ref infos, chara );

		if( infos == null || infos.Count == 0 ) return null;

		// With front set the highest depth wins, otherwise the lowest; on a tie the earlier
		// channel stays, e.g. depths 2, 5, 5 return the first 5 when front is true.
		var target = infos[0];
		for (int i = 1; i < infos.Count; ++i)
		{
			if (front)
			{
				if (target.depth < infos[i].depth) target = infos[i];
			}
			else
			{
				if (infos[i].depth < target.depth) target = infos[i];
			}
		}
		return target;
	}

	/// <summary>
	/// Appends to the caller's list without clearing it and returns that same list, so reusing one
	/// list across calls accumulates entries.
	/// </summary>
	public List<RouteInfo> GetRouteInfos( ref List<RouteInfo> infos, CharaBehaviour chara=null )
	{
		foreach (var info in routes)
		{
			if (info.IsEmpty()) continue;
			if (chara != null && info.chara != chara) continue;
			infos.Add(info);
		}
		return infos;
	}

	/// <summary>
	/// bit is a mask of the route's end directions, one bit per direction index: single bits are a
	/// route with one end, 5 and 10 the two straight pairs, and 3, 6, 12 and 9 the curves. Any
	/// other mask trips the assert and falls back to 0.
	/// </summary>
	float getRot(int bit)
	{
		if (bit == 1) return 0;
		if (bit == 2) return 270;
		if (bit == 4) return 180;
		if (bit == 8) return 90;

		if (bit == 5) return 0;
		if (bit == 10) return 90;

		if (bit == 3) return 0;
		if (bit == 6) return 270;

		if (bit == 12) return 180;
		if (bit == 9) return 90;

		Debug.Assert(false);
		return 0;
	}

	public void UpdateRoute()
	{
		var color_map = 0;

		for (int i = 0; i < routes.Count; ++i)
		{
			if (routes[i].IsEmpty() == false)
			{
				var bit = 0;

				// Example: from 0 and to 1 give bit 3, which is neither 5 nor 10, so a finished
				// route gets the Curve sprite with rotation 0.
				if (routes[i].from != Dir.NONE ) bit |= 1 << (routes[i].from & 31);
				if (routes[i].to != Dir.NONE) bit |= 1 << (routes[i].to & 31);

				if (0 < bit )
				{
					float rot = getRot(bit);
					var sprite_name = routes[i].chara.routeColor + "Line";
					// The first segment of a route flagged CHARA_START takes the Start sprite
					// ahead of every other choice.
					if (routes[i].depth == 0 && routes[i].flag.IsContain(RouteInfo.Flag.CHARA_START))
					{
						sprite_name += "Start";
                        bit |= (1 << (int)Direction.max);
                    }
                    else if (routes[i].to == Dir.NONE)
					{
						sprite_name += "Front";
					}
					else if (bit == 5 || bit == 10)
					{
						// 真っ直ぐ
						sprite_name += string.Empty;
					}
					else
					{
						// 曲がる
						sprite_name += "Curve";
					}

					// Stored before the Off suffix is added, so SetActiveRoute can later rebuild
					// either the on or the off name from it.
					routes[i].spriteName = sprite_name;

					if (SolsaVex.SingletonBehaviour<ObjectManager>.Instance.activeChara != routes[i].chara)
					{
						sprite_name += "Off";
					}

					routes[i].routeSprite.SetActive(true);
					routes[i].routeSprite.cacheTransform.localRotation = UnityEngine.Quaternion.Euler(0f, 0f, rot);

					routes[i].routeSprite.CreateSprite(routes[i].spriteSheetName, sprite_name);

					// キャラカラーチェック
					var color_index = routes[i].chara.ColorIndex();
					// Only the first channel here with a given colour index keeps its area sprite
					// as it is; each later channel with the same index has its area sprite hidden.
					// The mask keeps the shift within 0 to 31.
					if ( (color_map & (1 << (color_index & 31))) == 0)
					{
						color_map |= 1 << (color_index & 31);
					}
					else
					{
						routes[i].areaSprite.SetActive(false);
					}
				}
				else
				{
					routes[i].routeSprite.SetActive(false);
					routes[i].areaSprite.SetActive(false);
				}
			}
			else
			{
				routes[i].routeSprite.SetActive(false);
				routes[i].areaSprite.SetActive(false);
			}
		}

		var overlap = TileManager.Instance.UpdateOverlapRoute(this, false);

		// TileEffectManager reuses any inactive marker, so when the overlap ends the marker is
		// both hidden and dropped from this tile.
		if(OverlapObject == null && overlap)
		{
			OverlapObject = TileEffectManager.Instance.SetOverlap(this);
		}

		if (OverlapObject != null && overlap == false)
		{
			OverlapObject.SetActive(false);
			OverlapObject = null;
		}

    }

	public void SetActiveRoute(CharaBehaviour chara, bool sw, Color col )
	{
		// Switches every drawn channel of chara between its on and off look: route lines gain Off
		// when sw is false, while the channel's trash gains On when sw is true. Channels that
		// UpdateRoute never named still have an empty spriteName and are skipped.
		for (int i = 0; i < routes.Count; ++i)
		{
			if (routes[i].IsEmpty() == false && routes[i].chara == chara)
			{   
				// ルート線
				if (routes[i].spriteName != string.Empty)
				{
					var sprite_name = sw ? routes[i].spriteName : routes[i].spriteName + "Off";
					routes[i].routeSprite.CreateSprite(routes[i].spriteSheetName, sprite_name);
                }

				// お宝
				if(routes[i].trash != null)
				{
					var sprite_name = sw ? routes[i].trash.spriteName + "On" : routes[i].trash.spriteName;

					routes[i].trash.CreateSprite(sprite_name);
				}
			}
		}
	}

	public void SetDefaultHitRect( Rect rect )
	{
		// The collider centre is set from the rect's minimum corner, not from its centre.
		hitRect.center = new Vector2(rect.xMin, rect.yMin);
		hitRect.size   = new Vector2(rect.width, rect.height);
	}

	public void Clean()
	{
		// Besides the flag and floor sprite, every channel's area sprite and the overlap marker
		// are hidden; Dust restores only the flag and floor sprite.
		flag.Add(FLAG_CLEAN);

		CreateSprite(SPRITE_SHEET_NAME, "FloorNone");

		foreach(var info in routes)
		{
			var sprite = info.areaSprite;
			if (sprite != null) sprite.SetActive(false);
		}

		if(OverlapObject != null)
		{
			OverlapObject.SetActive(false);
			OverlapObject = null;
		}
	}

	// 汚す
	public void Dust()
	{
		flag.Remove(FLAG_CLEAN);

		CreateSprite(SPRITE_SHEET_NAME, "FloorDust");
	}

	public void SelfDestroy()
	{
		// 自分のものを削除
		charas.RemoveAll(chara => true);

		trash = null;
		trashBox = null;
		furniture = null;

		// Each channel releases its own objects before the list is emptied and the GameObject
		// goes.
		foreach(var info in routes)
		{
			info.SelfDestroy();
		}
		routes.RemoveAll(info => true);

		// 子供のものを削除
		Destroy(gameObject);
	}

	public static Tile CreateTile(Transform parent_transform, string sprite_file)
	{
		var go = SolsaVex.SpriteBehaviour.Create(parent_transform, PREFAB_NAME);
		// The Tile component is added to the prefab instance at runtime, and Init must follow
		// before use.
		var tile = go.AddComponent(typeof(Tile)) as Tile;

		tile.Init(sprite_file);

		return tile;
	}

	public void Init(string sprite_file)
	{
		SetScale(1.015f);

		charas = new List<CharaBehaviour>();

		hitRect = GetComponent<BoxCollider2D>();

		// Init must run once on a new tile; a second call would find channels present and would
		// also replace the character list.
		Debug.Assert( routes.Count == 0 );

		// An empty sprite_file leaves the floor without a sprite from the background sheet.
		if( sprite_file != string.Empty )
		{
			CreateSprite(SPRITE_SHEET_NAME, sprite_file);
		}
	}

	/// SpriteBehaviourからOverride//////////////////////////////////////////////
	public override void SetPosition(float x, float y)
	{
		// Every tile is pinned to the floor depth, whatever z the caller had.
		SetPosition(new Vector3(x, y, GameDefine.DEPTH_FLOOR));
	}

	public override void SetColor(Color col)
	{
		base.SetColor(col);
	}

	public override void SetActive(bool sw)
	{
		// Only the renderer is switched; the GameObject and its components stay active.
		renderer.enabled = sw;
	}
	//////////////////////////////////////////////////////////////////////////////

	/// デバッグプリント//////////////
	public void DebugPrint(string str)
	{
		// Logs only in debug builds, tagging the message with the tile's grid position.
		if (Debug.isDebugBuild == false) return;

		Debug.Log(str + " / Tile[" +
			_dataPosition.x + ", " + _dataPosition.y + "]");
	}
	//////////////////////////////////
}
