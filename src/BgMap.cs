/*
 * Parses a tiled map from JSON text and caches its first layer in layerMap, which GetTileId reads,
 * so maps must come from Load.
 */
using UnityEngine;
using SolsaVex.TiledMap;

public class BgMap : SolsaVex.TiledMap.Map
{
	public Layer layerMap;

	public static TMap Load<TMap>(TextAsset map) where TMap : BgMap
	{
		TMap data = LitJson.JsonMapper.ToObject<TMap>(map.text);
		data.layerMap = data.layers[0];
		return data;
	}
	
	public Vector3 GetWorldSize()
	{
		return new Vector3(this.width, this.height, 1);
	}

	public int GetTileId(int x, int y)
	{
		return this.layerMap.GetTileId(x, y);
	}
}
