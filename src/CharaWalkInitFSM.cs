/*
 * Prepares a walk. It hides the first entry's route and area sprites, cleans its tile, resets the
 * colour and the button state. It then goes to chara_walk_end if no entry follows the first.
 * Otherwise it faces the second entry with a walk animation and enters chara_walk.
 */
using UnityEngine;
using BrateNor;
using SolsaVex;

// キャラクター移動準備
public class CharaWalkInitFSM : BaseFSM {
    public CharaWalkInitFSM() {
    }
    
    // とにかく1つ掃除
    public override void OnStart(GameBehaviour self) {
        CharaBehaviour me = self as CharaBehaviour;

        // Expects the first route entry to be the tile the character currently stands on.
        Debug.Assert(me.currentTile != null);
        Debug.Assert(me.routeInfos[0].tile == me.currentTile);
        
        me.routeInfos[0].routeSprite.SetActive(false);   // routeSpriteを消す
        me.routeInfos[0].areaSprite.SetActive(false);    // areaSpriteを消す
        me.routeInfos[0].tile.Clean();
        
        me.SetColor(new Color(1,1,1,1));

        // さいしょはからとびしない
        me.SetResetButtonPress(Tile.STATE_NONE);
        
        // 掃除する矢印が存在しない場合は何もせず休憩する
        if (me.routeInfos.Count <= 1) {
            SingletonBehaviour<FSMManager>.Instance.ChangeState(me,"chara_walk_end");
        }
        else {
            // Direction from the first tile to the second; for example a second tile one to the
            // right gives RIGHT(1).
            int dir = Dir.GetTileDir(me.routeInfos[0].tile,me.routeInfos[1].tile);

            me.animationDir = dir;
            me.SetAnimation(
                me.GetDir2AnimationName(
                    "walk",
                    Dir.NONE,
                    dir
                )
            ,true);

            if (!me.isTitle) {
                SingletonBehaviour<SoundWrapper>.Instance.PlaySE("se05_1",1f,SE.BATTLE);
            }

            SingletonBehaviour<FSMManager>.Instance.ChangeState(me,"chara_walk");
        }
    }
}
