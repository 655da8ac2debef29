/// <summary>
/// The number of grid directions (Dir.UP..Dir.LEFT); also the "no neighbour" value.
/// </summary>
public enum Direction {
	max = Dir.NUM,
}
