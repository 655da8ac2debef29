using System.Collections.Generic;

namespace SolsaVex.TiledMap
{
	/// <summary>
	/// A map exported by Tiled as JSON, read by LitJson (JsonMapper.ToObject); keys it has no
	/// field for are skipped.
	/// </summary>
	public class Map
	{
		public int width;
		public int height;
		public List<Layer> layers;
		public List<Tileset> tilesets;
	}

	/// <summary>
	/// A tile layer: data holds the global tile id of each cell row by row, 0 for none.
	/// </summary>
	public class Layer
	{
		public string name;
		public int width;
		public List<int> data;

		public int GetTileId(int x, int y)
		{
			return data[y * width + x];
		}
	}

	/// <summary>
	/// A tileset: its tiles have the global ids firstgid .. firstgid + tilecount - 1, and
	/// tileproperties holds the properties of some of them by local id ("0", "1", ...).
	/// </summary>
	public class Tileset
	{
		public string name;
		public int firstgid;
		public int tilecount;
		public Dictionary<string, Property> tileproperties;

		/// <summary>
		/// The properties of a tile by its global id, or null if it has none in this tileset.
		/// </summary>
		public Property GetTileProperty(int tileId)
		{
			int id = tileId - firstgid;
			if(id < 0 || (0 < tilecount && tilecount <= id) || tileproperties == null){
				return null;
			}
			Property property;
			tileproperties.TryGetValue(id.ToString(), out property);
			return property;
		}
	}

	/// <summary>
	/// The custom properties of a tile by name; Tiled writes their values as strings or numbers.
	/// </summary>
	public class Property : Dictionary<string, object>
	{
		public int GetInt(string key, int defaultValue)
		{
			object value;
			if(!TryGetValue(key, out value)){
				return defaultValue;
			}
			return System.Convert.ToInt32(value);
		}

		public string GetString(string key, string defaultValue)
		{
			object value;
			if(!TryGetValue(key, out value)){
				return defaultValue;
			}
			return value.ToString();
		}
	}
}
