/*
 * Lets the player drag the active character's route across tiles while a touch is held, and
 * returns to GameSceneIdle once no touch remains. Each frame _move reads the touched tile and does
 * one of two things. If the tile is one of the two entries before the route end, it trims the
 * route back to it. Otherwise it searches a path from entity.touchTile and appends one RouteInfo
 * per step. chara.routeInfos is the shared route: extending it spends walk count, trimming it
 * refunds walk count, and SetRouteCount is given its new length after each change.
 */
using System.Collections.Generic; 
using UnityEngine;
using SolsaVex;

// -----------------------------------------------------------------------------------------------
// GameSceneTouchLineFrontFSM
// -----------------------------------------------------------------------------------------------
public class GameSceneTouchLineFrontFSM : FSMState <Game.Scene.GameScene>
{
    // タイルのフラグ（ルートを引ける足場）
    private const int TILE_FLAG_MOVABLE = 1;
    // ルートのフラグ（終点）
    private const int ROUTE_FLAG_GOALED = 2;
    // 方向なし
    private const int DIR_NONE = 4;

    // Start is called at Step time only.
    public override void OnStart()
    { 
        // Every character's counter is switched off first, so only the active one is left on
        // during the drag.
        CharaBehaviour chara = ObjectManager.Instance.activeChara;

        foreach (CharaBehaviour c in ObjectManager.Instance.charas)
        {
            c.SetActiveCounter(false);
        }
        chara.SetActiveCounter(true);

        updateHitRect(entity.touchTile);

        TileManager.Instance.Grid(true);

        if (1 < chara.routeInfos.Count) {
            chara.SetResetButtonPress(1);
        }
    }

    // Update is called once per frame
    public override void OnUpdate()
    {
        // 終了
        if (_touchEnded()) return;

        // 動く
        if (_move()) return;
    }

    private bool _touchEnded()
    {
        // 触れてない場合
        if (InputManager.GetTouchCount() != 0) return false;

        entity.touchTile = null;
        entity.FSM.ChangeState("GameSceneIdle");
        return true;
    }

    /// <summary>
    /// Returns false when no tile is touched, the tile isn't flagged movable, or it is already the
    /// route end. Any other tile returns true, even when no path is found and nothing changes.
    /// </summary>
    private bool _move()
    {
        CharaBehaviour chara = ObjectManager.Instance.activeChara;
        Tile tile = TileManager.Instance.touchTile();

        if (tile == null) return false;

        // ルートを引けない足場
        if (!tile.flag.IsContain(TILE_FLAG_MOVABLE)) return false;

        // 現在と同じタイルの場合
        if (tile == entity.touchTile) return false;

        // ルートを戻っているか?
        bool isOverlapping = false;
        const int CHECK_DEPTH = 3;

        // Only indices Count-2 and Count-3 are checked. With 5 entries that is 3 and 2; with 1
        // entry both are negative and skipped. A tile further back is therefore not treated as
        // backtracking.
        for (int routeIndex = chara.routeInfos.Count-2; chara.routeInfos.Count-CHECK_DEPTH <= routeIndex; --routeIndex) {
            if (routeIndex < 0) continue;

            RouteInfo info = chara.routeInfos[routeIndex];
            if (info.tile != tile) continue;

            isOverlapping = true;
            break;
        }

        // ルートを戻っている場合
        if (isOverlapping) {
            // 現在のタイルを更新する
            entity.touchTile = tile;
            // 今の道路を消す
            _cancelRoute(tile, chara);

            // 当たり判定の更新をする
            resetHitRect();
            updateHitRect(tile);

            int seId = Math.Range(1, chara.routeInfos.Count, 30); // 1 ～ 30
            BrateNor.SoundWrapper.Instance.PlaySE(string.Format("se04_{0:D2}", seId));

            // A seId of 1 or less sets the reset button to 0, the counterpart of the 1 set
            // whenever the route grows.
            if (seId <= 1) {
                chara.SetResetButtonPress(0);
            }
        // それ以外
        } else {
            // ルートを生成
            List<Tile> routeTiles = _getRouteTiles(entity.touchTile, tile, chara);
            // 道のりの数
            // 2 以上だと道が作れる
            if (2 <= routeTiles.Count) {
                chara.SetResetButtonPress(1);

                // 道のり
                for(int index=0; index<routeTiles.Count-1; ++index) {
                    // Each pair of neighbouring path tiles is one step. The current tile's entry
                    // gets the outgoing direction and loses the end flag, and the next tile gets a
                    // new entry flagged as the end that points back by the reverse direction, so
                    // only the newest entry carries ROUTE_FLAG_GOALED.
                    Tile currentTile = routeTiles[index];
                    Tile nextTile = routeTiles[index+1];

                    // from to
                    int toDir = Dir.GetTileDir(currentTile, nextTile);

                    // 今のタイルの行き先を設定
                    RouteInfo currentInfo = currentTile.GetWorkingRouteInfo(chara);
                    Debug.Assert( currentInfo != null );

                    currentInfo.to                = toDir;
                    currentInfo.flag.Remove(ROUTE_FLAG_GOALED);
                    currentTile.UpdateRoute();

                    // 新しい道作成
                    RouteInfo nextInfo = nextTile.GetEmptyRouteInfo(true);
                    nextInfo.chara    = chara;
                    nextInfo.flag.Add(ROUTE_FLAG_GOALED);
                    nextInfo.from     = Dir.GetRevDir(toDir);
                    if (nextTile.IsGetTrash(chara)) {
                        nextInfo.trash = nextTile.trash;
                    }

                    chara.routeInfos.Add( nextInfo );
                    // depth is 1-based and equals the list length after the add, so the entry at
                    // index n has depth n+1.
                    nextInfo.depth = chara.routeInfos.Count;
                    nextTile.UpdateRoute();

                    entity.touchTile = nextTile;

                    // Each appended step spends one walk count; _cancelRoute gives one back for
                    // each entry it removes.
                    chara.DecWalkCount();

                    ObjectManager.Instance.SetRouteCount( chara.routeInfos.Count );

                    int seId = Math.Range(1, chara.routeInfos.Count-1, 30); // 1 ～ 30
                    BrateNor.SoundWrapper.Instance.PlaySE(string.Format("se03_{0:D2}", seId));
                }

                // 表示を更新
                chara.SetActiveRoute(true);
 
                // 当たり判定の更新をする
                resetHitRect();
                updateHitRect(entity.touchTile);
            }
        }

        return true;
    }

    /// <summary>
    /// Makes tile the route end. Entries after it are cleared, removed and refunded one walk count
    /// each, then its own entry loses any outgoing direction and is flagged as the end.
    /// </summary>
    private void _cancelRoute(Tile tile, CharaBehaviour chara)
    {
        RouteInfo info = tile.GetTargetRouteInfo(chara);

        // のこすタイルより先のルートがある場合
        if (info != null && info.to != DIR_NONE) {
            int currentIndex = chara.routeInfos.IndexOf(info);
            // Removes entries from the tail down to, but not including, currentIndex, so earlier
            // indices stay valid. For example, 5 entries with tile at index 2 removes index 4,
            // then 3.
            for (int index=currentIndex, count=chara.routeInfos.Count-1; index<count; --count) {
                Tile tmpTile = chara.routeInfos[count].tile;

                chara.routeInfos[count].Clear();
                tmpTile.UpdateRoute();
                chara.routeInfos.RemoveAt(count);
                chara.AddWalkCount();
            }
        }

        // のこすタイル
        info.to = DIR_NONE;
        info.flag.Add( ROUTE_FLAG_GOALED );
        info.tile.UpdateRoute();

        // 表示を更新
        chara.SetActiveRoute(true);

        ObjectManager.Instance.SetRouteCount( chara.routeInfos.Count );
    }

    /// <summary>
    /// Refuses a step when no tile lies that way, when it leaves through the side the route's last
    /// entry came in by, or when the next tile holds a trash box. The reverse check reads the last
    /// committed entry, not tiles added during a search, and is skipped while the route has one
    /// entry.
    /// </summary>
    private bool _isMovable(Tile tile, int dir, CharaBehaviour chara)
    {
        Tile nextTile = tile.GetNextTile(dir);

        // 移動先がNullだったら禁止
        if (nextTile == null) return false;
        // 前道と逆方向だったら禁止
        if (1 < chara.routeInfos.Count
            && chara.routeInfos[chara.routeInfos.Count-1].from == dir) return false;
        // ゴミ箱があったら禁止
        if (nextTile.trashBox != null) return false;

        return true;
    }

    // ルート探索
    private List<Tile> _getRouteTiles( Tile from, Tile to, CharaBehaviour chara )
    {
        List<Tile> resultTiles = new List<Tile>();
        // 始点を追加する
        resultTiles.Add(from);

        // 移動可能回数を超えていたら返却
        if (chara.GetWalkCount() == 0) return resultTiles;

        // A neighbour needs only one movability check. Any other target needs a search limited to
        // the Manhattan distance: for example, 3 columns and 2 rows apart gives length 5, which
        // must not exceed the remaining walk count.
        int nextDir = from.IsNextTile(to);
        if (nextDir != DIR_NONE) {
            if (_isMovable(from, nextDir, chara)) {
                resultTiles.Add(to);
            }
        } else {
            int sa_x     = (int)Mathf.Abs(to.GetPosition().x - from.GetPosition().x);
            int sa_y     = (int)Mathf.Abs(to.GetPosition().y - from.GetPosition().y);
            int length   = sa_x + sa_y; 
            // 移動可能回数から足りなかったら返却
            if (chara.GetWalkCount() < length) return resultTiles;

            int dir_x    = Dir.GetVector2Dir(new Vector3(to.GetPosition().x - from.GetPosition().x, 0, 0));
            int dir_y    = Dir.GetVector2Dir(new Vector3(0, to.GetPosition().y - from.GetPosition().y, 0));

            int[] dirs = new int[2];

            // The route tile before from gives the previous heading; a route of one tile has none.
            Tile beforeTile = (1 < chara.routeInfos.Count) ? chara.routeInfos[chara.routeInfos.Count-2].tile : null;
            _setBestDirs(ref dirs, dir_x, dir_y, sa_x, sa_y, beforeTile, from);

            _serchRoute(ref resultTiles, from, to, dirs, length, chara);
        }

        return resultTiles;
    }

    /// <summary>
    /// The axis with the longer distance goes first, so 4 across and 1 down puts dir_x first. On a
    /// tie the previous heading is kept: horizontal first after a LEFT or RIGHT step into
    /// current_tile, otherwise vertical. With no previous tile, x goes first only if its neighbour
    /// exists and has no route entries.
    /// </summary>
    private void _setBestDirs(ref int[] dirs, int dir_x, int dir_y, int length_x, int length_y, Tile before_tile, Tile current_tile)
    {
        // ベストに近いルートを引けるように方向の順番を設定
        int count = 0;
        if (length_y < length_x) {
            if (dir_x != DIR_NONE) dirs[count++] = dir_x;
            if (dir_y != DIR_NONE) dirs[count++] = dir_y;
        } else if (length_x < length_y) {
            if (dir_y != DIR_NONE) dirs[count++] = dir_y;
            if (dir_x != DIR_NONE) dirs[count++] = dir_x;
        } else {
            if (before_tile != null) {
                int beforeDir = Dir.GetTileDir(before_tile, current_tile);

                if (beforeDir == Dir.LEFT || beforeDir == Dir.RIGHT) {
                    if (dir_x != DIR_NONE) dirs[count++] = dir_x;
                    if (dir_y != DIR_NONE) dirs[count++] = dir_y;
                } else {
                    if (dir_y != DIR_NONE) dirs[count++] = dir_y;
                    if (dir_x != DIR_NONE) dirs[count++] = dir_x;
                }
            } else {
                Tile x = current_tile.GetNextTile(dir_x);
                if (x != null && x.GetRouteInfoCount() == 0) {
                    if (dir_x != DIR_NONE) dirs[count++] = dir_x;
                    if (dir_y != DIR_NONE) dirs[count++] = dir_y;
                } else {
                    if (dir_y != DIR_NONE) dirs[count++] = dir_y;
                    if (dir_x != DIR_NONE) dirs[count++] = dir_x;
                }
            }
        }
    }
   
    /// <summary>
    /// Depth-first search that appends each tried tile and removes it when the branch fails, so on
    /// success tiles holds the path to goal. Because dirs holds only headings toward goal, a branch
    /// that passes goal on one axis can't turn back and ends once length drops below zero. Reaching
    /// goal with length 0 still succeeds.
    /// </summary>
    private bool _serchRoute(ref List<Tile> tiles, Tile from, Tile goal, int[] dirs, int length, CharaBehaviour chara)
    {
        if (length < 0) return false;
        if (from == goal) return true;

        foreach(int i in dirs) {
            if (!_isMovable(from, i, chara)) continue;
            Tile nextTile = from.GetNextTile(i);
            if (nextTile == null) continue;
            if (!nextTile.IsMove()) continue;
            tiles.Add(nextTile);
            if (_serchRoute(ref tiles, nextTile, goal, dirs, length-1, chara)) {
                return true;
            }
            tiles.Remove(nextTile);
        }

        return false;
    }
   
   public void updateHitRect(Tile tile)
   {
   }

   public void resetHitRect()
   {
   }

    // Destroy is called at Step destroy only.
    public override void OnDestroy()
    {
        resetHitRect();

        foreach (CharaBehaviour c in ObjectManager.Instance.charas) {
            c.SetActiveCounter(false);
        }

        TileManager.Instance.Grid(false);
    }
}
