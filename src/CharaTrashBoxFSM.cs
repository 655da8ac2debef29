/*
 * At the trash box: it plays the spin animation with ObjectManager.moveSpeed set to 0. When the
 * animation ends it clears the trash count and restores speed 1. It then requests chara_walk, or
 * chara_walk_end if no route entries are left.
 */
using UnityEngine;
using BrateNor;
using SolsaVex;

// キャラクターゴミ箱まで移動した状態
public class CharaTrashBoxFSM : BaseFSM {
    public CharaTrashBoxFSM() {
    }

    public override void OnStart(GameBehaviour self) {
        CharaBehaviour me = self as CharaBehaviour;
        me.SetAnimation(me.GetDir2AnimationName("spin",Dir.NONE,Dir.NONE),true);
        SingletonBehaviour<ObjectManager>.Instance.moveSpeed = 0;
    }
    
    public override void OnUpdate(GameBehaviour self) {
        CharaBehaviour me = self as CharaBehaviour;
        if (me.isAnimationEnd) {
            me.ClearTrashCount();
            SingletonBehaviour<ObjectManager>.Instance.moveSpeed = 1;
            if (me.routeInfos.Count == 0) {
                me.requestState = "chara_walk_end";
            }
            else {
                me.requestState = "chara_walk";
            }
        }
    }
}
