using System.Linq;
using Data;
using SolsaVex;
using UnityEngine;
using Xunit;

// Shipped Tiled maps read through TiledLoader/ResourceManager into Map and converted by MapJsonData (y counted from the bottom).
[Collection("Engine")]
public class MapTests
{
	static MapJsonData Convert(string name, out Map map)
	{
		new Engine();
		SingletonBehaviour<ResourceManager>.Instance.LoadTextAssets(new[] { "Jsons/" + name });
		map = new GameObject("loader").AddComponent<TiledLoader>().Load<Map>("Jsons/" + name);
		var data = new MapJsonData();
		Assert.True(data.ConvertFromTmx(map));
		return data;
	}

	[Fact]
	public void FloorCharaTrashAndBoxCellsAreConverted()
	{
		MapJsonData data = Convert("StageBox", out Map map);
		Assert.Equal(1, map.GetTileId(0, 0));
		Assert.Equal(0, map.GetTileId(0, 0, Map.LAYER.FURNITURE));   // no such layer
		Assert.Equal(Map.NONE, map.GetGameId(0, 0, Map.LAYER.CHARA, Map.TILESET.CHARA));

		TileJsonData tiles = data.tileData;
		Assert.Equal(3, tiles.width);
		Assert.Equal(3, tiles.height);
		Assert.Equal(-1, tiles.tiles[2, 0]);          // the box cell has no floor (file bottom-right)
		Assert.Null(tiles.files[2, 0]);
		Assert.Equal(1, tiles.tiles[0, 2]);
		Assert.Equal("FloorDust", tiles.files[2, 2]);

		CharaJsonData chara = Assert.Single(data.charas);
		Assert.Equal((0, 0, 1), (chara.x, chara.y, chara.gameId));

		Assert.Equal(2, data.trashes.Count);
		TrashJsonData trash = data.trashes.Single(t => t.y == 2);
		Assert.Equal((2, 1, "TrashRed"), (trash.x, trash.gameId, trash.spriteName));
		TrashJsonData box = data.trashes.Single(t => t.y == 0);   // not in the Trash tileset: read from TrashBox
		Assert.Equal((2, 11, "TrashBoxRed"), (box.x, box.gameId, box.spriteName));
		Assert.Empty(data.furnitures);
	}

	[Fact]
	public void ExtentTakesWidthAndHeightMaximaSeparately()
	{
		MapJsonData data = Convert("StageCross", out Map map);
		Assert.Equal((5, 5), (data.tileData.width, data.tileData.height));
		Assert.Equal(-1, data.tileData.tiles[0, 0]);   // corners of the plus have no floor
		Assert.Equal(-1, data.tileData.tiles[4, 4]);
		Assert.Equal(1, data.tileData.tiles[2, 2]);
		Assert.Equal(new[] { (2, 4, 1), (0, 2, 2) }, data.charas.Select(c => (c.x, c.y, c.gameId)));
		Assert.Empty(data.trashes);
	}
}
