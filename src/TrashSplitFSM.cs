/*
 * Splits a trash item. It requests a new TrashBottle on each of the four neighbouring tiles that
 * exist and pass IsMove, then deactivates its own object.
 */
using UnityEngine;
using SolsaVex;
using BrateNor;

// ゴミが弾けるとき
public class TrashSplitFSM : BaseFSM {
    public TrashSplitFSM() {
    }
    
    public override void OnStart(GameBehaviour self) {
        Debug.Log("TrashSplitFSM");
        TrashBehaviour me = self as TrashBehaviour;

        // 現在地を取ってくる
        Tile tile = me.currentTile;
        
        // 周りに対して新規でゴミを生成
        for (int dir = Dir.UP; dir < Dir.NUM; dir ++) {
            Tile next_tile = tile.GetNextTile(dir);
            // The implicit bool test treats a missing tile as false, so edge tiles get fewer new
            // items.
            if (next_tile && next_tile.IsMove()) {

                // てきとーつくとる
                SingletonBehaviour<ObjectManager>.Instance.CreateTrashRequest(next_tile,"TrashBottle");
            }
        }

        // 自分自身は消す
        me.transform.gameObject.SetActive(false);
    }
    
}
