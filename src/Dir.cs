/*
 * Four grid directions as integers 0 to 3, clockwise from UP, with NONE equal to NUM (4). Helpers
 * convert between directions, unit vectors and tile pairs, and collect a straight run of tiles.
 * GetVector2Dir snaps any nonzero vector to its dominant axis, and the tile helpers send the
 * position difference through it.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Dir
{
    public const int	UP		= 0;
    public const int 	RIGHT	= 1;
    public const int	DOWN	= 2;
    public const int	LEFT	= 3;
    public const int	NUM		= 4;
    public const int	NONE	= NUM;
    
    public static Vector3 UP_VECTOR		= new Vector3(0,1,0);
    public static Vector3 RIGHT_VECTOR	= new Vector3(1,0,0);
    public static Vector3 DOWN_VECTOR	= new Vector3(0,-1,0);
    public static Vector3 LEFT_VECTOR	= new Vector3(-1,0,0);

    public static Vector3 GetDir2Vector(int dir) {
        if( dir == Dir.UP ) {
            return Dir.UP_VECTOR;
        } else
        if( dir == Dir.RIGHT ) {
            return Dir.RIGHT_VECTOR;
        } else
        if( dir == Dir.DOWN ) {
            return Dir.DOWN_VECTOR;
        } else
        if( dir == Dir.LEFT ) {
            return Dir.LEFT_VECTOR;
        }
        // NONE and any out-of-range value give the zero vector.
        return Vector3.zero;
    }

    public static int GetVector2Dir(Vector3 vec) {
        if( vec.x == 0 && vec.y == 0 ) {
            return Dir.NONE;
        }

        // z is dropped so that only the xy direction counts.
        vec.z = 0;
        SolsaVex.Math.Vector3Normalize(ref vec);

        if( vec == Dir.UP_VECTOR ) {
            return Dir.UP;
        } else
        if( vec == Dir.RIGHT_VECTOR ) {
            return Dir.RIGHT;
        } else
        if( vec == Dir.DOWN_VECTOR ) {
            return Dir.DOWN;
        } else
        if( vec == Dir.LEFT_VECTOR ) {
            return Dir.LEFT;
        } else {
            // For a vector off the axes, the smaller component is zeroed and the call recurses;
            // (0.8,0.6) becomes (0.8,0), then RIGHT. On a tie y is zeroed, so horizontal wins.
            if( Mathf.Abs(vec.x) < Mathf.Abs(vec.y) ) {
                vec.x = 0;
            } else {
                vec.y = 0;
            }
            return Dir.GetVector2Dir(vec);
        }
    }

    public static int GetRevDir(int dir) {
        // Modulo 4 wraps around; for example LEFT(3)+2=5 gives RIGHT(1).
        return (dir+2)%4;
    }
    public static int GetRightDir(int dir) {
        return (dir+1)%4;
    }
    public static int GetLeftDir(int dir) {
        // UP wraps to LEFT, and every other direction subtracts one.
        return (dir==Dir.UP) ? Dir.LEFT : dir-1;
    }
    
    public static int GetTileDir(Tile from, Tile to) {
        return Dir.getTile(from,to);
    }
    
    public static int getTile(Tile from, Tile to) {
        Vector3 vec = to.GetPosition() - from.GetPosition();
        return Dir.GetVector2Dir(vec);
    }

    public static int GetTileDir(Tile from, Tile to, ref float length) {
        Vector3 vec = to.GetPosition() - from.GetPosition();
        // length receives the distance between the two tile positions.
        length = SolsaVex.Math.Vector3Length(vec);
        return Dir.GetVector2Dir(vec);
    }

    /// <summary>
    /// Adds up to length tiles stepping in dir, with current first if asked. It stops at a null
    /// tile or before the first tile that fails IsMove. The return counts everything in the list,
    /// including tiles it held before the call.
    /// </summary>
    public static int GetDirTiles(Tile current, int dir, int length, ref List<Tile> tiles, bool current_tile) {
        if (current_tile) {
            tiles.Add(current);
        }
        Tile next = current;
        for (int i = 0; i < length; i ++) {
            next = next.GetNextTile(dir);
            if (next == null) {
                return tiles.Count;
            }
            if (!next.IsMove()) {
                break;
            }
            tiles.Add(next);
        }
        return tiles.Count;
    }
}
