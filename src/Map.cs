/*
 * Map class for Tiled maps: it parses map JSON with LitJson, then indexes layers and tilesets by
 * name. Enum-based lookups turn a LAYER or TILESET value into a key string through parallel
 * arrays. With those keys, callers read tile ids, tile properties and the GameId property at grid
 * coordinates. Tile id 0 is treated as an empty cell.
 */
using UnityEngine;
using System.Collections.Generic;
using SolsaVex.TiledMap;

public class Map: SolsaVex.TiledMap.Map {
	public enum LAYER{
		FLOOR,
		CHARA,
		TRASH,
		FURNITURE,
	}
	/// <summary>
	/// The enum values are used as indexes into these arrays, so each array's order must match its
	/// enum.
	/// </summary>
	static string[] LAYER_KEY = { "Floor", "Chara", "Trash", "Furniture" };
	public enum TILESET{
		FLOOR,
		CHARA,
		TRASH,
		TRASH_BOX,
		FURNITURE,
	}
	static string[] TILESET_KEY = { "Floor", "Chara", "Trash", "TrashBox", "Furniture" };

	public const string GAME_ID_KEY = "GameId";
	public const int	NONE		= -1;

	public Map()
	{
		layerMap		= new Dictionary<string, Layer>();
		tilesetMap		= new Dictionary<string, Tileset>();
		tileTypeMap		= new Dictionary<int, Property>();
	}

	public Dictionary<string, Layer>	layerMap;
	public Dictionary<string, Tileset>	tilesetMap;
	public Dictionary<int, Property>	tileTypeMap;
	public static new TMap Load<TMap>(TextAsset map) where TMap : Map
	{
		// After parsing, every layer and tileset is stored under its name. When two share a name,
		// the later one replaces the earlier.
		TMap result = LitJson.JsonMapper.ToObject<TMap>(map.text);

		foreach( var layer in result.layers ){
			result.layerMap[layer.name] = layer;
		}

		foreach( var tileset in result.tilesets )
		{
			result.tilesetMap[tileset.name] = tileset;
		}

		return result;
	}

	public Vector3 GetWorldSize()
	{
		return new Vector3( width, height, 1.0f );
	}
	public Layer GetLayer(string layer_name)
	{
		// The dictionary indexer throws KeyNotFoundException for an unknown name, unlike
		// GetTileId, which checks first.
		return layerMap[layer_name];
	}

	/// <summary>
	/// 指定座標レイヤーに配置されているタイルIDを取得
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="layer"></param>
	/// <returns></returns>
	public int GetTileId( int x, int y, LAYER layer = LAYER.FLOOR) {
		// A missing layer returns 0, the same value as an empty cell.
		if (!layerMap.ContainsKey(LAYER_KEY[(int)layer]))
		{
			return 0;
		}
		return layerMap[LAYER_KEY[(int)layer]].GetTileId(x, y);
	}


	/// <summary>
	/// 指定座標レイヤーに配置されているタイルIDのプロパティを取得
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="layer"></param>
	/// <returns></returns>
	public Property GetProperty(int x, int y, LAYER layer = LAYER.FLOOR, TILESET tileset = TILESET.FLOOR) {
		// The layer and tileset arguments are independent, so a caller reading trash must pass
		// both TRASH values.
		int tile_id = GetTileId(x, y, layer);
		if (tile_id == 0){
			return null;
		}

		return GetProperty( tile_id , tileset );
	}


	public Property GetProperty( int tile_id , TILESET tileset = TILESET.FLOOR) {
		// The tileset is indexed without a check, so a map lacking that tileset throws here.
		return tilesetMap[TILESET_KEY[(int)tileset]].GetTileProperty(tile_id);
	}
	/// <summary>
	/// 指定座標レイヤーに配置されているタイルIDのプロパティからGameIdを取得
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="layer"></param>
	/// <returns></returns>
	public int GetGameId(int x, int y, LAYER layer = LAYER.FLOOR, TILESET tileset = TILESET.FLOOR) {
		Property property = GetProperty(x, y, layer, tileset);
		if (null == property)
		{
			// NONE (-1) means no tile. A present tile reads GameId with 0 as the second argument.
			return NONE;
		}
		return property.GetInt(GAME_ID_KEY, 0);
	}
}
