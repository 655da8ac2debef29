using System.Collections.Generic;
using SolsaVex;
using UnityEngine;
using Xunit;

// BitFlag and Utility.IsBit as the game uses them with the Tile and RouteInfo flags, and the route channels of a Tile.
[Collection("Engine")]
public class FlagTests
{
	[Fact]
	public void CleanAndDustChangeOnlyTheCleanBit()
	{
		new Engine();
		ResourceManager.Instance.LoadPrefabs(new[] { "Prefabs/Objects/Tile" });
		ResourceManager.Instance.LoadSpriteSheets(new[] { "Sprites/BgSheet" });
		Tile tile = Tile.CreateTile(new GameObject("map").transform, "FloorDust");
		tile.flag.Set(Tile.Flag.Move);
		tile.flag.Add(Tile.Flags.OBSTACLE);
		tile.Clean();
		Assert.True(tile.flag.IsContain(Tile.Flag.FloorDust));
		Assert.True(tile.flag.IsEqual(Tile.Flag.Move | Tile.Flags.OBSTACLE | Tile.FLAG_CLEAN));
		Assert.Equal("FloorNone", tile.GetComponent<SpriteRenderer>().sprite.name);
		tile.Dust();
		Assert.False(tile.flag.IsContain(Tile.Flag.FloorDust));
		Assert.Equal("FloorDust", tile.GetComponent<SpriteRenderer>().sprite.name);
		Assert.True(tile.IsMove());
		Assert.True(tile.flag.IsContain(Tile.FLAG_CLEAN | Tile.Flags.OBSTACLE));   // any bit, not all
		Assert.False(tile.flag.IsEqual(Tile.Flag.Move));
	}

	static Tile NewTile()
	{
		new Engine();
		return new GameObject("tile").AddComponent<Tile>();
	}

	[Fact]
	public void TileRouteFlagsPickTheTouchState()
	{
		Tile tile = NewTile();
		// A character touched on its route start: FRONT moved off, CHARA_START kept (GameSceneTouchCharaFSM).
		RouteInfo start = tile.GetEmptyRouteInfo(false);
		start.flag.Set(RouteInfo.Flag.ROUTE_START);
		start.flag.Remove(RouteInfo.Flag.FRONT);
		start.flag.Add(RouteInfo.Flag.CHARA_START);
		// Another route crossing at the same depth, walked onto.
		RouteInfo other = tile.GetEmptyRouteInfo(false);
		other.from = 0;
		other.flag.Add(Tile.Flag.Overlapped);
		other.flag.Add(RouteInfo.Flag.SELECTED);

		int flags = tile.GetRoutesFlag();
		Assert.False(Utility.IsBit(flags, RouteInfo.Flag.FRONT));
		Assert.True(Utility.IsBit(flags, RouteInfo.Flag.CHARA_START));

		other.flag.Add(RouteInfo.Flag.FRONT);
		Assert.True(Utility.IsBit(tile.GetRoutesFlag(), RouteInfo.Flag.FRONT));
	}

	[Fact]
	public void TileRouteChannelsAreReusedAndChosenByDepth()
	{
		Tile tile = NewTile();
		RouteInfo a = tile.GetEmptyRouteInfo(false);
		Assert.True(a.IsEmpty());
		a.from = 1; a.to = 3; a.depth = 2;
		RouteInfo b = tile.GetEmptyRouteInfo(false);
		Assert.NotSame(a, b);
		b.from = 2; b.depth = 5;           // still being drawn: no exit yet
		RouteInfo c = tile.GetEmptyRouteInfo(false);
		c.flag.Add(RouteInfo.Flag.SELECTED); // a flag alone makes a channel used
		c.depth = 1;

		Assert.Equal(3, tile.GetRouteInfoCount());
		Assert.Same(b, tile.GetTargetRouteInfo(null));
		Assert.Same(c, tile.GetTargetRouteInfo(null, false));
		Assert.Same(b, tile.GetWorkingRouteInfo(null));   // first used channel whose to is 4 (a has an exit)

		var infos = new List<RouteInfo> { a };
		Assert.Equal(4, tile.GetRouteInfos(ref infos).Count);   // appends to the caller's list

		b.Clear();
		Assert.True(b.IsEmpty());
		Assert.Equal(4, b.from);
		Assert.Same(b, tile.GetEmptyRouteInfo(false));
		Assert.Equal(3, tile.routes.Count);
		tile.RouteClear();
		Assert.Equal(0, tile.GetRouteInfoCount());
		Assert.Null(tile.GetTargetRouteInfo(null));
	}
}
