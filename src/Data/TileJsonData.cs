/*
 * Converts a Tiled map into plain data objects: a floor grid plus lists of characters, trash and
 * furniture placed on it. ConvertFromTmx first finds the extent of the floor layer, then fills
 * TileJsonData with a file name and game id per cell, and in a second pass over the same area
 * reads the character, trash and furniture layers. Rows are flipped so output row 0 is the map's
 * last row. Furniture sizes and sprites come from GameData's TiledParam table, so GameData must
 * exist before conversion.
 */
using System.IO;
using LitJson;
using SolsaVex;


namespace Data
{
	public class TileJsonData
	{
		public TileJsonData(int x, int y)
		{
			// Arrays are indexed [column, row]; width and height are set separately by the caller.
			tiles = new int[x, y];
			files = new string[x, y];
		}
		
		
		public int width{ get; set;}
		public int height{ get; set;}
		public int[,] tiles{ get; set;}
		public string[,] files{ get; set;}
	}
	
	public class CharaJsonData
	{
		public int x{ get; set;}
		public int y{ get; set;}
		public int length{ get; set;}
		public int gameId{ get; set;}
		public string routeColor{ get; set;}
		public string prefabName{ get; set;}
		public string name{ get; set;}
		public string comment{ get; set;}
	}
	
	public class TrashJsonData
	{
		public int x{ get; set;}
		public int y{ get; set;}
		public int gameId{ get; set;}
		public string spriteName{ get; set;}
		public string name{ get; set;}
		public string comment{ get; set;}
	}
	
	public class FurnitureJsonData
	{
		public int x{ get; set;}
		public int y{ get; set;}
		public int width{ get; set;}
		public int height{ get; set;}
		public string spriteName{ get; set;}
	}
	
	
	
	public class MapJsonData
	{
		public MapJsonData()
		{
			// Lists start empty and are only appended to, so a second ConvertFromTmx call adds to
			// earlier entries while tileData is replaced.
			charas = new System.Collections.Generic.List<CharaJsonData>();
			trashes = new System.Collections.Generic.List<TrashJsonData>();
			furnitures = new System.Collections.Generic.List<FurnitureJsonData>();
		}
		
		public TileJsonData tileData{get; private set;}
		public System.Collections.Generic.List<CharaJsonData> charas{get; private set;}
		public System.Collections.Generic.List<TrashJsonData> trashes{get; private set;}
		public System.Collections.Generic.List<FurnitureJsonData> furnitures{get; private set;}
	
	
		public bool ConvertFromTmx(Map map)
		{
			// マップサイズを求める

			int width = 0;
			int height = 0;
			for(int y=0; y<map.height; ++y) {
				for(int x=0; x<map.width; ++x) {
					// タイルがあれば幅と高さの大きい方を記憶
					if(map.GetTileId(x, y, Map.LAYER.FLOOR) != 0) {
						// These hold the largest occupied index, not a count: floor up to x=9, y=4
						// gives a 10×5 grid below, and an empty floor still gives 1×1.
						if(width < x) width = x;
						if(height < y) height = y;
					}
				}
			}

			// タイルデータ
			this.tileData = new TileJsonData(width+1, height+1);
			this.tileData.width = width + 1;
			this.tileData.height = height + 1;
			for(int yMap=0; yMap<this.tileData.height; ++yMap) {
				for(int xMap=0; xMap<this.tileData.width; xMap++) {
					
					// 一応上下反転にする
					int y = (this.tileData.height-1) - yMap;
					
					if(map.GetTileId(xMap, yMap, Map.LAYER.FLOOR) != 0) {
						SolsaVex.TiledMap.Property property = map.GetProperty(map.GetTileId(xMap, yMap, Map.LAYER.FLOOR), Map.TILESET.FLOOR);
						this.tileData.files[xMap,y] = property.GetString("File",null);
						this.tileData.tiles[xMap,y] = map.GetGameId(xMap, yMap, Map.LAYER.FLOOR, Map.TILESET.FLOOR);
					}else {
						// -1 marks an empty cell; its files entry stays null.
						this.tileData.tiles[xMap,y] = -1;
					}
					
				}
			}

			// Only cells inside the floor extent are scanned, so objects beyond the last floor row
			// or column are not collected.
			for(int yMapTmx=0; yMapTmx<this.tileData.height; ++yMapTmx) {
				for(int xMapTmx=0; xMapTmx<this.tileData.width; ++xMapTmx) {

					// キャラデータ

					int gameId = map.GetGameId(xMapTmx, yMapTmx, Map.LAYER.CHARA, Map.TILESET.CHARA);
					// A game id of -1 is treated as no character in this cell.
					if(gameId != -1) {
						SolsaVex.TiledMap.Property property = map.GetProperty(map.GetTileId(xMapTmx, yMapTmx, Map.LAYER.CHARA), Map.TILESET.CHARA);
						
						CharaJsonData data = new CharaJsonData();
						data.x = xMapTmx;
						data.y = (this.tileData.height-1) - yMapTmx;
						data.gameId = gameId;
						data.length = property.GetInt("length", 0);
						data.routeColor = property.GetString("Color",null);
						data.prefabName = property.GetString("File",null);
						data.name = property.GetString("name",null);
						data.comment = property.GetString("comment",null);
						this.charas.Add(data);
					}
					
					// ごみデータ
					Map.TILESET tileType = Map.TILESET.TRASH;
					int trashGameId = map.GetGameId(xMapTmx, yMapTmx, Map.LAYER.TRASH, tileType);
					if(trashGameId == -1) {
						// 通常版で読み込めなかった場合、ボックス版で試す
						int tileId = map.GetTileId(xMapTmx, yMapTmx, Map.LAYER.TRASH);
						// When the trash tileset gives -1 but a tile is present, the id comes from
						// the GameId property of the TRASH_BOX tileset, defaulting to 0.
						if(0 < tileId) {
							tileType = Map.TILESET.TRASH_BOX;
							SolsaVex.TiledMap.Property property = map.GetProperty(tileId, tileType);
							trashGameId = property.GetInt("GameId", 0);
						}
					}
					if(trashGameId != -1) {
						// tileType is the tileset that produced the id, so the properties come
						// from the same tileset.
						SolsaVex.TiledMap.Property property = map.GetProperty(map.GetTileId(xMapTmx, yMapTmx, Map.LAYER.TRASH), tileType);
						
						TrashJsonData data = new TrashJsonData();
						data.x = xMapTmx;
						data.y = (this.tileData.height-1) - yMapTmx;
						data.gameId = trashGameId;
						data.spriteName = property.GetString("File",null);
						data.name = property.GetString("name",null);
						data.comment = property.GetString("comment",null);
						this.trashes.Add(data);
					}
					
					// 家具データ
					int tile_id = map.GetTileId(xMapTmx, yMapTmx, Map.LAYER.FURNITURE);
					if(0 < tile_id) {
						// Turns the global tile id into an index within the Furniture tileset:
						// firstgid 101 and tile 105 give 4, matched against TiledParam.TiledId.
						int id = tile_id - map.tilesetMap["Furniture"].firstgid;
						
						TiledParam.Param tiledParam = Data.GameData.Instance.GetTiledParam("TiledId", id);
						// Tiles with no TiledParam row are skipped.
						if(tiledParam != null) {
							FurnitureJsonData data = new FurnitureJsonData();
							data.x = xMapTmx;
							data.y = (this.tileData.height-1) - yMapTmx;
							data.width = tiledParam.Width;
							data.height = tiledParam.Height;
							data.spriteName = tiledParam.SpriteName;
							this.furnitures.Add (data);
						}
						
					}
						
				}
			}
			
			// Returns true whenever the conversion runs to the end.
			return true;
		}

	}
	
	
	
	
	
	
	
	
}
