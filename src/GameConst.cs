/// <summary>
/// Tile size in pixels and the depth of objects placed on tiles, as GameDefine has them.
/// </summary>
public static class GameConst {
	public const float TILE_SIZE = GameDefine.TILE_PX_X;
	public const float TILE_DEPT = GameDefine.DEPTH_FLOOR;
}
