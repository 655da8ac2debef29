/*
 * Reads a Tiled map: it fetches the TextAsset at the given resource path from ResourceManager and
 * parses it with Map.Load into the requested Map type.
 */
using SolsaVex;
using UnityEngine;

public class TiledLoader : SystemBehaviour
{
	#region Instance method
	/// <summary>
	/// Tiledでの設定ファイルを読み込む
	/// </summary>
	/// <typeparam name="TMap"></typeparam>
	/// <param name="mapResourcePath"></param>
	/// <returns></returns>
	public TMap Load<TMap>( string mapResourcePath ) where TMap : Map
	{
		TextAsset ta = SingletonBehaviour<ResourceManager>.Instance.Get<TextAsset>( mapResourcePath );

		return Map.Load<TMap>( ta );
	}
	#endregion
}
