/*
 * Route entry for one tile: which side a character enters from and leaves by, a draw depth, bit
 * flags, and links to the tile, character and trash. It optionally owns two sprites created under
 * the tile: a route line and a hidden area marker. Clear resets the route data, and when trash is
 * attached it calls that trash's CreateSprite before letting go. SelfDestroy drops the links and
 * destroys the sprites.
 */
using UnityEngine;
using SolsaVex;

public class RouteInfo
{
	/// <summary>
	/// Single-bit masks stored in flag; values combine with bitwise OR.
	/// </summary>
	public const int EXIST_CHARA		= 0x0001;
	public const int LINE_FRONT			= 0x0002;
	public const int ROUTE_JOIN			= 0x0004;
	public const int SPRITE_NO_CREATE	= 0x0008;

	/// <summary>
	/// Names the callers use for these bits. A new route starts with the character on it and is
	/// its own front; SELECTED marks the entries on the tile the character walks onto.
	/// </summary>
	public static class Flag
	{
		/// <summary>
		/// ROUTE_START is 0x0003. FRONT and OUT are the same bit, and SELECTED (0x0010) is a bit
		/// with no base constant above.
		/// </summary>
		public const int ROUTE_START = EXIST_CHARA | LINE_FRONT;
		public const int CHARA_START = EXIST_CHARA;
		public const int FRONT = LINE_FRONT;
		public const int OUT = LINE_FRONT;
		public const int BRANCH = ROUTE_JOIN;
		public const int SELECTED = 0x0010;
	}

    private const string ROUTE_SPRITE	= "Prefabs/Objects/RouteSprite";
    private const string AREA_SPRITE	= "Prefabs/Objects/AreaSprite";

    /// <summary>
    /// Dir.NONE in from or to means no direction is set.
    /// </summary>
    public int from;															// 左(0)上(1)右(2)下(3)から入ったか
    public int to;																// 左(0)上(1)右(2)下(3)のどこから出るか
    public int depth;															// 描画深度
    [SerializeField]
    public BitFlag flag = new BitFlag();										// フラグ
    public Tile tile;															// いるタイルの情報
    public CharaBehaviour chara;                                                // キャラクターの情報
    public TrashBehaviour trash;                                                // ゴミの情報

    public  SpriteBehaviour     routeSprite;                                   // 移動経路用スプライト
    public  SpriteBehaviour     areaSprite;                                   // エリア表示用スプライト

    public  string              spriteSheetName = "Sprites/Line";               // ラインに使うスプライトシート名
    public  string              spriteName = string.Empty;                      // ラインに使うスプライト名


    /// <summary>
    /// コンストラクタ(デフォルトは禁止)
    /// </summary>
    RouteInfo()
    {
		// This constructor is private, so only this class can reach it; reaching it logs a failed
		// assertion.
		Debug.Assert(false);
    }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public RouteInfo(Tile parentTile, bool create_sprite)
    {
        // Clear runs first, so every field starts at its reset value before the tile is stored.
        Clear();

        tile = parentTile;

		// RouteSpriteをタイルの子供として作成
		if (create_sprite) {
			if (null == routeSprite) {
				// Both sprites become children of the tile, so they move with it.
				GameObject route = SpriteBehaviour.Create(parentTile.transform, ROUTE_SPRITE, false);
				routeSprite = route.GetComponent<SpriteBehaviour>();
			}

			if (null == areaSprite) {
				GameObject area = SpriteBehaviour.Create(parentTile.transform, AREA_SPRITE, false);
				// The area marker sits half a tile in from the tile origin, (32, 32, 0), and
				// starts hidden.
				area.transform.localPosition = new Vector3(GameDefine.TILE_PX_X / 2, GameDefine.TILE_PX_Y / 2, 0.0f);
				areaSprite = area.GetComponent<SpriteBehaviour>();
				areaSprite.SetActive(false);
			}
		}
    }

	public bool IsEmpty()
	{
		// An entry counts as empty only when both directions are NONE and no flag bit is set. The
		// chara, trash and depth fields are not checked.
		if (from != Dir.NONE) {
			return false;
		}
		if (to != Dir.NONE) {
			return false;
		}
		if( flag.Get() != 0 ){
			return false;
		}
		return true;
	}

    /// <summary>
    /// 情報のリセット
    /// </summary>
	public void Clear()
    {
		from = Dir.NONE;
        to = Dir.NONE;
        flag.Set(0);
        depth = 0;
        chara = null;
        // An attached trash has its sprite recreated from its own spriteName before the link is
        // dropped. The route and area sprites are kept.
        if (trash != null)
        {
            trash.CreateSprite(trash.spriteName);
            trash = null;
        }

    }

    public void SetActive(bool sw)
    {
        // Only the route line is toggled; the area sprite keeps its own state.
        if (routeSprite != null)
        {
            routeSprite.SetActive(sw);
        }
    }


    public void SelfDestroy()
    {
        // Unlike Clear, this drops the trash link without calling the trash's CreateSprite.
        chara = null;
		trash = null;

        if (routeSprite != null)
        {
            Object.Destroy(routeSprite.transform.gameObject);
        }
        if (areaSprite != null)
        {
            Object.Destroy(areaSprite.transform.gameObject);
        }
    }
}
